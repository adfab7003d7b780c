/*
 * Reads the staff roll text once at construction and scrolls it upward by one pixel for each Move,
 * raising m_dwCnt; Draw puts line i at screen height plus 40 times i, minus that count.
 */
using System;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// エンディングのスタッフロール。テキストを下から上へ流し、最後の行を画面中央で止める。
	/// </summary>
	public class StaffRoll : BaseState
	{
		const int LINE_HEIGHT = 40;
		string[] m_vtLine;

		public StaffRoll()
		{
			m_vtLine = Global.GetInstance().ReadResource("Scripts/スタッフロール").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
		}

		public override void Move()
		{
			// 最後の行が画面中央に来たら止まる
			if (Screen.height + (m_vtLine.Length - 1) * LINE_HEIGHT - m_dwCnt > Screen.height / 2)
			{
				// Example: a 600-pixel screen and 11 lines stop counting at 700, when the last
				// line's y is 300.
				m_dwCnt++;
			}
		}

		public override void Draw()
		{
			NGUI2D.DrawUITextureAsBackground("staffroll_back", "黒", true, 1f, -5);
			for (int i = 0; i < m_vtLine.Length; i++)
			{
				float y = Screen.height + i * LINE_HEIGHT - m_dwCnt;
				// Only lines that are at least partly on screen and not blank get a label.
				if (y > -LINE_HEIGHT && y < Screen.height && !string.IsNullOrEmpty(m_vtLine[i]))
				{
					NGUI2D.DrawUILabel("staffroll" + i, new Rect(0, y, Screen.width, LINE_HEIGHT), m_vtLine[i], 26, Color.white, UIWidget.Pivot.Center);
				}
			}
		}
	}
}
