/*
 * Holds the tool skills by name in a dictionary that lives in the save data and is reached through
 * GetInstance. Initialize rebuilds it from the スキル CSV with six fixed entries; DayUpdate and
 * DrawSkillStatus walk every skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 道具のスキル一覧（セーブデータに保存される）。
	/// </summary>
	[Serializable]
	public class SkillManager
	{
		Dictionary<string, Skill> m_vtSkillList = new Dictionary<string, Skill>();

		public static SkillManager GetInstance()
		{
			return Global.GetInstance().m_Savedata.m_tSkillManager;
		}

		public void Initialize()
		{
			var data = new DataContent("csvdata/スキル");
			m_vtSkillList = new Dictionary<string, Skill>();
			foreach (string s in new string[] { "クワ", "じょうろ", "カマ", "オノ", "ハンマー", "投げる" })
			{
				m_vtSkillList.Add(s, new Skill(data, s));
			}
		}

		public Dictionary<string, Skill> GetSkillList()
		{
			return m_vtSkillList;
		}

		public int GetSkillLevel(string sSkillName)
		{
			// A name that is not one of the six throws KeyNotFoundException here, and in UpExp as
			// well.
			return m_vtSkillList[sSkillName].Level;
		}

		public void UpExp(string sSkillName, int val)
		{
			m_vtSkillList[sSkillName].UpExp(val);
		}

		/// <summary>
		/// 毎日の改造日数の更新。
		/// </summary>
		public void DayUpdate()
		{
			foreach (Skill skill in m_vtSkillList.Values)
			{
				skill.KaizouUpdate();
			}
		}

		public void DrawSkillStatus()
		{
			// Rows start at y 220 and step by 30, so the sixth skill drawn is at 370.
			int dwY = 220;
			foreach (Skill skill in m_vtSkillList.Values)
			{
				skill.DrawStatus(dwY, Color.black);
				dwY += 30;
			}
		}
	}
}
