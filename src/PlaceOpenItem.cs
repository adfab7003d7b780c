/*
 * Decides whether a place can be visited now, using its row in the csvdata/移動可能時間帯 table. The row
 * can close a place by weekday, day of the month or season, and it sets an opening time range.
 * Weekdays, days and seasons are checked against the current save date and season on each IsOpen
 * call. The time window and the current time, however, are fixed when the object is built. A place
 * with no row is flagged by IsNoLimit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets._PlayerScript
{
    public class PlaceOpenItem
    {
        DataContent m_datacontent;

        DateTime m_currentime;

        DateTime m_minTime;

        DateTime m_maxTime;

        List<DayOfWeek> m_holidayDayOfWeek;

        List<int> m_holidayDay;

        List<string> m_holidaySeasons;

        string m_sPlace;

        bool m_isNoLimit = false;


        public PlaceOpenItem(string sPlace)
        {
            m_sPlace = sPlace;
            m_datacontent = new DataContent("csvdata/移動可能時間帯");
            
            // Without a row there are no restrictions, and the remaining fields are left unset.
            if (!m_datacontent.IsKeyExist(m_sPlace))
            {
                m_isNoLimit = true;
                return;
            }

            //営業時間
            string sTime = m_datacontent.GetData(m_sPlace, "時間帯");
            // Expects a start and end separated by '-'. With no value or no second part, all three
            // times keep their default and are equal, so IsTimeNG is false.
            if (!string.IsNullOrEmpty(sTime))
            {
                List<string> vtTimeZone = sTime.Split('-').ToList();
                if (vtTimeZone.Count > 1)
                {
                    m_minTime = CommonFunctions.DateParse(vtTimeZone[0]);
                    m_maxTime = CommonFunctions.DateParse(vtTimeZone[1]);
                    // Times are moved onto day 1 of year 1 so only hour and minute take part in
                    // the comparison.
                    m_minTime = new DateTime(1, 1, 1, m_minTime.Hour, m_minTime.Minute, 0);
                    m_currentime = new DateTime(1, 1, 1, Global.GetInstance().m_Savedata.m_datetime.Hour, Global.GetInstance().m_Savedata.m_datetime.Minute, 0);
                    // A start hour later than the end hour means the window crosses midnight: the
                    // end moves to day 2, and so does a current time earlier than the end. For
                    // 18:00-02:00, 01:30 becomes day 2 and falls inside, while 12:00 stays on day
                    // 1 before 18:00 and falls outside.
                    if (m_minTime.Hour > m_maxTime.Hour)//真夜中まで開店していたら
                    {
                        m_maxTime = new DateTime(1, 1, 2, m_maxTime.Hour, m_maxTime.Minute, 0);
                        if (Global.GetInstance().m_Savedata.m_datetime.Hour < m_maxTime.Hour || (Global.GetInstance().m_Savedata.m_datetime.Hour == m_maxTime.Hour && Global.GetInstance().m_Savedata.m_datetime.Minute < m_maxTime.Minute))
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

            //定休日（曜日）
            m_holidayDayOfWeek = m_datacontent.GetData(m_sPlace, "定休曜日").Split(':').Where(s => !string.IsNullOrEmpty(s)).Select(s => CommonFunctions.DayofWeekParse(s)).ToList();

            //定休日
            m_holidayDay = m_datacontent.GetData(m_sPlace, "定休日").Split(':').Where(s => !string.IsNullOrEmpty(s)).Select(s => CommonFunctions.IntParse(s)).ToList();

            //定休の季節
            m_holidaySeasons = m_datacontent.GetData(m_sPlace, "休季節").Split(':').Where(s => !string.IsNullOrEmpty(s)).ToList();
        }


        /// <summary>
        /// 開店時間が設定されているか
        /// </summary>
        public bool IsNoLimit
        {
            get
            {
                return m_isNoLimit;
            }
        }
        /// <summary>
        /// 曜日が正常かどうか
        /// </summary>
        protected bool IsYoubiOK
        {
            get
            {
                return m_holidayDayOfWeek.Count == 0 || !m_holidayDayOfWeek.Any(s => Global.GetInstance().m_Savedata.m_datetime.DayOfWeek == s);
            }
        }

        /// <summary>
        /// 季節が正常かどうか
        /// </summary>
        protected bool IsSeasonOK
        {
            get
            {
                return m_holidaySeasons.Count == 0 || !m_holidaySeasons.Any(s => Global.GetInstance().Season == s);
            }
        }

        /// <summary>
        /// 日程が正常かどうか
        /// </summary>
        protected bool IsDateOK
        {
            get
            {

                return m_holidayDay.Count == 0 || !m_holidayDay.Any(s => s == Global.GetInstance().m_Savedata.m_datetime.Day);
            }
        }

        /// <summary>
        /// 時間帯が定休時間かどうか
        /// </summary>
        protected bool IsTimeNG
        {
            // The range is opening time, so being outside it makes the place shut.
            get
            {
                return !(m_currentime >= m_minTime && m_currentime <= m_maxTime);
            }
        }

        /// <summary>
        /// All four checks must pass; any single holiday rule is enough to close the place.
        /// </summary>
        public bool IsOpen()
        {
            return IsYoubiOK && IsSeasonOK && IsDateOK && !IsTimeNG;
        }
        

        /// <summary>
        /// Text from the row's メッセージ column, read on each call.
        /// </summary>
        public string GetHolidayMessage() 
        { 
            return m_datacontent.GetData(m_sPlace, "メッセージ");
        }
    }
}
