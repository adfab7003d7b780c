//
//    Skill.cs
//        スキルクラス。
//

namespace Assets._PlayerScript
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// スキルクラス
    /// </summary>
    [Serializable]
    public class Skill
    {
        /// <summary>各スキルレベルの情報</summary>
        Dictionary<int, SkillLevelData> m_vtSkillLevelData = new Dictionary<int, SkillLevelData>();
        /// <summary>スキル名</summary>
        string m_skillName;//Skill名
        /// <summary>現在のレベル</summary>
        int m_dwCurrentLevel;//現在のレベル
        /// <summary>各スキルの経験値</summary>
        int m_dwExp = 0;//経験値
        /// <summary>改造完了までの残り日数</summary>
        int m_dwKaizouStartLeftDays = -1;//-1でなし。

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">データ全体</param>
        /// <param name="sSkillName">スキル名</param>
        public Skill(DataContent data, string sSkillName)
        {
            m_skillName = sSkillName;
            m_dwCurrentLevel = 1;
            // -1 means no modification is running, 0 means it is complete, and a positive value is
            // the days left.
            m_dwKaizouStartLeftDays = -1;//-1になっていないと改造中になってしまう。
            m_dwExp = 0;

            // Keys start at 2: loop index i reads row i + 1 and stores it under level i + 1. Level
            // 1 has no entry, and the data needed to reach level n sits under key n.
            for (int i = 1; i < data.MaxRow; i++)
            {
                SkillLevelData d;

                d = new SkillLevelData();
                List<string> datas = data.GetData((i + 1).ToString(), sSkillName, true);
                // Rows with fewer than two values are skipped, so some level keys may be absent.
                if (datas.Count > 1)
                {
                    d.m_skillName = sSkillName;
                    d.m_dwLevel = i + 1;
                    // The columns are, in order: required experience, money, colon-separated item
                    // names, and days needed.
                    d.m_dwNeedExp = CommonFunctions.IntParse(datas[0]);
                    d.m_dwNeedMoney = CommonFunctions.IntParse(datas[1]);
                    // An item cell such as A:B becomes the two names A and B.
                    d.m_vtNeedItem = datas[2].Split(':').ToList();
                    d.m_dwNeededDays = CommonFunctions.IntParse(datas[3]);
                    m_vtSkillLevelData.Add(i + 1, d);
                }
            }  
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// スキル名プロパティ
        /// </summary>
        public string SkillName
        {
            get
            {
                return m_skillName;
            }
        }
        /// <summary>
        /// レベルプロパティ
        /// </summary>
        public int Level
        {
            get
            {
                return m_dwCurrentLevel;
            }
        }
        #endregion

        /// <summary>
        /// スキル等情報を表示する
        /// </summary>
        /// <param name="dwY">位置</param>
        /// <param name="color">色</param>
        public void DrawStatus(int dwY, Color color)
        {
            const int X = 130;
            NGUI2D.DrawUILabel("skill_1" + m_skillName, new Rect(X, dwY, 100, 22), m_skillName, 22, color, UIWidget.Pivot.Left, true);
            // The level text sits in a 140-wide right-aligned area at the same x as the name, so
            // it lands at the right end of the name column.
            NGUI2D.DrawUILabel("skill_1_2" + m_skillName, new Rect(X, dwY, 140, 22), " Lv" + CommonFunctions.ReplaceZenkakuNum2(m_dwCurrentLevel.ToString()), 22, color, UIWidget.Pivot.Right, true);
            // Levels stop at 6. From there no bar or status is drawn, and no next-level entry is
            // read.
            if (m_dwCurrentLevel < 6)
            {
                NGUI2D.DrawUITexture("skill_2" + m_skillName, new Rect(X + 150, dwY, 200f, 22), "HPBar3", true, 1f, 0);
                // The fill width is 200 times the progress toward the next level's requirement.
                // For example, 30 of 120 experience gives 50 pixels.
                NGUI2D.DrawUITexture("skill_3" + m_skillName, new Rect(X + 150, dwY, (200 * m_dwExp) / (float)m_vtSkillLevelData.First(s => s.Value.m_dwLevel == m_dwCurrentLevel + 1).Value.m_dwNeedExp, 22), "HPBar", true, 1f, 1);
                // The status appears only once experience reaches the requirement, which UpExp
                // also uses as its cap.
                if (m_dwExp >= m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedExp)
                {
                    // -1 shows 改造可能, a positive count shows the days left, and 0 shows 改造完了.
                    if (m_dwKaizouStartLeftDays == -1)
                    {
                        NGUI2D.DrawUILabel("skill_4" + m_skillName, new Rect(X + 350, dwY, 100f, 25), "改造可能", true);
                    }
                    else if (m_dwKaizouStartLeftDays > 0)
                    {
                        NGUI2D.DrawUILabel("skill_4" + m_skillName, new Rect(X + 350, dwY, 100f, 25), "改造中(あと" + CommonFunctions.ReplaceZenkakuNum2(m_dwKaizouStartLeftDays.ToString()) + "日)", true);
                    }
                    else
                    {
                        NGUI2D.DrawUILabel("skill_4" + m_skillName, new Rect(X + 350, dwY, 100f, 25), "改造完了", true);
                    }
                }
            }
        }

        #region Logic
        /// <summary>
        /// 経験値の変更
        /// </summary>
        /// <param name="val">増えた経験値</param>
        public void UpExp(int val)
        {
            // No experience is gained at level 6.
            if (this.m_dwCurrentLevel < 6)
            {
                this.m_dwExp += val;
                if (m_dwExp >= m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedExp)
                {
                    // Capping keeps experience at no more than the requirement. For example, with
                    // a need of 100, holding 90 and gaining 25 leaves 100.
                    m_dwExp = m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedExp;
                }
            }
        }

        /// <summary>
        /// 改造できるかどうか
        /// </summary>
        public bool CanKaizou()
        {
            // The level check comes first, so at level 6 neither IsExpEnough nor the money lookup
            // reads the entry for level 7.
            if (m_dwCurrentLevel < 6 && IsExpEnough() && m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedMoney <= Global.GetInstance().m_Savedata.Money)
            {
                // Each listed item must be held at least once; larger quantities are not checked.
                return m_vtSkillLevelData[m_dwCurrentLevel + 1].m_vtNeedItem.All(s => Global.GetInstance().m_Savedata.GetHavingItemNum(s) > 0);
            }

            return false;
        }

        public bool IsExpEnough()
        {
            // This reads the next level's entry, so it needs a level below 6 with data stored for
            // level + 1.
            return m_dwExp >= m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedExp;
        }

        /// <summary>
        /// 必要なアイテムの文字列
        /// </summary>
        public string NeededItemString()
        {
            string money = "金";
            SkillLevelData sld = m_vtSkillLevelData[m_dwCurrentLevel + 1];
            // The result is 金, then the money figure through ReplaceZenkakuNum2, then と, then the
            // item names joined by commas, then が必要.
            StringBuilder sb = new StringBuilder(money + CommonFunctions.ReplaceZenkakuNum2(sld.m_dwNeedMoney.ToString()) + "と");
            StringBuilder sb2 = new StringBuilder();
            m_vtSkillLevelData[m_dwCurrentLevel + 1].m_vtNeedItem.ForEach(s =>
            {
                // A comma is placed before every name except the first.
                if (!string.IsNullOrEmpty(sb2.ToString()))
                {
                    sb2.Append(",");
                }

                sb2.Append(s);
            });

            sb2.Append("が必要");

            return sb.Append(sb2.ToString()).ToString();
        }

        /// <summary>
        /// 改造を開始する
        /// </summary>
        public void KaizouStart()
        {
            // CanKaizou is not checked here. This sets the countdown, deducts the money and
            // removes one of each listed item.
            m_dwKaizouStartLeftDays = m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeededDays;//改造を開始できるレベルのスキル
            Global.GetInstance().m_Savedata.Money -= m_vtSkillLevelData[m_dwCurrentLevel + 1].m_dwNeedMoney;
            m_vtSkillLevelData[m_dwCurrentLevel + 1].m_vtNeedItem.ForEach(s =>
            {
                Global.GetInstance().m_Savedata.RemoveItem(s, 1);
            });
        }

        /// <summary>
        /// 改造の毎日の更新。
        /// </summary>
        public void KaizouUpdate()//カウンタ処理
        {
            // The count drops by one per call until it reaches 0; -1, meaning no modification, is
            // left alone.
            if (m_dwKaizouStartLeftDays > 0)
            {
                m_dwKaizouStartLeftDays--;
            }
        }

        /// <summary>
        /// 改造が完了しているかどうか
        /// </summary>
        public bool KaizouCompleted()
        {
            // This is true only at exactly 0, which KaizouUpdate reaches after the needed number
            // of days.
            return m_dwKaizouStartLeftDays == 0;
        }

        /// <summary>
        /// 改造が何日後か
        /// </summary>
        public int KaizouLeftDays
        {
            get
            {
                return m_dwKaizouStartLeftDays;
            }
        }

        /// <summary>
        /// レベルアップ
        /// </summary>
        public void LevelUp()
        {
            // The level rises only below 6. Experience and the modification countdown are reset so
            // progress toward the next level starts over; KaizouCompleted is not consulted here.
            if (m_dwCurrentLevel < 6)
            {
                m_dwCurrentLevel++;
                m_dwExp = 0;
                m_dwKaizouStartLeftDays = -1;
            }
        }
        #endregion
    }
}
