/*
 * Describes one row of the shop table: which item, its price and carry limit, whether the row is a
 * buy or sell entry, which shops stock it, and when it is on offer. The constructor reads each
 * column from a DataContent row, and IsCurrentSell and IsCurrentBuy test the row against the
 * global save's current date. A row whose item name ItemManager does not know is logged and keeps
 * its field defaults. Those leave the weekday and season lists empty, so the row never matches a
 * day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    [Serializable]
    public class ShopItem
    {
        private string m_sKeyName;
        private string m_sKind;
        private int m_dwCost;
        private int m_dwLimitNum;
        List<string> m_vtSeasons = new List<string>();
        List<DayOfWeek> m_vtDate = new List<DayOfWeek>();
        /// <summary>
        /// These defaults hold only for rows the constructor skips; a valid row overwrites each one
        /// from its column.
        /// </summary>
        int m_dwStartYear = 1;
        int m_dwEndYear = 99;
        int m_dwStartMonth = 1;
        int m_dwEndMonth = 12;
        int m_dwStartDay = 1;
        int m_dwEndDay = 31;
        /// <summary>
        /// True only when the "売買" cell is exactly "売り".
        /// </summary>
        bool m_canSell;
        /// <summary>
        /// Minimum game day count, compared against m_dwDayCnt, before the row is on offer.
        /// </summary>
        int m_dwPastDayNum;
        private bool m_IsSuzuna = false;
        private bool m_IsKorindo = false;
        private bool m_IsUdonge = false;
        private bool m_IsZakkaya = false;

        public ShopItem(DataContent data, int rowcnt)
        {
            m_sKeyName = data.GetData(rowcnt, "アイテム名");
            if (ItemManager.GetItem(m_sKeyName) != null)
            {
                m_canSell = data.GetData(rowcnt, "売買") == "売り" ? true : false;
                m_sKind = ItemManager.GetItem(m_sKeyName).Kind;
                m_dwCost = CommonFunctions.IntParse(data.GetData(rowcnt, "価格"));
                m_dwLimitNum = CommonFunctions.IntParse(data.GetData(rowcnt, "所持限界"));
                // Each season or weekday column counts when its cell is non-empty, whatever it
                // holds.
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "春")))
                {
                    m_vtSeasons.Add("春");
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "夏")))
                {
                    m_vtSeasons.Add("夏");
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "秋")))
                {
                    m_vtSeasons.Add("秋");
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "冬")))
                {
                    m_vtSeasons.Add("冬");
                }
            
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "月")))
                {
                    m_vtDate.Add(DayOfWeek.Monday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "火")))
                {
                    m_vtDate.Add(DayOfWeek.Tuesday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "水")))
                {
                    m_vtDate.Add(DayOfWeek.Wednesday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "木")))
                {
                    m_vtDate.Add(DayOfWeek.Thursday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "金")))
                {
                    m_vtDate.Add(DayOfWeek.Friday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "土")))
                {
                    m_vtDate.Add(DayOfWeek.Saturday);
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "日")))
                {
                    m_vtDate.Add(DayOfWeek.Sunday);
                }

                m_dwStartYear = CommonFunctions.IntParse(data.GetData(rowcnt, "開始年"));
                m_dwEndYear = CommonFunctions.IntParse(data.GetData(rowcnt, "終了年"));
                m_dwStartMonth = CommonFunctions.IntParse(data.GetData(rowcnt, "開始月"));
                m_dwEndMonth = CommonFunctions.IntParse(data.GetData(rowcnt, "終了月"));
                m_dwStartDay = CommonFunctions.IntParse(data.GetData(rowcnt, "開始日"));
                m_dwEndDay = CommonFunctions.IntParse(data.GetData(rowcnt, "終了日"));
                m_dwPastDayNum = CommonFunctions.IntParse(data.GetData(rowcnt, "販売開始日数"));

                // Shop columns work the same way, so a row can be stocked by several shops.
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "鈴奈庵")))
                {
                    m_IsSuzuna = true;
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "香霖堂")))
                {
                    m_IsKorindo = true;
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "鈴仙")))
                {
                    m_IsUdonge = true;
                }
                if (!string.IsNullOrEmpty(data.GetData(rowcnt, "雑貨屋")))
                {
                    m_IsZakkaya = true;
                }
            }
            else
            {
                // The row number is logged, and the object still exists with the unknown name and
                // default fields.
                Debug.Log("shop item name is wrong " + m_sKeyName + "("+ rowcnt +"行目)");
            }
        }

        public int DwCost
        {
            get { return m_dwCost; }
        }

        public int DwLimitNum
        {
            get { return m_dwLimitNum; }
        }
        public string KeyName
        {
            get { return m_sKeyName; }
        }
        public bool IsSuzuna
        {
            get { return m_IsSuzuna; }
        }
        public bool IsKorindo
        {
            get { return m_IsKorindo; }
        }
        public bool IsUdonge
        {
            get { return m_IsUdonge; }
        }
        public bool IsZakkaya
        {
            get { return m_IsZakkaya; }
        }
        /// <summary>
        /// True for rows not marked "売り" that match the current day; IsCurrentBuy covers the rows
        /// marked "売り".
        /// </summary>
        public bool IsCurrentSell()
        {
            return !m_canSell && this.IsDayMatch();
        }
        public bool IsCurrentBuy()
        {
            return m_canSell && this.IsDayMatch();
        }
        /// <summary>
        /// Every test must pass: the weekday is in the list, the year is within start and end
        /// inclusive, the Global season is in the list, the day of month is within its range, and
        /// enough days have been played. Start day 10 and end day 20 match the 15th but not the
        /// 21st.
        /// </summary>
        protected bool IsDayMatch()
        {

            return this.m_vtDate.Any(d => d == Global.GetInstance().m_Savedata.m_datetime.DayOfWeek) 
                && (Global.GetInstance().m_Savedata.m_datetime.Year >= m_dwStartYear)
                && (Global.GetInstance().m_Savedata.m_datetime.Year <= m_dwEndYear)
                && this.m_vtSeasons.Any(s => s == Global.GetInstance().Season)
                && (Global.GetInstance().m_Savedata.m_datetime.Day >= m_dwStartDay)
                && (Global.GetInstance().m_Savedata.m_datetime.Day <= m_dwEndDay)
                && (Global.GetInstance().m_Savedata.m_dwDayCnt >= m_dwPastDayNum)
                ;
        }
    }
}
