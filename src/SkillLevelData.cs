/*
 * A serializable record of one skill level with its money, experience, day and item requirements.
 */
using System;
using System.Collections.Generic;

namespace Assets._PlayerScript
{
	[Serializable]
	public struct SkillLevelData
	{
		public string m_skillName;
		public int m_dwLevel;
		public int m_dwNeedMoney;
		public int m_dwNeedExp;
		public int m_dwNeededDays;
		public List<string> m_vtNeedItem;
	}
}
