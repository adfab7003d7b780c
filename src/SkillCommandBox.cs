/*
 * Shows a scrolling list of skills in a fixed box. Draw briefly grows the rect to fit a "スキル"
 * header, shifts the rows down, draws the visible window of rows and the scroll arrows, then
 * restores the rect. Each row is drawn by the skill's own DrawStatus instead of by its label text.
 * The selected row uses the highlight color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// スキルコマンドボックス。
	/// </summary>
	public class SkillCommandBox : ItemScrollCommandBox
	{
		//-------------------------------------------------
		// 初期化
		//-------------------------------------------------

		/// <summary>
		/// 初期化。
		/// </summary>
		public SkillCommandBox( List<CommandItem> items )
			: base( items, 1 )
		{
			// The box has a fixed position and size and a 22-pixel row height.
			m_rect = new Rect( 100, 220, 600, 150 );
			yHeight = 22;
		}

		//-------------------------------------------------
		// 描画更新
		//-------------------------------------------------

		public override void Draw( bool isTmpDisp )
		{
			// Adding 30 before DrawSkin makes the skin cover the header. The later y += 30 and
			// height -= 30 leave the height where it started.
			m_rect.height += 30;
			DrawSkin( isTmpDisp );

			NGUI2D.DrawUILabel( new Rect( m_rect.x + 30, m_rect.y + 10, 200, 25 ), "スキル", 25, Color.black, UIWidget.Pivot.Left, true, UILabel.Overflow.ResizeFreely );
			
			// With y 220, the header sits at 230 and the rows start at 250 plus yPadding.
			m_rect.y += 30;
			m_rect.height -= 30;

			// 文字列を表示。
			for ( int i = m_startrow; i < m_startrow + m_maxrow && i < m_tCommandList.Count; i++ )
			{
				// Turns the list index into a grid cell; with one column, x is 0 and y is i -
				// m_startrow.
				int x = ( i - m_startrow ) % m_dwXNum;
				int y = ( i - m_startrow ) / m_dwXNum;

				// 描画位置。
				Rect _rect = new Rect( m_rect );
				_rect.height = yHeight;
				_rect.width = xWidth;
				_rect.y = _rect.y + yPadding + y * yHeight;
				_rect.x = _rect.x + xPadding + x * xWidth;

				// 文字列を表示。
				DrawStringLabel( _rect, m_tCommandList[i].CommandStr, m_fontcolor, Color.yellow, i );
			}

			// The up arrow shows when rows are hidden above, and it bobs with GenericUpDownCnt /
			// 10.
			if ( m_startrow > 0 )
			{
				float middle = ( m_rect.xMin + m_rect.xMax ) / 2;
				float min = m_rect.yMin;

				NGUI2D.DrawUITexture(
					"上矢印" + m_sKey,
					new Rect( middle - 20, min - 20 - MainScript.GenericUpDownCnt / 10f, 40, 40 ),
					"上矢印", true, 0.8f,
					m_layer + 3
					);
			}
			// The down arrow shows when rows remain past the visible window.
			if ( m_startrow + m_maxrow < m_tCommandList.Count )
			{
				float middle = ( m_rect.xMin + m_rect.xMax ) / 2;
				float max = m_rect.yMax;

				NGUI2D.DrawUITexture(
					"下矢印" + m_sKey,
					new Rect( middle - 20, max - 20 + MainScript.GenericUpDownCnt / 10f, 40, 40 ),
					"下矢印", true, 0.8f,
					m_layer + 3
					);
			}

			// Restoring y stops the rect from drifting down on repeated draws.
			m_rect.y -= 30;
		}

		/// <summary>
		/// 文字列を表示。
		/// </summary>
		protected override void DrawStringLabel( Rect rect, string str, Color color1, Color color2, int cnt )
		{
			// The str argument is not used; the skill draws its own status at the row's top edge,
			// in color2 when selected and color1 otherwise.
			if ( GetSelectedCnt() == cnt )
			{
				( (SkillCommandItem)( m_tCommandList[cnt] ) ).GetSkill().DrawStatus( (int)rect.yMin, color2 );
			}
			else
			{
				( (SkillCommandItem)( m_tCommandList[cnt] ) ).GetSkill().DrawStatus( (int)rect.yMin, color1 );
			}

		}
	}
}
