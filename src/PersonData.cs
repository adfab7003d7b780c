/*
 * Keeps each character's state and the static lookup that finds characters. PersonData holds names
 * read from a data row, HP and Hirou kept within bounds by CommonFunctions.NumUp, work counters at
 * day, month and lifetime level, talk and Nakama flags, the equipped item, and the drawing of
 * portrait and status panels through NGUI2D. Much of it reads and writes the shared save data at
 * Global.GetInstance().m_Savedata. GoNextDay, GoNextSeason, DayHelpClear and MonthHelpClear are
 * the reset points the game loop calls. PersonManager merges the saved characters in m_charadata
 * with a temporary mob list, and creates and registers a saved entry the first time an unknown key
 * is asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{

    /// <summary>
    /// Instances are stored as values of the save data's m_charadata dictionary, so all fields are
    /// serialized except the ones marked NonSerialized.
    /// </summary>
    [Serializable]
    public class PersonData
    {
        /// <summary>
        /// Link to the scene object. It is excluded from serialization, so it stays null until
        /// something assigns it, and PersonManager's Mas lookups skip people whose PScript is null.
        /// </summary>
        [NonSerialized]
        public PersonScript PScript;
        /// <summary>
        /// m_isTodayTalk and m_isNakamaTry are cleared by GoNextDay. m_isThisMonthTalk and
        /// m_isThisMonthPresent are cleared by GoNextSeason.
        /// </summary>
        private bool m_isTodayTalk = false;
        private bool m_isNakamaTry = false;
        private bool m_isThisMonthTalk = false;
        private bool m_isThisMonthPresent = false;

        private string m_sName;

        private bool m_isMob;
        /// <summary>
        /// Field initializers run before this body, so m_hp takes the default m_maxhp of 30. Used
        /// by PersonManager.GetPersonData to create a saved character on first request.
        /// </summary>
        public PersonData(string sName)
        {
            m_sName = sName;
            m_hp = m_maxhp;
        }
        /// <summary>
        /// Reads three columns of row rowcnt from the table. HP is not read from the table, so it
        /// starts at the default of 30.
        /// </summary>
        public PersonData(DataContent data, int rowcnt)
        {
            var sName = data.GetData(rowcnt, "名前");
            var sDispName = data.GetData(rowcnt, "表示");
            var sFullName = data.GetData(rowcnt, "フルネーム");
            m_sName = sName;
            m_sDispName = sDispName;
            m_sFullName = sFullName;
            m_hp = m_maxhp;
        }
        /// <summary>
        /// Copies identity, mob flag, max HP and explanation under a new key, and starts HP full.
        /// Counters, flags, Hirou and the equipped item are not copied and start at their defaults.
        /// </summary>
        public PersonData(PersonData p, string keyName)
        {
            m_sName = keyName;
            m_sDispName = p.m_sDispName;
            m_sFullName = p.m_sFullName;
            m_sEnglishName = p.m_sEnglishName;
            m_isMob = p.m_isMob;
            m_maxhp = p.m_maxhp;
            m_hp = m_maxhp;
            m_explanation = p.m_explanation;
        }
        public bool IsTodayTalk
        {
            get
            {
                return m_isTodayTalk;
            }
        }
        public bool IsNakamaTry
        {
            get
            {
                return m_isNakamaTry;
            }
        }
        public bool IsThisMonthPresent
        {
            get
            {
                return m_isThisMonthPresent;
            }
        }
        /// <summary>
        /// Allows only one roll per day: a second call before GoNextDay returns false without
        /// rolling. The value is 10, plus Koukand divided by 1.25 and truncated, plus a random int
        /// in [0, Koukand). For example, Koukand 20 gives 10 + 16 = 26, plus 0 to 19, so 26 to 45.
        /// That value plus itself times NinkiRate is passed to IsKakuritsu100.
        /// </summary>
        public bool TryNakama()
        {
            if (!m_isNakamaTry)
            {
                m_isNakamaTry = true;
                int kakurituup = 10;
                kakurituup += (int)(Global.GetInstance().m_Savedata.GetKoukand(this.KeyName) / 1.25f);
                kakurituup += UnityEngine.Random.Range(0, Global.GetInstance().m_Savedata.GetKoukand(this.KeyName));
                return CommonFunctions.IsKakuritsu100(kakurituup + kakurituup * CommonFunctions.NinkiRate());
            }
            return false;
        }
        public string KeyName
        {
            get
            {
                return m_sName;
            }
        }
        private string m_sDispName;
        public string DispName
        {
            get
            {
                return m_sName;
            }
        }
        public bool IsMob
        {
            get
            {
                return m_isMob;
            }
        }
        private int m_maxhirou = 20;
        private int m_hirou;
        /// <summary>
        /// Every write goes through NumUp with bounds 0 and MaxHirou (20 by default). Code that
        /// adds to Hirou, such as HPDownByItem, therefore cannot push it past those bounds.
        /// </summary>
        public int Hirou
        {
            get
            {
                return m_hirou;
            }
            set
            {
                m_hirou = value;
                CommonFunctions.NumUp(ref m_hirou, 0, 0, MaxHirou);
            }
        }
        public int MaxHirou
        {
            get
            {
                return m_maxhirou;
            }
            set
            {
                m_maxhirou = value;
            }
        }
        private int m_maxhp = 30;
        public int MaxHp
        {
            get
            {
                return m_maxhp;
            }
            set
            {
                m_maxhp = value;
            }
        }
        private int m_hp;
        public int HP
        {
            get
            {
                return m_hp;
            }
            set
            {
                m_hp = value;
                CommonFunctions.NumUp(ref m_hp, 0, 0, m_maxhp);
            }
        }
        /// <summary>
        /// Adds val, which may be negative, and then applies the same NumUp bounds as the HP
        /// setter.
        /// </summary>
        public void UpHP(int val)
        {
            m_hp += val;
            CommonFunctions.NumUp(ref m_hp, 0, 0, m_maxhp);
        }
        public void UpMaxHP(int val)
        {
            m_maxhp += val;
            CommonFunctions.NumUp(ref m_maxhp, 0, 0, m_maxhp);
        }

        

        public string ShortName
        {
            get
            {
                return m_sName;
            }
        }
        /// <summary>
        /// Builds the portrait path from ShortName, which equals KeyName, and the current
        /// expression suffix m_sSabun.
        /// </summary>
        public UnityEngine.Texture2D GetTatieImage()
        {
            return TextureManager.GetTexture("PersonImages/" + ShortName + "/"+ ShortName+"_"+m_sSabun);
        }

        protected string m_sHavingObject;
        public E_Muki m_eMuki = E_Muki.SHITA;
        public string StrHavingObject
        {
            get
            {
                return m_sHavingObject;
            }
            set
            {
                m_sHavingObject = value;
            }
        }

        private int m_talknum = 0;
        public int TalkNum
        {
            get
            {
                return m_talknum;
            }
        }
        /// <summary>
        /// Acts once per day. It sets the month flag as well, so a single talk in a month prevents
        /// the -10 penalty in GoNextSeason. Unity's int Random.Range excludes the upper bound, so
        /// the Koukando gain is 1 to 4. DispName returns the same m_sName as KeyName, so the gain
        /// goes to the same key that TryNakama reads.
        /// </summary>
        public void AddTalkNum()
        {
            if (!IsTodayTalk)
            {
                this.m_isThisMonthTalk = true;
                this.m_isTodayTalk = true;
                this.m_talknum++;
                Global.GetInstance().m_Savedata.AddKoukando(
                    this.DispName, 
                    UnityEngine.Random.Range(1, 5)
                    );
            }
        }

        public void GetPrezent()
        {
        }


        private string m_sFullName;
        private string m_sEnglishName;
        private int m_ninki;
        public int Ninki
        {
            get{
                return m_ninki;
            }
            set {
                this.m_ninki = value;
            }
        }

        /// <summary>
        /// Work counters are kept in three tiers. Day* values are zeroed by DayHelpClear and
        /// ThisMonth* values by MonthHelpClear. Lifetime totals, the battle counts and the *DayCnt
        /// fields are never reset in this class.
        /// </summary>
        public int DayTagayasuNum;
        public int DayShuukakuNum;
        public int DayMizuyariNum;
        public int DaySeichiNum;
        public int HelpDayCnt;

        public int MizuyariDayCnt;
        public int ShuukakuDayCnt;
        public int SaikutuDayCnt;

        public int ShuukakuNum;
        public int ThisMonthShuukakuNum;
        public int MizuyariNum;
        public int ThisMonthMizuyariNum;
        public int SeichiNum;
        public int ThisMonthSeichiNum;
        public int TagayasuNum;
        public int ThisMonthTagayasuNum;

        public int BattleNum;
        public int WinNum;
        public int LoseNum;

        /// <summary>
        /// Maps an item key to how many of that item were gained from helping. DayGetItemList is
        /// per day and GetItemList is lifetime.
        /// </summary>
        public Dictionary<string, int> DayGetItemList = new Dictionary<string, int>();
        public Dictionary<string, int> GetItemList = new Dictionary<string,int>();

        private string m_explanation;

        /// <summary>
        /// Clears the daily item list but not the lifetime GetItemList.
        /// </summary>
        public void DayHelpClear()
        {
            DayShuukakuNum = 0;
            DayMizuyariNum = 0;
            DaySeichiNum = 0;
            DayTagayasuNum = 0;
            DayGetItemList.Clear();
        }
        public void MonthHelpClear()
        {
            ThisMonthShuukakuNum = 0;
            ThisMonthMizuyariNum = 0;
            ThisMonthTagayasuNum = 0;
            ThisMonthSeichiNum = 0;
        }
        public int DaySagyouNum
        {
            get
            {
                return DayShuukakuNum + DayMizuyariNum + DaySeichiNum + DayTagayasuNum;
            }
        }

        /// <summary>
        /// Each ADD method adds the same count to the day, lifetime and month tiers, so the three
        /// tiers move together until a reset.
        /// </summary>
        public void ADDTagayasu(int masnum)             //お手伝いをしたとき、耕したマス数を足す
        {
            DayTagayasuNum += masnum;                //それぞれ足していく
            TagayasuNum += masnum;
            ThisMonthTagayasuNum += masnum;
        }
        public void ADDShuukaku(int masnum)             //さっきの収穫版
        {
            DayShuukakuNum += masnum;
            ShuukakuNum += masnum;
            ThisMonthShuukakuNum += masnum;
        }
        public void ADDMizuyari(int masnum)             //さっきの水やり版
        {
            DayMizuyariNum += masnum;
            MizuyariNum += masnum;
            ThisMonthMizuyariNum += masnum;
        }
        public void AddSeichiNum(int masnum)             //お手伝いをしたとき、整理したマス数を足す
        {
            DaySeichiNum += masnum;                //それぞれ足していく
            SeichiNum += masnum;
            ThisMonthSeichiNum += masnum;
        }


        /// <summary>
        /// Adds each key with a count of 0 before incrementing, because the dictionary indexer
        /// would throw KeyNotFoundException on a missing key.
        /// </summary>
        public void AddHelpItem(string sItem)
        {
            if (!this.DayGetItemList.ContainsKey(sItem))
            {
                DayGetItemList.Add(sItem, 0);
            }
            DayGetItemList[sItem]++;

            if (!this.GetItemList.ContainsKey(sItem))
            {
                GetItemList.Add(sItem, 0);
            }
            GetItemList[sItem]++;
        }

        public int TotalNum
        {
            get
            {
                return ShuukakuNum + MizuyariNum + SeichiNum + TagayasuNum;
            }
        }

        #region 手伝い
        /// <summary>
        /// The save-data flag makes the starting tools be granted only once per save, even if this
        /// is called on every load. SetDefaultItem then equips the first owned item of the listed
        /// kind.
        /// </summary>
        public void InitializeMainPerson()
        {
            if (!Global.GetInstance().m_Savedata.IsMainPersonInit)
            {
                Global.GetInstance().m_Savedata.AddItem("クワ", 1, -1);
                Global.GetInstance().m_Savedata.AddItem("じょうろ", 1, -1);
                SetDefaultItem();
                Global.GetInstance().m_Savedata.IsMainPersonInit = true;
            }
        }
        /// <summary>
        /// Picks a new item when nothing is equipped or the save data shows zero of the equipped
        /// item. If no item of that kind is owned, the result is null.
        /// </summary>
        public void SetDefaultItem()
        {
            if (this.m_equipItem == null || 
                Global.GetInstance().m_Savedata.GetItemValue(this.m_equipItem.KeyName).m_having_cnt == 0)
            {
                this.m_equipItem = GetFirstItem(new List<string>() { "牧場道具" });
            }
        }
        public void RemoveItems(List<Item> items)
        {
            foreach (var item in items)
            {
                Global.GetInstance().m_Savedata.RemoveItem(item.KeyName, 1);
            }
        }

        /// <summary>
        /// Keeps only owned items whose GetShukkaMoney is greater than zero.
        /// </summary>
        public List<Item> GetAllShukkaItems()
        {
            return ItemManager.HavingAllItems().Where(i => ItemManager.GetShukkaMoney(i.KeyName) > 0).ToList();
        }

        /// <summary>
        /// Returns the head of the owned-item list filtered by kind, or null when that list is
        /// empty.
        /// </summary>
        public Item GetFirstItem(List<string> vsKinds)
        {
            if(ItemManager.HavingDisctinctAllItems(false, vsKinds).Count > 0)
                return ItemManager.HavingDisctinctAllItems(false, vsKinds)[0];
            return null;
        }
        public Item GetLastItem(List<string> vsKinds)
        {
            if (ItemManager.HavingDisctinctAllItems(false, vsKinds).Count > 0)
                return ItemManager.HavingDisctinctAllItems(false, vsKinds)[ItemManager.HavingDisctinctAllItems(false, vsKinds).Count-1];
            return null;
        }
        /// <summary>
        /// Cycles forward with wraparound. With owned items [A, B, C], B gives C, C gives A, and an
        /// item not in the list gives A. The next item is looked up again by key through
        /// GetFirstItem(string).
        /// </summary>
        public Item GetNextItem(Item item, List<string> vsKinds)
        {
            var allItems = ItemManager.HavingDisctinctAllItems(false, vsKinds);
            var index = allItems.IndexOf(item);
            if (index < 0 || allItems.Count - 1 == index)
            {
                return GetFirstItem(vsKinds);
            }
            else
            {
                return GetFirstItem(allItems[index + 1].KeyName);
            }
        }
        /// <summary>
        /// Cycles backward. Index 0, or -1 for an item not in the list, wraps to the last item.
        /// With [A, B, C], A gives C and C gives B.
        /// </summary>
        public Item GetBeforeItem(Item item, List<string> vsKinds)
        {
            var index = ItemManager.HavingDisctinctAllItems(false, vsKinds).IndexOf(item);
            if (index - 1 < 0)
            {
                return GetLastItem(vsKinds);
            }
            else
            {
                return GetFirstItem(ItemManager.HavingDisctinctAllItems(false, vsKinds)[index - 1].KeyName);
            }
        }
        /// <summary>
        /// Enumerable.First throws InvalidOperationException when no owned item has this key, so
        /// callers must pass a key that is owned.
        /// </summary>
        public Item GetFirstItem(string sItem)
        {
            return ItemManager.HavingDisctinctAllItems(true, new List<string>()).First(s => s.KeyName == sItem);
        }
        /// <summary>
        /// Checks Any before First, so it returns null instead of throwing when no item of that
        /// kind exists.
        /// </summary>
        public Item GetFirstItemByKind(string sItem)
        {
            if(ItemManager.HavingDisctinctAllItems(true, new List<string>()).Any(s => s.Kind == sItem))
                return ItemManager.HavingDisctinctAllItems(true, new List<string>()).First(s => s.Kind == sItem);
            return null;
        }
        public EquipItem SetEquip(EquipItem item)
        {
            EquipItem beforeitem = null;
            if (item != null)
            {
            }

            return beforeitem;
        }

        /// <summary>
        /// The base cost of 1 is tripled at night (hour 20 or later, or before 5) or when Hirou is
        /// at least half of MaxHirou (10 of 20, by integer division). While HP is positive only HP
        /// drops; once HP is 0, Hirou rises instead. The checks run in order and the first
        /// threshold crossed decides the code. HP 6 at 21:00 drops to 3 and returns 1. Hirou 9 at
        /// night with HP 0 rises to 12 and returns 3. Hirou 14 rises to 17 and returns 5. With no
        /// threshold crossed it returns 0.
        /// </summary>
        public int HPDownByItem(string sItem="")
        {
            int nowHP = this.HP;
            int nowHirou = this.Hirou;
            var downHP = 1;
            if (Global.GetInstance().m_Savedata.m_datetime.Hour >= 20 || Global.GetInstance().m_Savedata.m_datetime.Hour < 5 || this.Hirou >= this.MaxHirou / 2)
            {
                if (this.HP > 0)
                {
                    this.HP -= downHP * 3;
                }
                else
                {
                    this.Hirou += downHP * 3;
                }
            }
            else
            {
                if (this.HP > 0)
                {
                    this.HP -= downHP;
                }
                else
                {
                    this.Hirou += downHP;
                }
            }
            // Skill experience is granted on every call, whatever happened to HP or Hirou. With
            // the default argument the key passed is empty.
            Global.GetInstance().m_Savedata.m_tSkillManager.UpExp(sItem, 1);

            if (nowHP >= 5 && this.HP < 5)
            {
                return 1;
            }
            if (nowHP > 0 && this.HP <= 0)
            {
                return 2;
            }
            if (nowHirou < 5 && this.Hirou >= 5)
            {
                return 3;
            }
            if (nowHirou < 10 && this.Hirou >= 10)
            {
                return 3;
            }
            if (nowHirou < 15 && this.Hirou >= 15)
            {
                return 5;
            }
            return 0;
        }
        private Item m_equipItem;
        public Item EquipItem { get { return m_equipItem; } }
        /// <summary>
        /// Uses the display string, so with nothing equipped it asks GetTaneName about the
        /// placeholder text.
        /// </summary>
        public bool IsTaneKindEquipItem()
        { 
            return !String.IsNullOrEmpty(ItemManager.GetTaneName(this.EquipItemString));
        }
        /// <summary>
        /// Reads EquipItem directly, so an item must be equipped before this is called.
        /// </summary>
        public bool CanTanetsukeEquipItem()
        {
            return this.EquipItem.CanTanetsuke();
        }
        public string GetTaneName()
        {
            return ItemManager.GetTaneName(this.EquipItemString);
        }
        /// <summary>
        /// Returns a fixed placeholder when nothing is equipped, so callers always get a non-null
        /// string.
        /// </summary>
        public string EquipItemString { get {
            if (m_equipItem != null)
            {
                return m_equipItem.DispName;
            }
            else
            {
                return "NO ITEM";
            }
        } }
        /// <summary>
        /// SetNextItem and SetBeforeItem replace the equipped item with the neighbouring owned item
        /// of the given kinds, wrapping at both ends.
        /// </summary>
        public void SetNextItem(List<string> vsKinds)
        {
            m_equipItem = GetNextItem(this.m_equipItem, vsKinds);
        }
        public void SetBeforeItem(List<string> vsKinds)
        {
            this.m_equipItem = GetBeforeItem(this.m_equipItem, vsKinds);
        }
        public void SetEquip(Item item)
        {
            this.m_equipItem = item;
        }
        public Item GetItem(string s)
        {
            return GetFirstItem(s);
        }
        /// <summary>
        /// Expression suffix used in the portrait path. It defaults to the normal expression.
        /// </summary>
        [NonSerialized]
        private string m_sSabun = "通常";

        /// <summary>
        /// Draws at a fixed spot: x is half the screen width minus 100, y is 400 plus dwYSabun,
        /// width 600, layer -3. The widget key is "shop" plus KeyName.
        /// </summary>
        public void DrawTatieCenterImage(string sKey, float dwYSabun=0)
        {
            DrawTatieImage("shop"+this.KeyName, new Rect(Screen.width / 2 - 100, 400 +dwYSabun,600, 0), -3, false, false, 1, 0, true);
        }
        /// <summary>
        /// The widget name is KeyName plus sKey and the texture name is KeyName, so each person and
        /// key pair gets its own widget.
        /// </summary>
        public void DrawTatieImage(string sKey, UnityEngine.Rect rect, int layer, bool isReverse, bool isMakepixelPerfect, float dwSizeRate, int dwPanelNum, bool isTmp)
        {
            string s = this.KeyName;
            NGUI2D.DrawTatieTexture(s + sKey, rect, s, isTmp, isMakepixelPerfect, 1, layer, isReverse, dwPanelNum);
        }

        public void DrawTatieCenterImage(string sKey, List<string> sSabun, float dwYSabun = 0)
        {
            DrawTatieImage("shop" + this.KeyName, new Rect(Screen.width / 2 - 100, 400 + dwYSabun, 600, 0), -3, false, false, 1, 0, true, sSabun);
        }
        /// <summary>
        /// Draws a base texture, then each expression texture from sSabun one layer above it. Each
        /// layer's widget name includes the expression, so layers do not replace each other. An
        /// empty sSabun gets the default expression added, which changes the caller's list.
        /// </summary>
        public void DrawTatieImage(string sKey, UnityEngine.Rect rect, int layer, bool isReverse,  bool isMakepixelPerfect, 
            float dwSizeRate, int dwPanelNum, bool isTmp, List<string> sSabun)
        {
            string s = this.KeyName+"基本";
            NGUI2D.DrawTatieTexture(s + sKey, rect, s, isTmp, isMakepixelPerfect, 1, layer, isReverse, dwPanelNum);
            if (sSabun.Count == 0)
                sSabun.Add("通常");
            foreach (var sbn in sSabun)
            {
                NGUI2D.DrawTatieTexture(s + sKey + sbn, rect, this.KeyName + "_" + sbn, isTmp, isMakepixelPerfect, 1, layer + 1, isReverse, dwPanelNum);
            }
        }
        /// <summary>
        /// Draws a panel, then rows of labels. rect2.y moves down 25 or 30 per row. The date and
        /// the money share one row, using left and right pivots. Each label name ends in KeyName so
        /// the widgets of different people have different names.
        /// </summary>
        public void DrawStateus(UnityEngine.Rect rect)
        {
            NGUI2D.DrawUITexture("status" , rect, "panel2", true, 0.8f, 0);
            UnityEngine.Rect rect2 = new UnityEngine.Rect(rect.x + 20, rect.y + 5, 380, 25);
            NGUI2D.DrawUILabel("name" + this.KeyName, rect2, this.m_sFullName, 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            rect2.y += 25;
            string sdate = CommonFunctions.ReplaceZenkakuNum2((Global.GetInstance().m_Savedata.PassedYear) .ToString()) + "年目 " 
                + Global.GetInstance().Season+"の月";
            NGUI2D.DrawUILabel("sagyou" + this.KeyName, rect2, sdate, 24, UnityEngine.Color.white, UIWidget.Pivot.Left, 1, true, 0, 2);

            NGUI2D.DrawUILabel("money" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.Money.ToString()) + "円", 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);

            rect2.y += 30;
            rect2.width = 250;
            NGUI2D.DrawUILabel("体調" + this.KeyName, rect2, "体調", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("体調2" + this.KeyName, rect2, GetTaichouStr(), 24, GetTaichouColor(), UIWidget.Pivot.Right, 1, true, 0, 2);
            rect2.width = 300;
            rect2.y += 25;
            NGUI2D.DrawUILabel("じょうろの水" + this.KeyName, rect2, "じょうろの水", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("じょうろの水2" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.WaterCnt().ToString()) + "マス分", 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);

            rect2.y += 30;
            rect2.width = 300;
            NGUI2D.DrawUILabel("money1" + this.KeyName, rect2, "今月の収入", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("money2" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.ThisMonthShuunyuu.ToString()) + "円", 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
            rect2.y += 25;
            NGUI2D.DrawUILabel("money3" + this.KeyName, rect2, "今月の支出", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("money4" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.ThisMonthSishutsu.ToString()) + "円", 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
        }
        /// <summary>
        /// Same layout as DrawStateus, showing lifetime and this-month harvest and tilling counts
        /// from this person's counters.
        /// </summary>
        public void DrawHistoryStateus(UnityEngine.Rect rect)
        {
            NGUI2D.DrawUITexture("status2", rect, "panel2", true, 0.8f, 0);
            UnityEngine.Rect rect2 = new UnityEngine.Rect(rect.x + 20, rect.y + 10, 350, 25);
            NGUI2D.DrawUILabel("sagyou3" + this.KeyName, rect2, "今までの収穫量", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("sagyou4" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(this.ShuukakuNum.ToString()), 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
            rect2.y += 30;
            NGUI2D.DrawUILabel("sagyou5" + this.KeyName, rect2, "今までの耕作量", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("sagyou6" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(this.TagayasuNum.ToString()), 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
            rect2.y += 30;
            NGUI2D.DrawUILabel("sagyou7" + this.KeyName, rect2, "今月の収穫量", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("sagyou8" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(this.ThisMonthShuukakuNum.ToString()), 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
            rect2.y += 30;
            NGUI2D.DrawUILabel("sagyou9" + this.KeyName, rect2, "今月の耕作量", 24, UnityEngine.Color.black, UIWidget.Pivot.Left, 1, true, 0, 2);
            NGUI2D.DrawUILabel("sagyou10" + this.KeyName, rect2, CommonFunctions.ReplaceZenkakuNum2(this.ThisMonthTagayasuNum.ToString()), 24, UnityEngine.Color.white, UIWidget.Pivot.Right, 1, true, 0, 2);
        }

        /// <summary>
        /// Converts the label from GetTaichouStr into a colour. Any string not listed falls back to
        /// white.
        /// </summary>
        public UnityEngine.Color GetTaichouColor()
        {
            switch (GetTaichouStr())
            {
                case "良好":
                    return UnityEngine.Color.cyan;
                case "普通":
                    return UnityEngine.Color.white;
                case "疲れている":
                    return UnityEngine.Color.yellow;
                case "倒れそう":
                    return UnityEngine.Color.red;

            }
            return UnityEngine.Color.white;
        }
        /// <summary>
        /// t is 20 times the missing fraction of HP, plus Hirou times 5. With MaxHp 30, HP 15 and
        /// Hirou 2, t is 10 + 10 = 20, which falls in the second band. The bands are below 10,
        /// below 30, below 50, and everything else.
        /// </summary>
        public string GetTaichouStr()
        {
            var t = (20f * ((float)(this.MaxHp - this.HP) / this.MaxHp)) +( this.Hirou * 5);
            if (t < 10)
            {
                return "良好";
            }
            if (t < 30)
            {
                return "普通";
            }
            if (t < 50)
            {
                return "疲れている";
            }
            return "倒れそう";
        }

        #endregion
        /// <summary>
        /// A month with no talk costs 10 Koukando. The talk flag is cleared only after that check,
        /// so the penalty is based on the month that just ended.
        /// </summary>
        public void GoNextSeason()
        {
            this.m_isThisMonthPresent = false;
            if (!this.m_isThisMonthTalk)
            {
                Global.GetInstance().m_Savedata.AddKoukando(this.DispName, -10);
            }
            this.m_isThisMonthTalk = false;
        }
        /// <summary>
        /// Allows one talk and one Nakama attempt again on the new day.
        /// </summary>
        public void GoNextDay()
        {
            this.m_isTodayTalk     = false;
            this.m_isNakamaTry = false;
        }
    }
    /// <summary>
    /// All members are static. The save data owns the saved people and TmpMobPeople holds the
    /// temporary mobs.
    /// </summary>
    public class PersonManager
    {
        /// <summary>
        /// Stays null until the setter is called. AllPeopleData passes it to AddRange, which throws
        /// on null, so it must be set before any people lookup.
        /// </summary>
        private static List<PersonData> m_tTmpMobPeople;

        public PersonManager()
        {
        }
        /// <summary>
        /// Builds a new list on each read, saved people first and then mobs. Adding to or removing
        /// from the returned list does not change either source.
        /// </summary>
        public static List<PersonData> AllPeopleData
        {
            get
            {
                List<PersonData> list = new List<PersonData>();
                list.AddRange(SavedPeople);
                list.AddRange(TmpMobPeople);
                return list;
            }
        }
        public static List<PersonData> TmpMobPeople
        {
            get
            {
                return m_tTmpMobPeople;
            }
            set
            {
                m_tTmpMobPeople = value;
            }
        }
        /// <summary>
        /// Copies the dictionary's values into a new list, in the order the dictionary enumerates
        /// them.
        /// </summary>
        public static List<PersonData> SavedPeople
        {
            get
            {
                List<PersonData> list = new List<PersonData>();
                foreach (var s in Global.GetInstance().m_Savedata.m_charadata.Keys)
                {
                    list.Add(Global.GetInstance().m_Savedata.m_charadata[s]);
                }
                return list;
            }
        }
        /// <summary>
        /// Saved entries take priority. If the key is missing and isSaved is true, a new default
        /// character is created and registered, so later calls return the same instance. If isSaved
        /// is false, the merged list is searched and First throws when no person has that key.
        /// </summary>
        public static PersonData GetPersonData(string sPath, bool isSaved=true)
        {
            if (Global.GetInstance().m_Savedata.m_charadata.ContainsKey(sPath))
            {
                return Global.GetInstance().m_Savedata.m_charadata[sPath];
            }
            if (isSaved)
            {
                PersonData personData = new PersonData(sPath);
                if(personData!=null)
                    Global.GetInstance().m_Savedata.m_charadata.Add(sPath, personData);
                return personData;
            }
            return AllPeopleData.First(p => p.KeyName == sPath);
        }
        /// <summary>
        /// Returns the first person, saved people before mobs, whose scene object stands on or is
        /// heading to mas, skipping exclude_person. Returns null if nobody matches.
        /// </summary>
        public static PersonData GetPersonData(Mas mas, PersonData exclude_person=null, bool isIncludeTargetMas = true)
        {
            foreach (var p in AllPeopleData)
            {
                if (p.PScript != null)
                {
                    if (p.PScript.MasData == mas || p.PScript.TargetMas == mas)
                    {
                        if (exclude_person == null || exclude_person != p)
                        {
                            return p;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Unlike the single lookup, this returns every person whose scene object stands on mas and
        /// ignores target squares.
        /// </summary>
        public static List<PersonData> GetPeopleData(Mas mas)
        {
            var list = new List<PersonData>();
            foreach (var p in AllPeopleData)
            {
                if (p.PScript != null)
                {
                    if (p.PScript.MasData == mas)
                    {
                        list.Add(p);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Goes through GetPersonData with isSaved true, so the main character is created and saved
        /// on first access.
        /// </summary>
        public static PersonData MainPerson
        {
            get
            {
                return GetPersonData("幽香");
            }
        }
    }
}
