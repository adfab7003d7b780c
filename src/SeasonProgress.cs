/*
 * Displays a dimmed screen with the year count and season. Move checks cnt before incrementing it,
 * so the end flag is set on the 61st call.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
    class SeasonProgress
    {
        bool m_isEnd;
        int cnt;

        int num = 60;

        public SeasonProgress()
        {
        }

        public void Move()
        {
            if (cnt >= num)
                m_isEnd = true;
            cnt++;
        }

        public void Draw()
        {
            NGUI2D.DrawUITextureAsBackground("黒", "黒", true, 0.75f, -2, 0);

            // PassedYear is converted to full-width digits before the season name is appended.
            NGUI2D.DrawUILabel("date", new Rect(Screen.width / 2 - 100, Screen.height / 2 - 20, 200, 40),
                CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.PassedYear.ToString()) + "年目 " + Global.GetInstance().Season,
                30, Color.white, UIWidget.Pivot.Center, true, 0, UILabel.Overflow.ResizeFreely);
        }
        public bool IsEnd()
        {
            return m_isEnd;
        }

    }
}
