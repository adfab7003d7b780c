/*
 * Holds the stock and progress data for one held item. It tracks how many are carried and how many
 * are kept at home, plus a rank, a knowhow level, and three tallies that start at zero. It is
 * marked Serializable so it can be stored with the rest of the data.
 */
using System;

namespace Assets._PlayerScript
{
    /// <summary>
    /// 所持アイテムのデータ
    /// </summary>
    [Serializable]
    public class ItemValue
    {
        public int m_chougou_try_num;
        public int m_chougou_success_num;
        public int m_chougou_cnt;
        public int m_having_cnt;
        public int m_home_having_cnt;
        public int m_rank;
        int m_knowhowLv;

        public ItemValue(int cnt, int rank, int knowhowLv, bool isHome = false)
        {
            
            // Exactly one of the two stock fields gets cnt and the other is zeroed; new
            // ItemValue(3, 1, 0, true) gives a home count of 3 and a carried count of 0.
            if (isHome)
            {
                m_home_having_cnt = cnt;
                m_having_cnt = 0;
            }
            else
            {
                m_having_cnt = cnt;
                m_home_having_cnt = 0;
            }

            m_rank = rank;
            m_knowhowLv = knowhowLv;

            m_chougou_cnt = 0;
            m_chougou_try_num = 0;
            m_chougou_success_num = 0;
        }

        /// <summary>
        /// 会得しているノウハウのLV
        /// </summary>
        public int KnowhowLV
        {
            get
            {
                return m_knowhowLv;
            }
            set 
            {
                m_knowhowLv = value;
            }

        }
    }
}
