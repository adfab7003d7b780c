/*
 * Reads one row of a place table into a record of kind, background, parent map display name,
 * screen position and unlocking event flag. Only the display name, background, position and unlock
 * check are exposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Assets._PlayerScript
{
	[Serializable]
	public class PlaceInfo
	{
		string m_sKind;
		float m_dwX;
		float m_dwY;
		int m_dwFlgNo;
		string m_sMapDispName;
		string m_sBackImage;
		List<string> m_vtMapListName = new List<string>();
		public PlaceInfo(DataContent data, int rowcnt)
		{
			this.m_sKind = data.GetData(rowcnt, "分類");
			this.m_sBackImage = data.GetData(rowcnt, "背景");
			this.m_sMapDispName = data.GetData(rowcnt, "親マップ名");
			this.m_dwX = CommonFunctions.IntParse(data.GetData(rowcnt, "座標x"));
			// Y is measured from the other edge of the screen. With a screen height of 600 and a
			// stored value of 100, Y becomes 500.
			this.m_dwY = (float)(Screen.height - CommonFunctions.IntParse(data.GetData(rowcnt, "座標y")));
			this.m_dwFlgNo = CommonFunctions.IntParse(data.GetData(rowcnt, "イベントフラグ"));
		}
		public string MapDispName
		{
			get
			{
				return this.m_sMapDispName;
			}
		}
		public string BackImage
		{
			get
			{
				return this.m_sBackImage;
			}
		}
		public bool CanFoundPlace()
		{
			// Flag number 0 means the place needs no event. Otherwise any nonzero value of that
			// flag in the global save unlocks it.
			return this.m_dwFlgNo == 0 || Global.GetInstance().m_Savedata.GetEventFlg(this.m_dwFlgNo) != 0;
		}
		public float X
		{
			get
			{
				return this.m_dwX;
			}
		}
		public float Y
		{
			get
			{
				return this.m_dwY;
			}
		}
	}
}
