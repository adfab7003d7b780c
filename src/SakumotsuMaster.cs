/*
 * Answers crop questions from the 作物/作物データ table through one shared Instance, keyed by a crop's
 * base name. Each stage column, 形態1 to 形態6, holds text split on '_': the first part is a kind
 * name, the second a day count, and a third part marks the crop as not movable at that stage.
 * Stages advance in order through NextKeitai. A crop is harvestable at the last stage or when the
 * next stage's column is empty. Season columns marked ○ name the seasons that apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// 作物のマスタクラス
    /// </summary>
    class SakumotsuMaster
    {
        public static SakumotsuMaster Instance = new SakumotsuMaster();


        DataContent m_dataContent;

        public SakumotsuMaster()
        {
            m_dataContent = new DataContent("作物/作物データ");
        }


        /// <summary>
        /// ベースネームの項目があるかどうか
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool IsSakumotuName(string s)
        {
            // True when the table has a non-empty row for this base name.
            return m_dataContent.GetRowData(s).Count > 0;
        }

        public int GetNGDays(string baseName) 
        {
            int ret;
            // Logs and falls back to 0 when the 枯れるまでの日数 cell is not an integer.
            if (int.TryParse(m_dataContent.GetData(baseName, "枯れるまでの日数"), out ret))
            {
                return ret;
            }
            Debug.Log("error-"+baseName);
            return 0;
        }

        /// <summary>
        /// 形態に対応した
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="keitai"></param>
        /// <returns></returns>
        public int GetDays(string baseName, string keitai)
        {
            int ret;

            // For a cell of the form name_5 the result is 5; a non-numeric second part is logged
            // and gives 0.
            if (int.TryParse(m_dataContent.GetData(baseName, keitai).Split('_')[1], out ret))
            {
                return ret;
            }
            Debug.Log("error-" + baseName);
            return 0;
        }


        /// <summary>
        /// マスのサイズ
        /// </summary>
        /// <param name="sSakumotsu"></param>
        /// <returns></returns>
        public Vector2 GetSize(string sSakumotsu)
        {
            // Footprint in squares from SIZE_X and SIZE_Y, parsed with CommonFunctions.IntParse.
            Vector2 v = new Vector2(CommonFunctions.IntParse(m_dataContent.GetData(sSakumotsu, "SIZE_X")),
                CommonFunctions.IntParse(m_dataContent.GetData(sSakumotsu, "SIZE_Y")));
            return v;
        }

        /// <summary>
        /// 対象の形態での作物データを受け取る
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="keitai"></param>
        /// <returns></returns>
        public string GetSakumotsuKindName(string baseName, string keitai)
        {
            return m_dataContent.GetData(baseName, keitai).Split('_')[0];
        }

        public string GetSakumotsuKind2Name(string baseName)
        {
            return m_dataContent.GetData(baseName, "種類2");
        }

        /// <summary>
        /// 対象の形態で収穫可能かどうか
        /// </summary>
        /// <param name="basename"></param>
        /// <param name="keitai"></param>
        /// <returns></returns>
        public bool CanShuukaku(string basename, string keitai)
        {
            // The last stage is always harvestable. Any other stage is harvestable when the
            // following stage's column is empty for this crop, so a crop with data up to 形態4 can
            // be harvested at 形態4.
            if (keitai == "形態6")
            {
                return true;
            }
            return string.IsNullOrEmpty(m_dataContent.GetData(basename, NextKeitai(keitai)));
        }

        /// <summary>
        /// その季節で待機しているかどうか
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public bool IsSeasonOK(string baseName)
        {
            string sSeason = Global.GetInstance().Season;
            // Only the exact mark ○ in the current season's column counts.
            return m_dataContent.GetData(baseName, sSeason) == "○";
        }


        public string GetSeasonStr(string baseName)
        {
            StringBuilder s = new StringBuilder();
            
            // Seasons are checked from spring to winter and joined with ':'; a crop marked for 春
            // and 秋 gives 春:秋, and one marked for none gives an empty string.
            foreach (string season in new List<string>() {  "春", "夏", "秋", "冬" })
            {
                if (m_dataContent.GetData(baseName, season) == "○")
                {
                    if (!string.IsNullOrEmpty(s.ToString()))
                    {
                        s.Append(":");
                    }
                    s.Append(season);
                }
            }
            return s.ToString();
        }

        /// <summary>
        /// 対象の形態で移動できる作物かどうか
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="keitai"></param>
        /// <returns></returns>
        public bool IsMovable(string baseName, string keitai)
        {
            // Movable when the cell has at most two '_'-separated parts; an empty cell splits into
            // one part and so also counts as movable.
            return m_dataContent.GetData(baseName, keitai).Split('_').Count() <= 2;
        }

        /// <summary>
        /// 次の形態のの形態
        /// </summary>
        /// <param name="keitai"></param>
        /// <returns></returns>
        public static string NextKeitai(string keitai)
        {
            // 形態6 maps to itself, so repeated advancing stops there; an unknown name is logged and
            // returned unchanged.
            switch (keitai)
            {
                case "形態1":
                    return "形態2";
                case "形態2":
                    return "形態3";
                case "形態3":
                    return "形態4";
                case "形態4":
                    return "形態5";
                case "形態5":
                    return "形態6";
                case "形態6":
                    return "形態6";
            }

            Debug.Log("error:" + keitai);
            return keitai;
        }

        public string GetNextKeitaiValue(string sakumotsu, string keitai)
        {
            // Same result as GetSakumotsuKindName: the part before the first '_' of the given
            // stage's cell.
            return m_dataContent.GetData(sakumotsu, keitai).Split('_')[0];
        }

    }

}
