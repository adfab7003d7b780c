/*
 * Serializable top-level game states, covering the title, normal play, scripts, menus, movement,
 * cooking and numbered variants of the day-off and confirm states. Values count up from zero in
 * declaration order, so inserting a member shifts every later value.
 */
using System;

namespace Assets._PlayerScript
{
	[Serializable]
	public enum E_STATE
	{
		m_eTitle = 0,
		m_eEndProcess,
		m_eNormal,
		m_eMenuCommand,
		m_eScript,
		m_eDayOff,
		m_eDayOff12,
		m_eDayOff16,
		m_eDayOff19,
		m_eHirouDown,
		m_eTentoConfirm,
		m_eTentoConfirm12,
		m_eTentoConfirm16,
		m_eTentoConfirm19,
		m_eShukkaConfirm,
		m_eDotAnime,
		m_ePlaceMenu,
		m_eItemMenu,
		m_eItemUseMenu,
		m_eSkillMenu,
		m_eZukanMenu,
		m_eStatusMenu,
		m_eOptionMenu,
		m_eSaveMenu,
		m_eLoadMenu,
		m_eGoOUT,
		m_ePlaceMoving,
		m_eHouseCommand,
		m_eItemSeiri,
		m_eRyouri,
		m_eRyouriManual,
		m_eRyouriCommand,
		m_eYouseiStatus,
		m_eTentoChoice,
	}
}
