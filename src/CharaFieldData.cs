/*
 * Holds a map character's placement and decides whether it appears. IsActive combines a default
 * flag, on/off event flags, and conditions on weekday, season, day of month and time of day, all
 * read from the save data's clock. The constructor parses the colon-separated lists and the
 * hyphenated time span once. SetActiveFlg supplies the flags afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Data;
using Assets._PlayerScript;

namespace Assets._PlayerScript
{
	[Serializable]
	public class CharaFieldData
	{
		public string m_keyName; //辞書のキーになる
		public Mas m_startmas; //開始マス
		public ECharaMoveType m_e_movetype;
		bool m_isSuijaku = false;
		
		public string m_DispName; //ゲーム内での表示名
		public E_Muki m_eMuki;
		List<string> m_dateList = new List<string>();
		List<DayOfWeek> m_dayOfWeek = new List<DayOfWeek>();
		List<string> m_seasonList = new List<string>();
		public List<string> ScriptList = new List<string>();
		/// <summary>
		/// Save-data hour and minute captured in the constructor; IsTimeOK compares this snapshot,
		/// not the live clock.
		/// </summary>
		DateTime m_currentime;
		DateTime m_minTime;
		DateTime m_maxTime;
		
		
		/// <summary>
		/// -1 means no flag is configured, for both this field and m_dwOffFlag.
		/// </summary>
		int m_dwOnFlag = -1;
		
		int m_dwOffFlag = -1;
		
		bool m_isDefaultActive = true;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Assets._PlayerScript.CharaFieldData"/> class.
		/// </summary>
		/// <param name='sKeyName'>
		/// S key name.
		/// </param>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='startmas'>
		/// Startmas.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		/// <param name='emuki'>
		/// Emuki.
		/// </param>
		/// <param name='hiduke'>
		/// Hiduke.
		/// </param>
		/// <param name='youbi'>
		/// Youbi.
		/// </param>
		/// <param name='jikantai'>
		/// Jikantai.
		/// </param>
		/// <param name='season'>
		/// Season.
		/// </param>
		/// <param name='scriptList'>
		/// Script list.
		/// </param>
		public CharaFieldData(string sKeyName, string name, Mas startmas, ECharaMoveType type,
			E_Muki emuki, string hiduke, string youbi, string jikantai, string season, List<string> scriptList)
		{
			m_keyName= sKeyName;
			m_DispName = name;
			m_startmas = startmas;
			m_e_movetype = type;
			m_eMuki = emuki;

			// Without a "start-end" span all three times stay at 1/1/1 00:00, so IsTimeOK is true.
			if (!string.IsNullOrEmpty(jikantai))
			{
				var temp = jikantai.Split('-').ToList();
				if (temp.Count > 1)
				{
					m_minTime = CommonFunctions.DateParse(temp[0]);
					m_maxTime = CommonFunctions.DateParse(temp[1]);
					m_minTime = new DateTime(1,1,1, m_minTime.Hour, m_minTime.Minute, 0);
					m_currentime = new DateTime(1, 1, 1, Global.GetInstance().m_Savedata.m_datetime.Hour, Global.GetInstance().m_Savedata.m_datetime.Minute, 0);
					// A span that crosses midnight moves its end to day 2: "22:00-02:00" becomes
					// 1/1 22:00 to 1/2 02:00, and a current 01:30 moves to 1/2 01:30 so it falls
					// inside. Only hours are compared, so equal hours take the same-day branch.
					if (m_minTime.Hour > m_maxTime.Hour)
					{
						//アルテミスの台詞のぶしはここの不具合だった。
						m_maxTime = new DateTime(1, 1, 2, m_maxTime.Hour, m_maxTime.Minute, 0);	
						if (Global.GetInstance().m_Savedata.m_datetime.Hour < m_maxTime.Hour || Global.GetInstance().m_Savedata.m_datetime.Hour == m_maxTime.Hour && Global.GetInstance().m_Savedata.m_datetime.Minute < m_maxTime.Minute)
						{
							m_currentime = new DateTime(1, 1, 2, Global.GetInstance().m_Savedata.m_datetime.Hour, Global.GetInstance().m_Savedata.m_datetime.Minute, 0);
						}
					}
					else
					{
						m_maxTime = new DateTime(1, 1, 1, m_maxTime.Hour, m_maxTime.Minute, 0);	
					}
					
				}
			}
			
			m_dateList = new List<string>();
			// hiduke and season must not be null, since Trim runs before the emptiness test.
			if (!string.IsNullOrEmpty(hiduke.Trim()))
			{
				m_dateList = hiduke.Split(':').ToList();
			}
			
			m_dayOfWeek = new List<DayOfWeek>();
			if (!string.IsNullOrEmpty(youbi))
			{
				m_dayOfWeek = youbi.Split(':').ToList().Select((s) => { return CommonFunctions.DayofWeekParse(s); }).ToList();
			}
			
			m_seasonList = new List<string>();
			if (!string.IsNullOrEmpty(season.Trim()))
			{
				m_seasonList = season.Split(':').ToList();
			}
			
			ScriptList = scriptList;
		}
		
		/// <summary>
		/// Sets the active flg.
		/// </summary>
		/// <param name='isDefaultActive'>
		/// Is default active.
		/// </param>
		/// <param name='dwOnFlg'>
		/// Dw on flg.
		/// </param>
		/// <param name='dwOffFlg'>
		/// Dw off flg.
		/// </param>
		public void SetActiveFlg(bool isDefaultActive, int dwOnFlg, int dwOffFlg)
		{
			m_isDefaultActive = isDefaultActive;
			m_dwOnFlag = dwOnFlg;
			m_dwOffFlag = dwOffFlg;
		}

		protected bool IsOffFlg
		{
			get
			{
				// True only when an off flag is configured and its event value is positive.
				return m_dwOffFlag >= 0 && Global.GetInstance().m_Savedata.GetEventFlg(m_dwOffFlag) > 0;
			}
		}
		
		protected bool IsOnFlg
		{
			get
			{
				// -1 counts as satisfied, so with no on flag IsActive no longer depends on
				// m_isDefaultActive.
				return m_dwOnFlag == -1 || Global.GetInstance().m_Savedata.GetEventFlg(m_dwOnFlag) != 0;
			}
		}
		
		public bool IsActive
		{
			get
			{
				// Example: default inactive, on flag set and off flag unset with all conditions
				// met gives visible; setting the off flag hides it regardless.
				return (m_isDefaultActive || IsOnFlg) && !IsOffFlg && IsAllJoukenOK;
			}
		}

		/// <summary>
		/// Each list condition passes when its list is empty or any entry matches the current
		/// value.
		/// </summary>
		protected bool IsYoubiOK
		{
			get
			{
				return m_dayOfWeek.Count == 0 || m_dayOfWeek.Any((s) => { return Global.GetInstance().m_Savedata.m_datetime.DayOfWeek == s; });
			}
		}

		protected bool IsSeasonOK
		{
			get 
			{
				return m_seasonList.Count == 0 || m_seasonList.Any((s) => { return Global.GetInstance().Season == s; });
			}
		}

		protected bool IsDateOK
		{
			get
			{
				// Entries are day-of-month numbers, e.g. "1:15" matches the 1st and 15th.
				return m_dateList.Count == 0 || m_dateList.Any((s) => { return CommonFunctions.IntParse(s) == Global.GetInstance().m_Savedata.m_datetime.Day; });
			}
		}

		protected bool IsTimeOK
		{
			get
			{
				// Both ends are inclusive.
				return m_currentime>=m_minTime&&m_currentime<=m_maxTime;
			}
		}
		
		public bool IsAllJoukenOK
		{
			get
			{
				return IsYoubiOK && IsSeasonOK && IsDateOK && IsTimeOK;
			}
		}
	}
}
