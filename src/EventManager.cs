/*
 * Decides which numbered story event fires next and records it in the save data. GetEventHappened
 * scans event numbers in ascending order and asks IsEventHappen whether each event not yet flagged
 * meets its conditions for the current talk partner and place. The first match is flagged and
 * returned as a key. IsEventHappen reads save data through Global.GetInstance(), using small
 * predicates for GetKoukand values, clock hours, calendar, crops in the field and talk counts.
 * Numbers 101 to 169 are checked against a CSV table instead, loaded once into a shared static.
 * Because flags persist between calls, events that test earlier flags form chains across calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
namespace Assets._PlayerScript
{
    public class EventManager
    {
        /// <summary>
        /// Table read from csvdata/好感度イベント. IsEventHappen creates it on the first call that reaches
        /// the 101–169 range, and every later call reuses it.
        /// </summary>
        protected static DataContent m_eventdata;
        /// <summary>
        /// At most one event is returned per call, and the lowest matching number wins. Event 0 has
        /// no condition, so it comes back first whenever its flag is still 0. The flag is set to 1
        /// before returning, so the same number is not returned again while it stays set. An empty
        /// string means nothing matched. With the default empty arguments, the CSV range is skipped
        /// and every case comparing talk partner or place fails.
        /// </summary>
        public static string GetEventHappened(string sTalkKey="", string sPlace=""){
            for (int cnt = 0; cnt < 200; ++cnt)
            {
                if (Global.GetInstance().m_Savedata.GetEventFlg(cnt) == 0 && IsEventHappen(cnt,sTalkKey,sPlace))
                {
                    Global.GetInstance().m_Savedata.SetEventFlg(cnt, 1);
                    return "Event_" + cnt;
                }
            }
            return string.Empty;
        }
        protected static bool HaveItem(string s)
        {
            return Global.GetInstance().m_Savedata.GetTotalItemNum(s)>0;
        }
        protected static bool IsEvent(int eventnum)
        {
            return Global.GetInstance().m_Savedata.GetEventFlg(eventnum)==1;
        }
        protected static bool IsDatePassed(int eventnum, int pastday)
        {
            // True only if the event is flagged, has a recorded date other than DateTime.MaxValue,
            // and at least pastday days have passed since then. For example, flagged on day 3 at
            // 10:00 with pastday 7, this turns true from day 10 at 10:00.
            return IsEvent(eventnum) && Global.GetInstance().m_Savedata.GetEventFlgDate(eventnum) != DateTime.MaxValue && Global.GetInstance().m_Savedata.GetEventFlgDate(eventnum).AddDays(pastday) <=  Global.GetInstance().m_Savedata.m_datetime;
        }

        private static bool HaveParty(string sName)
        {
            return Global.GetInstance().m_Savedata.m_currentparty.Contains(sName);
        }
        protected static bool IsKindOver(string sName,int kindNum){
            return Global.GetInstance().m_Savedata.GetKoukand(sName) >= kindNum;
        }
        protected static bool IsTalkOrParty(string sName,string sTalkPerson){
            return HaveParty(sName) || sTalkPerson == sName;
        }
        protected static bool IsTalkNum(string sName,int talknum){
            // Compares the TalkNum of the record PersonManager.GetPersonData returns for sName
            // against talknum.
            return PersonManager.GetPersonData(sName, true).TalkNum >= talknum;
        }
        /// <summary>
        /// Hours form a half-open range [minHour, maxHour) on the current save clock.
        /// </summary>
        protected static bool IsBetweenTime(int minHour,int maxHour){
            int hour = Global.GetInstance().m_Savedata.m_datetime.Hour;
            // A start later than the end wraps past midnight. With 22 and 4, hour 23 and hour 2
            // pass, while hour 10 fails.
            if (minHour > maxHour)
		    {
				if (hour< maxHour)
				{
					return true;
				}
				if (hour >= minHour)
				{
					return true;
				}
				return false;
			}
			// Equal bounds fall through to here and are always false.
			return (minHour <= hour) && (hour < maxHour);	
        }
        protected static bool IsKoukandAndTime(int koukand, string sPerson,int minHour,int maxHour)
        {
            if (Global.GetInstance().m_Savedata.GetKoukand(sPerson) >= koukand)
            {
                // Equal hours mean no time limit, so a call like (25, name, 0, 0) only checks the
                // GetKoukand threshold.
                if (minHour == maxHour)
                {
                    return true;
                }
                return IsBetweenTime(minHour,maxHour);
            }
            return false;
        }
        protected static bool IsSakumotsuExistsByKind2(string sKind2, int num)
        {
            // GetFieldData returns rows of Mas cells; the harvestable, not-IsKareteru cells of the
            // given kind are counted per row and summed.
            return Enumerable.Sum(Global.GetInstance().m_Savedata.GetFieldData("太陽の畑"), (List<Mas> s) => Enumerable.Count(s, (Mas a) => a.CanShuukaku && !a.IsKareteru && SakumotsuMaster.Instance.GetSakumotsuKind2Name(a.GetSakumotsuBaseName()) == sKind2)) >= num;
        }
        protected static bool IsSakumotsuExists(int num)
        {
            return Enumerable.Sum(Global.GetInstance().m_Savedata.GetFieldData("太陽の畑"), (List<Mas> s) => Enumerable.Count(s, (Mas a) => a.CanShuukaku && !a.IsKareteru)) >= num;
        }
        protected static bool IsSakumotsuExistsByName(string sName, int num)
        {
            // Unlike the other two counters, this one does not test IsKareteru, only CanShuukaku
            // and the base name.
            return Enumerable.Sum(Global.GetInstance().m_Savedata.GetFieldData("太陽の畑"), (List<Mas> s) => Enumerable.Count(s, (Mas a) => a.CanShuukaku && a.GetSakumotsuBaseName() == sName)) >= num;
        }
        protected static bool IsHouse(string sPlace){
            return sPlace == "幽香の家小屋" || sPlace == "幽香の家レンガ" || sPlace == "幽香の家屋敷";
        }
        protected static bool IsSakumotsuCannotShuukakuExistsByName(int num)
        {
            // Counts cells with something planted that CanShuukaku does not yet allow.
            return Enumerable.Sum(Global.GetInstance().m_Savedata.GetFieldData("太陽の畑"), (List<Mas> s) => Enumerable.Count(s, (Mas a) => a.IsSakumotuExist && !a.CanShuukaku)) >= num;
        }

        //お話key
        protected static bool IsEventHappen(int cnt,string sTalkPerson="",string sPlace="")
		{
            // The CSV path needs both arguments non-empty. Without them, numbers 101–169 reach the
            // switch, find no case and return false.
            if(!string.IsNullOrEmpty(sTalkPerson) && !string.IsNullOrEmpty(sPlace) && cnt >= 101 && cnt < 170){
                if(m_eventdata == null)
                    m_eventdata = new DataContent("csvdata/好感度イベント");
                // The character name is read by row index cnt-100, while the threshold and place
                // are read by the key cnt as a string. For cnt 105, that is row 5 and key "105".
                string k = m_eventdata.GetData(cnt-100,"キャラ名");
                if(!string.IsNullOrEmpty(k)){
                    // Matches when the row's character is the one being talked to, that
                    // character's GetKoukand is at least the CSV threshold, and the place equals
                    // the CSV place.
                    return (k == sTalkPerson && (CommonFunctions.IntParse(m_eventdata.GetData(cnt.ToString(),"好感度")) <= Global.GetInstance().m_Savedata.GetKoukand(sTalkPerson) && sPlace == m_eventdata.GetData(cnt.ToString(),"場所")));
                }else{
                    return false;
                }
            }
			// Most character cases come in threes with thresholds 25, 50 and 75. The second needs
			// the first flag and the third needs both. Each also needs a place, an hour window,
			// and sometimes a crop count or m_houseScale.
			switch (cnt)
			{
			case 0:
				return true;

			case 1:
				//霊夢はじめて
				return (sTalkPerson == "霊夢" && sPlace == "博麗神社" && IsKoukandAndTime(25,sTalkPerson,7,14));
			case 2:
				//霊夢太陽の畑の管理人(母)
				return (IsEvent(1) && sPlace == "太陽の畑" && IsKoukandAndTime(50,"霊夢",10,16));
			case 3:
				//霊夢太陽の畑合格
				return (IsEvent(1) && IsEvent(2) && sPlace == "太陽の畑" && IsKoukandAndTime(75,"霊夢",10,16));
			case 4:
				//太陽の畑初出荷の少し前
				return (sPlace == "太陽の畑" && IsKoukandAndTime(25,"魔理沙",10,16) && IsSakumotsuExistsByKind2 ("キノコ", 5));
			case 5:
				return (IsEvent(4) && sPlace == "太陽の畑" && IsKoukandAndTime(50,"魔理沙",10,16));
			case 6:
				return (IsEvent(4) && IsEvent(5) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "魔理沙", 10, 16) && Global.GetInstance().m_Savedata.m_houseScale >= 2);
			case 7:
				// Hours 0,0 lift the time limit, so only the place and the threshold of 25 matter.
				return ((sPlace == "紅魔館" || sPlace == "紅魔館内装" || sPlace == "フランの部屋内装") && IsKoukandAndTime(25, "フランドール", 0, 0));
			case 8:
				return (IsEvent(7) && (sPlace == "紅魔館" || sPlace == "紅魔館内装" || sPlace == "フランの部屋内装") && IsKoukandAndTime(50, "フランドール",6,12));
			case 9:
				// The hour is never 24, so 18 to 24 means from 18:00 until midnight.
				return (IsEvent(7) && IsEvent(8) && sPlace  == "太陽の畑" && IsKoukandAndTime(75, "フランドール",18,24) && Global.GetInstance().m_Savedata.m_houseScale >= 2);
			case 10:
				return (IsHouse(sPlace) && IsKoukandAndTime(25, "紫", 18, 21) && Global.GetInstance().m_Savedata.m_houseScale >= 1);
			case 11:
				return (IsEvent(10) && IsHouse(sPlace) && IsKoukandAndTime(50, "紫", 18, 21) && Global.GetInstance().m_Savedata.m_houseScale >= 1);
			case 12:
				return (IsEvent(10) && IsEvent(11) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "紫", 18, 21) && Global.GetInstance().m_Savedata.m_houseScale >= 1);
			case 13:
				return (sPlace == "太陽の畑" && IsKoukandAndTime(25, "リグル",10,16) && IsSakumotsuExistsByKind2("花",5));
			case 14:
				return (IsEvent(13) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "リグル",10,16) && IsSakumotsuExistsByKind2("野菜",5));
			case 15:
				return (IsEvent(13) && IsEvent(14) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "リグル",10,16) && IsSakumotsuExistsByKind2("野菜",5));
			case 16:
				// Note the negation: this fires only when no harvestable 鈴蘭 is counted in the
				// field.
				return (sPlace == "太陽の畑" && IsKoukandAndTime(25, "メディスン",10,16) && ! IsSakumotsuExistsByName("鈴蘭",1));
			case 17:
				return (IsEvent(16) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "メディスン",10,16));
			case 18:
				return (IsEvent(16) && IsEvent(17) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "メディスン",10,16) && Global.GetInstance().m_Savedata.m_houseScale >= 1);
			case 19:
				return (sPlace == "太陽の畑" && IsKoukandAndTime(25, "早苗",10,16) && IsSakumotsuCannotShuukakuExistsByName(10));
			case 20:
				return (IsEvent(19) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "早苗",10,16) && IsSakumotsuCannotShuukakuExistsByName(10));
			case 21:
				return (IsEvent(20) && IsEvent(19) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "早苗",10,16));
			case 22:
				return (sPlace == "太陽の畑" && IsKoukandAndTime(25, "こいし",10,16) && IsSakumotsuExistsByKind2("花",5));
			case 23:
				return (IsEvent(22) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "こいし",10,16) && IsSakumotsuCannotShuukakuExistsByName(10));
			case 24:
				return (IsEvent(22) && IsEvent(23) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "こいし",10,16) && IsSakumotsuExistsByName("バラ",5));
			case 25:
				return (sTalkPerson == "天子" && sPlace == "天界" && IsKoukandAndTime(25, "天子",10,16));
			case 26:
				return (IsEvent(25) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "天子",10,16) && IsSakumotsuCannotShuukakuExistsByName(10));
			case 27:
				return (IsEvent(25) && IsEvent(26) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "天子",10,16));
			case 28:
				return (sPlace == "太陽の畑" && Global.GetInstance().Season =="夏" && IsKoukandAndTime(25, "小傘",10,16) && IsSakumotsuExistsByKind2 ("花",5));
			case 29:
				return (IsEvent(28) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "小傘",10,16));
			case 30:
				return (IsEvent(28) && IsEvent(29) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "小傘",10,16));
			case 31:
				return (sPlace == "太陽の畑" && (Global.GetInstance().Season == "夏" ||Global.GetInstance().Season == "春" ) && IsKoukandAndTime(25, "布都",10,16));
			case 32:
				return (IsEvent(31) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "布都",10,16));
			case 33:
				return (IsEvent(31) && IsEvent(32) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "布都",10,16));
			case 34:
				return (sPlace == "太陽の畑" &&IsKoukandAndTime(25, "正邪",10,16) && IsSakumotsuExistsByName("ヒマワリ",5));
			case 35:
				return (IsEvent(34) && sPlace == "太陽の畑" && IsKoukandAndTime(50, "正邪",10,16));
			case 36:
				return (IsEvent(35) && IsEvent(34) && sPlace == "太陽の畑" && IsKoukandAndTime(75, "正邪",10,16) && IsSakumotsuExistsByName("ヒマワリ",5));
			//隙間案内所作物がある
			case 40:
				// Needs the clock hour to be exactly 6, not 6 or later.
				return (sPlace == "太陽の畑" && Global.GetInstance().m_Savedata.m_datetime.Hour == 6 && Global.GetInstance().m_Savedata.m_datetime.Day >= 5 && IsSakumotsuExists(1));
			case 41:
				return (IsTalkNum("大妖精", 5) && (sPlace == "太陽の畑" && (Global.GetInstance().m_Savedata.m_datetime.DayOfWeek == DayOfWeek.Tuesday || Global.GetInstance().m_Savedata.m_datetime.DayOfWeek == DayOfWeek.Thursday || Global.GetInstance().m_Savedata.m_datetime.DayOfWeek == DayOfWeek.Saturday)) && IsSakumotsuExistsByKind2("花",5));
			case 42:
				return (IsTalkNum("リリーホワイト", 3) && (sPlace == "太陽の畑" && Global.GetInstance().Season == "春") && IsSakumotsuExistsByKind2("花", 5));
			case 43:
				return (IsTalkNum("ルナチャイルド", 5) && (sPlace == "太陽の畑"));
			case 44:
				// Events 43, 44 and 45 form a chain spaced at least seven days apart through
				// IsDatePassed. If 43 is flagged on day 1, 44 can fire from day 8 and 45 from 7
				// days after 44.
				return (IsEvent(43) && IsTalkNum("スターサファイア", 5) && (sPlace == "太陽の畑") &&IsDatePassed(43, 7));
			case 45:
				return (IsEvent(44) && IsTalkNum("サニーミルク", 5) && (sPlace == "太陽の畑") && IsDatePassed(44, 7));
			case 46:
				return (IsTalkNum("チルノ", 10)&& IsEvent(41) && Global.GetInstance().m_Savedata.YouseiHelpList.Any(s => s.Name== "大妖精") && (sPlace == "太陽の畑" && Global.GetInstance().Season !="冬") && IsSakumotsuExistsByKind2("花",5));
			// Cases 50, 52 and 67 return false here, so this scan never flags them.
			case 50:
				return false;
			case 51:
				return (!IsEvent(50) && sPlace == "永遠亭内装" && sTalkPerson =="永琳");
			case 52:
				return false;
			case 53:
				// Fires once either 50 or 51 has been flagged for seven days.
				return ((IsDatePassed(50, 7) || IsDatePassed(51, 7))  && sPlace == "永遠亭内装" && sTalkPerson =="永琳");
			case 54:
				return (sPlace == "香霖堂内装");
			case 55:
				return (sPlace == "鈴奈庵内装");
			case 56:
				return (sPlace == "大図書館内装");
			case 57:
				return (sTalkPerson == "鈴仙");
			case 58:
				return (sPlace =="太陽の畑"&& Global.GetInstance().m_Savedata.m_datetime.Day >= 6 && IsBetweenTime(10,16));
			case 59:
				return (sTalkPerson == "ヤマメ" && (sPlace == "地霊殿" || sPlace == "地霊殿内装"));
			case 60:
				// Matches the house-extension countdown at 0 for m_houseScale 0. Setting the
				// countdown to -1 keeps this condition from matching again until the countdown is
				// set elsewhere. Cases 68 and 69 repeat this for scales 1 and 2.
				if(Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays == 0 && Global.GetInstance().m_Savedata.m_houseScale == 0 && sPlace =="太陽の畑"){
					Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays = -1;
					return true;
				}
				// A failed check here breaks out to the final return false.
				break;
			case 61:
				return (sTalkPerson == "ヤマメ" && IsTalkNum("ヤマメ",15) && IsEvent(60));
			case 62:
				return (sPlace =="太陽の畑" && IsEvent(60) && IsDatePassed(60, 1) && IsBetweenTime(10, 16));
			case 63:
				// Compares the full time of day, so 9:29 fails and 9:30 passes.
				return (sPlace =="太陽の畑" && Global.GetInstance().m_Savedata.m_datetime.TimeOfDay >= new TimeSpan(9, 30, 0));
			case 64:
				return (sPlace =="太陽の畑" && IsBetweenTime(16,18) && sTalkPerson =="藍");
			case 65:
				return (sPlace == "太陽の畑" && Global.GetInstance().m_Savedata.m_datetime.Hour >= 9 && Global.GetInstance().m_Savedata.m_datetime.Day >= 2);
			case 66:
				return (sPlace =="太陽の畑" && (Global.GetInstance().m_Savedata.GetItemValue("カマ").m_having_cnt >= 1 || Global.GetInstance().m_Savedata.GetItemValue("カマ").m_home_having_cnt >=1));
			case 67:
				return false;
			case 68:
				if(Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays == 0 && Global.GetInstance().m_Savedata.m_houseScale == 1 && sPlace =="太陽の畑"){
					Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays = -1;
					return true;
				}
				break;
			case 69:
				if(Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays == 0 && Global.GetInstance().m_Savedata.m_houseScale == 2 && sPlace =="太陽の畑"){
					Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays = -1;
					return true;
				}
				break;
			case 70:
				return (sTalkPerson == "霊夢" && sPlace == "人間の里" && IsTalkNum(sTalkPerson, 9));
			case 71:
				return (sTalkPerson == "アリス" && sPlace == "人間の里" && IsTalkNum(sTalkPerson, 5));
			case 72:
				return (IsEvent(40) && sTalkPerson == "チルノ");
			case 73:
				return (sTalkPerson == "咲夜" && IsTalkNum(sTalkPerson, 5));
			case 74:
				return (sTalkPerson == "ナズーリン" && sPlace == "魔法の森");
			case 75:
				return (sTalkPerson == "青娥" && sPlace == "墓場");
			case 76:
				return (sTalkPerson == "朱鷺子" && sPlace == "魔法の森");
			case 77:
				return (sTalkPerson == "妖夢" && sPlace == "人間の里" && IsTalkNum(sTalkPerson, 10));
			case 78:
				return (sTalkPerson == "鈴仙" && sPlace == "人間の里" && IsTalkNum(sTalkPerson, 10));
			case 79:
				return (sTalkPerson == "文" && sPlace == "人間の里" && (Global.GetInstance().m_Savedata.Money >= 10000));
			case 80:
				// Returns false when MainPersonScript.Instance is null, before reading
				// ShuukakuNum.
				return (sTalkPerson == "早苗" && sPlace == "人間の里" && MainPersonScript.Instance !=null && (MainPersonScript.Instance.GetPersonData().ShuukakuNum >= 40));
			case 81:
				return (sTalkPerson == "天子" && sPlace == "マヨヒガ");
			case 82:
				return (sPlace == "太陽の畑" && MainPersonScript.Instance.GetPersonData().ShuukakuNum >= 15);
			case 83:
				// Needs the higher-numbered 85, 86 and 87. Since the scan is ascending and returns
				// one event, 83 can only fire on a call after all three are flagged.
				return (sTalkPerson == "正邪" && IsEvent(85) && IsEvent(86) && IsEvent(87));
			case 84:
				return (sTalkPerson == "藍" && sPlace == "人間の里" && IsTalkNum(sTalkPerson, 10));
			case 85:
				return (sTalkPerson == "正邪" && sPlace == "魔法の森");
			case 86:
				return (sTalkPerson == "正邪" && sPlace == "マヨヒガ");
			case 87:
				return (sTalkPerson == "正邪" && sPlace == "霧の湖");
			case 96:
				return (sPlace == "太陽の畑" && Global.GetInstance().m_Savedata.YouseiHelpList.Any(y => y.Name == "静葉" || y.Name == "穣子"));
			case 100:
				// PassedYear of 4 or more is the only condition.
				return (Global.GetInstance().m_Savedata.PassedYear >= 4);
			}
			// Any number without a case, such as 37–39, falls through to false.
			return false;
		}
    }
}
