/*
 * Picks what a character says. An event script comes first if one is due; otherwise a
 * field-specific override is used, or a name built from the field and character. It also gives
 * random generic lines and shop lines from two CSV tables, which are loaded on first use and kept
 * for the rest of the run.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class SerihuManager
    {
        static DataContent m_CharaSerihuData;
        static DataContent m_ShopSerihuData;

        /// <summary>
        /// An event script wins and sets isEvent; only an ordinary talk adds to the character's
        /// talk count.
        /// </summary>
        public static string GetSerihuFileName(PersonData person_data, string field_name, ref bool isEvent)
        {
            string s = EventManager.GetEventHappened(person_data.DispName, field_name);
            if (!string.IsNullOrEmpty(s))
            {
                isEvent = true;
                return s;
            }
            person_data.AddTalkNum();
            isEvent = false;
            return GetGeneralSerihu(person_data, field_name);
        }
        protected static string GetGeneralSerihu(PersonData person_data, string field_name)
        {
            // A name from the field script overrides the built one; FieldBehaviourScript.Instance
            // must exist here.
            string s = FieldBehaviourScript.Instance.GetSerihuName(person_data.KeyName);
            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            switch (person_data.KeyName)
            {
                case "":
                    return "S_NO_PERSON";
            }

            // Field F and key K give "S_F_K".
            return "S_" + field_name + "_" + person_data.KeyName;
        }

        public static DataContent CharaSerihuDataContent
        {
            get
            {
                if (m_CharaSerihuData == null)
                {
                    m_CharaSerihuData = new DataContent("csvdata/セリフリスト");
                }
                return m_CharaSerihuData;
            }
        }

        public static string GetJustHanyouCharaSerihu(string sPersonName)
        {
            return GetJustHanyouCharaSerihu(sPersonName, Global.GetInstance().m_Savedata.GetKoukandStr(sPersonName));
        }

        public static string GetJustHanyouCharaSerihu(string sPersonName, string sJoukyou)
        {
            if (m_CharaSerihuData == null)
            {
                m_CharaSerihuData = new DataContent("csvdata/セリフリスト");
            }
            // Falls back to the "デフォルト" row when the character has no line for this situation.
            string s = m_CharaSerihuData.GetData(sPersonName, sJoukyou);
            if (string.IsNullOrEmpty(s))
            {
                s = m_CharaSerihuData.GetData("デフォルト", sJoukyou);
            }
            // A cell holds alternatives split by ':' with empty pieces dropped: "a::b" gives two
            // choices, and one of them is returned at random.
            var ss = s.Split(':').ToList().Where(s2 => !string.IsNullOrEmpty(s2)).ToList();
            return ss[UnityEngine.Random.Range(0, ss.Count)];
        }

        public static string GetShopSerihu(string sPlaceName, string sMessageNo)
        {
            if (m_ShopSerihuData == null)
            {
                m_ShopSerihuData = new DataContent("csvdata/ショップセリフ");
            }
            // The row is the message number and the column is the place.
            string sReturn = m_ShopSerihuData.GetData(sMessageNo, sPlaceName);

            return sReturn;
        }
    }
}
