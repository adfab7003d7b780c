/*
 * Moves the clock to a given hour of the same day entirely in the constructor, applying helper
 * work and HP recovery there. The instance then only runs a short message wait. The base is built
 * with 0 days, so no day step runs. Move and IsEnd here use fields that hide the base fields of
 * the same names.
 */
using System;

namespace Assets._PlayerScript
{
    /// <summary>
    /// ごはん
    /// </summary>
    public class HourAdd : DateAdd
    {
		/// <summary>
		/// These hide DateAdd's counters; only this class's Move and IsEnd use them.
		/// </summary>
		int m_dwCnt;
		int m_dwCntMax = 30;
		int m_dwHPKaihuku;
        int m_helpCnt;

        DateTime m_targetDateTime;


        public HourAdd(int hour, string message = "少しお休み中･･････\r\n*End")
            :base(0,true,true,message)
        {
            this.m_targetDateTime = new DateTime(Global.GetInstance().m_Savedata.m_datetime.Year, Global.GetInstance().m_Savedata.m_datetime.Month, Global.GetInstance().m_Savedata.m_datetime.Day, hour, 0, 0);

			// HP recovered is the hour gap minus one: 9:00 to 12:00 gives 2, and a target at or
			// before the current hour gives 0 or less.
			this.m_dwHPKaihuku = hour - Global.GetInstance().m_Savedata.m_datetime.Hour - 1;
            if (Global.GetInstance().m_Savedata.m_datetime.Hour < 8)
            {
                this.m_helpCnt = 3;
            }
            else if (Global.GetInstance().m_Savedata.m_datetime.Hour < 12)
            {
                this.m_helpCnt = 2;
            }
            else if (Global.GetInstance().m_Savedata.m_datetime.Hour < 16)
            {
                this.m_helpCnt = 1;
            }

            // Passes depend on the start band minus a target adjustment: starting at 9 gives 2, so
            // a target of 12 leaves 0 and a target of 16 leaves 1. Any other target keeps the
            // count.
            switch(hour)
            {
                case 12:
                    this.m_helpCnt-=2;
                    break;
                case 16:
                    this.m_helpCnt--;
                    break;
                case 19:
                    this.m_helpCnt = this.m_helpCnt;
                    break;
            }
			for (int i = 0; i < m_helpCnt; i++)
			{
				Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(yousei => {yousei.WorkDone(); });
			}
			MainPersonScript.Instance.GetPersonData().UpHP(m_dwHPKaihuku);

            // Minutes and seconds are zeroed on the same date.
            Global.GetInstance().m_Savedata.m_datetime = new DateTime(Global.GetInstance().m_Savedata.m_datetime.Year, Global.GetInstance().m_Savedata.m_datetime.Month, Global.GetInstance().m_Savedata.m_datetime.Day,hour,0,0);

        }

		public override void Move()
		{
			if (m_dwCnt < m_dwCntMax)
				m_dwCnt++;
			

			if (m_tMessage != null)
			{
				m_tMessage.Move(true);
			}
		}

		public override bool IsEnd()
		{
			// Ends after 30 frames and once the message, if any, has finished.
			return m_dwCnt >= m_dwCntMax && (m_tMessage == null || m_tMessage.IsEnd());
		}
    }
}
