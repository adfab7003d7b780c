/*
 * Shows a centered title that fades over a fixed number of frames. Move counts frames and ends the
 * state when the count reaches m_dwNum. Draw takes alpha from the count and duration, sizes a box
 * from the font size times the character count, and draws through NGUI2D. Reset restarts it with a
 * longer duration.
 */
using System;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class DrawTitle : BaseState
    {
        string m_sMessage;

        int m_dwNum;
        int m_dwFontSize;
        Color m_color;

        public DrawTitle(int time,string sMessage,int fontSize)
        {
            m_sMessage = sMessage;
            m_dwNum = time;

            m_color = Color.black;

            m_dwFontSize = fontSize;
        }
        public DrawTitle(int time, string sMessage, int fontSize,Color color)
        {
            m_sMessage = sMessage;
            m_dwNum = time;

            m_dwFontSize = fontSize;

            m_color = color;
        }

        public override void Move()
        {
            m_dwCnt++;
            // The end is set only when the count lands exactly on m_dwNum.
            if (m_dwCnt == m_dwNum)
                m_isEnd = true;
        }

        public override void Draw()
        {
            var alpha = CommonFunctions.GetAlphaNum(m_dwCnt, m_dwNum, 30);
            // The box is font size times length wide; for example, size 30 and 10 characters give
            // 300 wide, starting at Screen.width/2-150.
            Rect rect = new Rect(Screen.width / 2 - m_dwFontSize * m_sMessage.Length / 2, Screen.height / 2 - m_dwFontSize, (m_dwFontSize) * m_sMessage.Length, m_dwFontSize);

            // The two-character sequence backslash-n becomes a real newline; the box above is
            // sized from the text before this.
            m_sMessage = m_sMessage.Replace("\\n", "\n");

            NGUI2D.DrawUILabel("title", rect, m_sMessage.Trim(), m_dwFontSize, m_color, 
                UIWidget.Pivot.Center,
                alpha,true,0,2,UILabel.Overflow.ResizeFreely,
                2
                );
        }

        public void Reset()
        {
            this.m_isEnd = false;
            this.m_dwCnt = 0;
            // Each reset lengthens the duration by 20% with truncation: 100 becomes 120, then 144.
            m_dwNum = (int)(m_dwNum * 1.2f);
            // Only a value past int.MaxValue/2 is replaced by 360.
            if (m_dwNum > int.MaxValue / 2)
            {
                m_dwNum = 360;
            }
        }
    }
}
