/*
 * Item wraps a master-data key and reads nearly all of its values on each access, either from
 * ItemManager lookups by that key or from the ItemValue held in the global save data, and it draws
 * item and kizai cards through NGUI2D. CommandItem and CommandItemItem are list entries holding a
 * command string and, for the latter, a count. ItemKindCommandBox is an item menu with one tab per
 * item kind. Each tab owns an ItemScrollCommandBox built from save data. Move is called each frame
 * and dispatches on m_eItemBoxStatus through normal browsing, a choice box, a use confirmation and
 * crafting through Chougou, while Draw renders only the browsing states. UpdateItemPage must fill
 * m_itemboxes before anything indexes it with GetSelectedCnt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets._PlayerScript;

namespace Assets._PlayerScript
{
	[System.Serializable()]
	public class Item : ItemBase {

        /// <summary>
        /// Set to 0 by the data-row constructor and to the given value by the string constructor.
        /// </summary>
        private int m_dwKaisuu;

        /// <summary>
        /// Key and display name are both read from the same column of row rowcnt, so they start out
        /// equal; Kind is read from the "種類" column.
        /// </summary>
        public Item(DataContent data, int rowcnt)
        {
            m_sKeyName = data.GetData(rowcnt, "アイテム名");
            m_sDispName = data.GetData(rowcnt, "アイテム名");
            m_sKind = data.GetData(rowcnt, "種類");
            m_dwKaisuu = 0;
        }
        /// <summary>
        /// Builds an item from its key alone; Kind is not set here, so code that needs the kind
        /// looks it up through ItemManager by key.
        /// </summary>
        public Item(string s, int Kaisuu)
        {
            m_sKeyName = s;
            m_sDispName = s;
            m_dwKaisuu = Kaisuu;
        }

        //合成成功回数
        public int m_chougou_success_num
        {
            get
            {
                // Read from the save data on every access, with no caching, so it always reflects
                // the current save state.
                return this.GetItemValue().m_chougou_success_num;
            }
        }

        //合成回数
        public int m_chougou_try_num
        {
            get
            {
                return this.GetItemValue().m_chougou_try_num;
            }
        }

        public bool CanHaving
        {
            get
            {
                // True only for these seven kinds, so "家道具" and unknown kinds give false; every
                // comparison looks the item up again by key rather than using this instance's own
                // fields.
                return ItemManager.GetItem(m_sKeyName).Kind == "消耗品" || ItemManager.GetItem(m_sKeyName).Kind == "種" || ItemManager.GetItem(m_sKeyName).Kind == "作物" || ItemManager.GetItem(m_sKeyName).Kind == "その他" || ItemManager.GetItem(m_sKeyName).Kind == "魚" || ItemManager.GetItem(m_sKeyName).Kind == "鉱石"
                    || ItemManager.GetItem(m_sKeyName).Kind == "牧場道具";
            }
        }

        //アイテム表示
        public override void DrawItemCard(string sKey, Rect rect, int cnt, bool isImageDisp)
        {
            // Widget ids are sKey + DispName + a suffix, so two cards with the same sKey and
            // display name would share widgets.
            NGUI2D.DrawUITexture(sKey + this.DispName + "item", rect, "panel", true, 0.8f, 0);
            NGUI2D.DrawUILabel(sKey + this.DispName + "item2",
                new Rect(rect.xMin + 10, rect.yMin + 10,
                    rect.width - 20, rect.height - 20),
                this.DispName, 24,
                Color.black, UIWidget.Pivot.Top, 1f, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);

            if (isImageDisp)
            {
                NGUI2D.DrawItemIcon(sKey + DispName + "itemicon", KeyName,
                    new Rect(rect.xMin + 10,
                        rect.yMin + 10,
                        rect.width - 20, 
                        rect.height - 20), true, 1);
                // The count label is drawn only when more than one is held, so a single item shows
                // no "×1"; the number passes through ReplaceZenkakuNum2 before display.
                if (cnt > 1)
                {
                    NGUI2D.DrawUILabel(sKey + this.DispName + "itemicon2",
                        new Rect(rect.xMin + 10, rect.yMin + 10,
                            rect.width - 20, rect.height - 20),
                        "×" + CommonFunctions.ReplaceZenkakuNum2(cnt.ToString()), 22,
                        Color.white, UIWidget.Pivot.BottomRight, 1f, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
                }
            }
        }

        //回復量文字列表示
        public string HpUpString
        {
            get
            {
                string s = string.Empty;

                // Thresholds are 10 or more, 5 or more, and above 0; zero or negative adds
                // nothing. Example: HpUp 7 and HirouKaihuku 0 give "体力が回復した".
                if(HpUp >= 10)
                {
                    s += "体力が大きく";
                }
                else if (HpUp >= 5)
                {
                    s += "体力が";
                }
                else if(HpUp>0)
                {
                    s += "体力が少し";
                }

                if (HirouKaihuku >= 10)
                {
                    s += "疲労が大きく";
                }
                else if (HirouKaihuku >= 5)
                {
                    s += "疲労が";
                }
                else if (HirouKaihuku > 0)
                {
                    s += "疲労が少し";
                }

                // The recovery suffix is added only when some HP or fatigue phrase was written.
                if(string.IsNullOrEmpty(s) == false)
                {
                    s += "回復した";
                }

                // These two key-specific messages are appended after any recovery text, and they
                // still appear when that text is empty.
                if(this.KeyName == "力の木の実")
                {
                    s += "体力の上限が上がった";
                }

                if (this.KeyName == "元気の木の実")
                {
                    s += "疲れてももっと頑張れるようになった";
                }

                return s;
            }
        }

        //回復量文字列表示
        public string HpUpInfo
        {
            get
            {
                string s = string.Empty;

                // Uses the same thresholds as HpUpString. Example: HpUp 12 and HirouKaihuku 3 give
                // "体力回復:大\n疲労回復:小".
                if (HpUp >= 10)
                {
                    s += "体力回復:大";
                }
                else if (HpUp >= 5)
                {
                    s += "体力回復:中";
                }
                else if (HpUp > 0)
                {
                    s += "体力回復:小";
                }

                // The newline is added only after an HP line, so an item with only fatigue
                // recovery starts directly with its fatigue line.
                if(string.IsNullOrEmpty(s) == false)
                {
                    s += "\n";
                }

                if (HirouKaihuku >= 10)
                {
                    s += "疲労回復:大";
                }
                else if (HirouKaihuku >= 5)
                {
                    s += "疲労回復:中";
                }
                else if (HirouKaihuku > 0)
                {
                    s += "疲労回復:小";
                }

                return s;
            }
        }

        /// <summary>
        /// Same layout and widget ids as the counted overload, but it never draws a count label.
        /// </summary>
        public override void DrawItemCard(string sKey, Rect rect ,bool isImageDisp = true)
        {
            NGUI2D.DrawUITexture(sKey + this.DispName+ "item", rect, "panel", true, 0.8f, 0);
            NGUI2D.DrawUILabel(sKey + this.DispName + "item2",
                new Rect(rect.xMin + 10, rect.yMin + 10,
                    rect.width - 20, rect.height - 20),
                this.DispName, 24,
                Color.black, UIWidget.Pivot.Top, 1f, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);

            if (isImageDisp)
            {
                NGUI2D.DrawItemIcon(sKey + DispName + "itemicon", KeyName,
                    new Rect(rect.xMin + 10,
                        rect.yMin + 10,
                        rect.width - 20, rect.height - 20), true, 1);
            }
        }

        //種植えられるかどうか
        public bool CanTanetsuke()
        {
            // Both the planting check and the season check must pass.
            return ItemManager.CanTanetsuke(this.m_sKeyName) && ItemManager.IsSeasonOK(this.m_sKeyName);
        }

        //必要なアイテムリスト
        public List<Item> NeededItemList
        {
            get
            {
                return ItemManager.GetNeededItemListForCook(this.m_sKeyName);
            }
        }

        public List<Item> m_needed_kizai
        {
            get
            {
                return ItemManager.GetNeededKizaiListForCook(this.m_sKeyName);
            }
        }

        public int BasicSuccessRate
        {
            get
            {
                // Integer division applies. Example: 20 tries and 15 successes give 10 + 1 = 11,
                // which is passed through NumUp with bounds 0 and 30 before the master base rate
                // is added.
                int success_rate = (this.m_chougou_try_num / 2) + this.m_chougou_success_num /10;

                CommonFunctions.NumUp(ref success_rate, 0, 0, 30);

                return ItemManager.GetBasicSuccesRate(m_sKeyName) + success_rate;
            }
        }

        //合成アイテムかどうか
        public bool IsChougouItem
        {
            get
            {
                return ItemManager.IsChougouItem(m_sKeyName);
            }
        }

        //マップ上で使用可能かどうか
        public bool CanUsableOnMap
        {
            get
            {
                return ItemManager.CanUsableOnMap(m_sKeyName);
            }
        }

        public int HpUp
        {
            get
            {
                return ItemManager.GetItemHpUp(m_sKeyName);
            }
        }

        public int HirouKaihuku
        {
            get
            {
                return ItemManager.GetItemHiroukaihuku(m_sKeyName);
            }
        }

        public int ItemLV
        {
            get
            {
                return ItemManager.GetItemLV(m_sKeyName);
            }
        }

        //所持数以外の情報を扱っているのでItemValueを取る
        public ItemValue GetItemValue()
        {
            // A fresh lookup in the global save data on every call; the ItemValue is keyed by this
            // item's key.
            return Global.GetInstance().m_Savedata.GetItemValue(m_sKeyName);
        }

        public int m_having_cnt
        {
            get
            {
                return Global.GetInstance().m_Savedata.GetItemValue(m_sKeyName).m_having_cnt;
            }
        }

        public int GetShortageKizaiNum()
        {
            // Every access to m_needed_kizai asks ItemManager again; only kizai not held according
            // to the save data are counted.
            return
                (from s in this.m_needed_kizai
                where Global.GetInstance().m_Savedata.IsHavingKizai(s.KeyName) == false
                select s).Count();
        }

        public List<string> GetShortageKizaiList()
        {
            // Uses the same filter as GetShortageKizaiNum but returns the keys, so its Count
            // equals that method's result.
            return (from s in this.m_needed_kizai
                   where Global.GetInstance().m_Savedata.IsHavingKizai(s.KeyName) == false
                   select s.KeyName).ToList();
        }


        public bool DrawChougouCards(float dwX, float dwY,int chougoucnt, bool isDraw = true)
        {
            // Passes isDraw through and returns whatever CommonFunctions.DrawChougouCards returns.
            return CommonFunctions.DrawChougouCards(NeededItemList, dwX, dwY, chougoucnt ,isDraw);
        }

        public void DrawKizaiCards(float dwX, float dwY)
        {
            //カード表示
            for (int i = 0; i < this.m_needed_kizai.Count; i++)
            {
                // Example with 3 kizai: x is dwX-180, dwX-60 and dwX+60, so the 80-wide cards sit
                // 120 apart around dwX.
                Rect rec = new Rect(dwX - ((m_needed_kizai.Count - (i * 2)) * 60), dwY, 80f, 80f);
                CommonFunctions.DrawKizaiItemCard(m_needed_kizai[i].KeyName, rec);
            }
        }
    }

	//アイテムリスト内のコマンドアイテム
	[System.Serializable()]
	public class CommandItem
	{
		//コマンド文字列
		private string m_sCommand;
		/// <summary>
		/// Holds only the text shown in the list; DrawConfirm does nothing unless overridden.
		/// </summary>
		public CommandItem(string sCommand){m_sCommand = sCommand;}

		//コマンド文字列ゲッター
		public string CommandStr{get{return m_sCommand;}}

		//ダイアログ確認選択画面で選択されたときを描画
		public virtual void DrawConfirm()
		{
		}
	}

	//アイテムリスト内のコマンドアイテムクラスアイテム
	public class CommandItemItem : CommandItem
	{
		/// <summary>
		/// SetItemListInBoxes fills this with the held count at the time the page is built.
		/// </summary>
		private int m_dwNum;
		public CommandItemItem(string sCommand , int num):base(sCommand){
            m_dwNum = num;
		}

		//数ゲッター
		public int DwNum{get{return m_dwNum;}}
	}

	//アイテムリスト内
	public class ItemKindCommandBox : CommandBox{

        //アイテムBOXのステータス
        protected enum E_ItemBoxStatus
        {
            /// <summary>
            /// Normal is tab and item browsing, Choice is the action box, UseConfirm is the use
            /// dialog, Make runs crafting; Equip has no behaviour in Move.
            /// </summary>
            E_ItemBox_Normal,
            E_ItemBox_Choice,
            E_ItemBox_Make,
            E_ItemBox_Equip,
            E_ItemBox_UseConfirm,
        }

        //アイテムボックスステータス
        protected E_ItemBoxStatus m_eItemBoxStatus;

        /// <summary>
        /// Set by Cancel, by a confirmed use and by crafting that ends without cancel; it is read
        /// through IsEnd.
        /// </summary>
        protected bool m_isEnd;

        //使用アイテムリストボックスのリスト
        protected List<ItemScrollCommandBox> m_itemboxes = new List<ItemScrollCommandBox>();

        //アイテム選択肢のボックス
        protected CommandBox m_tChoiceBox;
        /// <summary>
        /// The base MakeItemChoiceBox is empty, so m_tChoiceBox must be assigned by an override
        /// before the Choice state is entered.
        /// </summary>
        protected CommandBox m_tPPLChoiceBox;
        /// <summary>
        /// Created lazily in the UseConfirm state and cleared once that dialog ends.
        /// </summary>
        protected Confirm m_tUseConfirm;

        /// <summary>
        /// Created lazily in UpdateMakeItem and cleared when crafting is cancelled.
        /// </summary>
        protected Chougou m_chougou;

        //アイテムボックス
        public ItemKindCommandBox(List<CommandItem> vtList):base(vtList, 8)
        {
            //初期化
            m_rect = new Rect(100f, 80f, 600f, 50f);
            yHeight = 30f;
            xWidth = 80f;
            // UpdateItemPage below is virtual, so an override runs here before a subclass
            // constructor body has run.
            m_sKey = "アイテム種類";
            //アイテムリストをセット
            UpdateItemPage();
            //中央に描画
            PivotAlign = UIWidget.Pivot.Center;
            xPadding = 15;
            // Reduces the padding that the base constructor set.
            yPadding -= 5;
        }

        protected override void DrawStringLabel(Rect rect , string  str, Color color1, Color color2 ,int cnt)
        {
            //選択色
            Color y = color2;

            //非選択色
            Color z = color1;

            //カウントと選択が一致するものを選択中であるとしてタイトル文字を強調
            if(cnt == ItemCnt)
            {
                // A tab is highlighted only when it is the selected one and the box is active;
                // color1 becomes color2 for the text, and DrawArrow draws nothing in this class.
                if((IsActive == E_CommandActive.E_CommandActive_Active)||
                    (IsActive == E_CommandActive.E_CommandActive_ActiveButNotNormal))
                {
					z = color2;
                    DrawArrow(rect, ref y);
                }
            }
                        
			// Texture and label ids include the command string, so each tab gets its own widgets.
			NGUI2D.DrawUITexture(m_sKey+ m_tCommandList[cnt].CommandStr + "_tex" ,
				rect, "panel", true, false, 0.5f, m_layer ,0);

            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr, rect, " " + m_tCommandList[cnt].CommandStr + " "
                            , m_dwFontSize,
                            z, PivotAlign, 1.0f, true , 0 , 2 , UILabel.Overflow.ResizeFreely , m_layer + 2);
        }

        //アイテムリスト終了したかどうかゲッター
        public bool IsEnd()
        {
            //終了していたらtrue
            return m_isEnd;
        }

        //選択された文字列ゲッター
		public string GetSelectedStr()
		{
			// The selected tab index picks the scroll box, and that box's selected entry gives the
			// string.
			return m_itemboxes[GetSelectedCnt()].GetSelectedItem().CommandStr;	//現在の選択カウントのアイテムのリストの現在の選択数にあるアイテム
		}

        protected virtual bool IsItemJoukenOK(string sName)
        {
            // By default only items held at least once are listed; subclasses can override this to
            // change which items appear.
            return Global.GetInstance().m_Savedata.GetItemValue(sName).m_having_cnt > 0;
        }

        //種類別アイテムリストセット
        protected virtual void SetItemListInBoxes()
        {
            //アイテムリストを分類して作る
            List<List<CommandItem>> vtitem = new List<List<CommandItem>>();

            //分類の数だけ行リストを作る
            for (int i = 0; i < 7; i++)
            {
                // One list per category, by index: 0 "消耗品", 1 "作物", 2 "種", 3 "牧場道具", 4 "家道具", 5
                // "鉱石", 6 everything else.
                vtitem.Add(new List<CommandItem>());
            }

            //アイテムリストを読み込んで分類して行リストに挿入
            Global.GetInstance().m_Savedata.m_ItemsDataList.Keys.ToList().ForEach(key =>
            {
                if (IsItemJoukenOK(key))
                {
                    // The kind comes from the master table, and any kind not listed here falls
                    // into the last list together with "魚" and "その他".
                    switch (ItemManager.m_vtItemMaster[key].Kind)
                    {
                        case "消耗品":
                            vtitem[0].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "作物":
                            vtitem[1].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "種":
                            vtitem[2].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "牧場道具":
                            vtitem[3].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "家道具":
                            vtitem[4].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "鉱石":
                            vtitem[5].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                        case "その他":
                        case "魚":
                        default:
                            vtitem[6].Add(new CommandItemItem(key,
                                Global.GetInstance().m_Savedata.m_ItemsDataList[key].m_having_cnt));
                            break;
                    }
                }
            });

            //分類した行リストを使ってCommandBoxを作って挿入
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[0] , 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[1], 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[2], 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[3], 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[4], 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[5], 1));
            m_itemboxes.Add(new ItemScrollCommandBox(vtitem[6], 1));
        }

        //ページ更新
        public virtual void UpdateItemPage()
        {
            //前回のものをクリア
			m_itemboxes.Clear();

            //種類別アイテムリストセット
            SetItemListInBoxes();

            //スクロールボックスのページ別設定
            SetScrollCommandBox();
        }

        protected virtual void SetScrollCommandBox()
        {
            int cnt = 0;
            foreach(CommandBox box in m_itemboxes)
            {
                // The keys "scroll0" to "scroll6" keep the widget ids apart, and all boxes share
                // one rect because only the selected one is drawn.
                box.SetKey("scroll" + (cnt++).ToString());
				box.DispRect = new Rect(100f, 130f, 300f, 390f);
            }
        }

        /// <summary>
        /// Empty here, so in the base class confirming in the Normal state only plays a sound.
        /// </summary>
        protected virtual void MakeItemChoiceBox()
        {
        }

        /// <summary>
        /// Left or right goes to base.Move to switch tabs and returns at once, so the item list
        /// does not get that frame's input.
        /// </summary>
        public virtual string MoveItemNormal()
        {
            //選択肢と文字列初期化
            string sRetStr = string.Empty;
            //左右で種類を変更
            if (InputKey.IsLeftDown ||
                InputKey.IsRightDown)
            {
                //動かして終了
                return base.Move();
            }

            //アイテムボックスを移動
            sRetStr = m_itemboxes[GetSelectedCnt()].Move();
            // Buttons are checked after the scroll box has already moved this frame.
            if((InputKey.IsButton0Down))
            {
                Global.GetInstance().AudioSound.PlayAsSE("決定", true);
				MakeItemChoiceBox();
            }
            else if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Cancel();
            }
            
            return sRetStr;
        }

        protected virtual void Cancel()
        {
            // Ends the whole box; subclasses may override this to return elsewhere instead.
            m_isEnd = true;
        }
        

        public virtual string MoveItemChoice()
        {
            // The choice box is moved and drawn every frame while in the Choice state, so it must
            // not be null then.
            string str = m_tChoiceBox.Move();

            m_tChoiceBox.Draw();

            if(InputKey.IsButton0Down)
            {
                //決定音を鳴らして選択をして戻る
                Global.GetInstance().AudioSound.PlayAsSE("決定", true);

                // Only "使用する" changes state; other choices just return their string to the caller.
                switch (str)
                {
                    //使用するアイテムであれば
                    case "使用する":
                        m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_UseConfirm;
                        break;

                    default:
                        break;
                }
            }
            else if (InputKey.IsButton1Down)
            {
                //キャンセル音を鳴らして選択をして戻る
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                // The box is dropped, so entering Choice again needs a new one from
                // MakeItemChoiceBox.
                m_tChoiceBox = null;
                m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
            }
            return str;
        }

        public override string Move()
        {
            string str = string.Empty;

            switch(m_eItemBoxStatus)
            {
                case E_ItemBoxStatus.E_ItemBox_Normal:
                    // Normal and Choice return their own result; every other state returns an
                    // empty string.
                    return MoveItemNormal();
                case E_ItemBoxStatus.E_ItemBox_Choice:
                    return MoveItemChoice();
                case E_ItemBoxStatus.E_ItemBox_UseConfirm:
            
                    // Built on the first UseConfirm frame using the name of the item selected at
                    // that moment.
                    if(m_tUseConfirm == null)
                    {
                        m_tUseConfirm = new Confirm(CurrentItem.DispName + "を使っていいかしら" ,
                            "使う", "やっぱやめる", string.Empty);
                    }
                    m_tUseConfirm.Move();

                    if (m_tUseConfirm.IsEnd)
                    {
                        // IsNo of 1 goes back to Choice, keeping the existing choice box; any
                        // other answer uses the item on the main person's data and ends the box.
                        if (m_tUseConfirm.IsNo == 1)
                        {
                            m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Choice;
                        }
                        else
                        {
                            //使うと決定されたらアイテムを使用する
                            CommonFunctions.UseItem(CurrentItem, MainPersonScript.Instance.GetPersonData() , true);

                            //決定音
                            Global.GetInstance().AudioSound.PlayAsSE("決定", true);

                            m_isEnd = true;
                        }

                        // Cleared so the next confirmation is built fresh with the current item's
                        // name.
                        m_tUseConfirm = null;
                    }
                    else
                    {
                        // Drawn only while the dialog is still open.
                        m_tUseConfirm.Draw();
                    }
                    break;

                case E_ItemBoxStatus.E_ItemBox_Make:
                    UpdateMakeItem();
                    break;

                case E_ItemBoxStatus.E_ItemBox_Equip:
                    // The Equip state does nothing in this class.
                    break;
            }
            return str;
        }

        protected virtual void UpdateMakeItem()
        {
            if(m_chougou == null)
            {
                // Crafting is started for the item selected when this state is first updated.
                m_chougou = new Chougou(CurrentItem);
            }

            m_chougou.Update();
            
            if (m_chougou.IsEnd())
            {
				// Finishing without cancel ends the whole box; a cancel rebuilds the lists from
				// save data, returns to Normal and drops the Chougou so the next crafting starts
				// fresh.
				if(m_chougou.IsCancel() == false)
				{
                    m_isEnd = true;
                }
                else
                {
					UpdateItemPage();
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
                    m_chougou = null;
                }
            }
        }

        protected Item CurrentItem
        {
            get
            {
                //スクロール上の現在の選択アイテム
                if(m_itemboxes[GetSelectedCnt()].GetSelectedItem() != null)
                {
                    //スクロール上の現在の選択アイテムの説明
                    string sItemKey = m_itemboxes[GetSelectedCnt()].GetSelectedItem().CommandStr;
                    // Null when the scroll box has no selected entry; otherwise the Item comes
                    // from ItemManager by key. The UseConfirm and Make paths use it without a null
                    // check.
                    return ItemManager.GetItem(sItemKey);
                }
                return null;
                
            }
        }

        /// <summary>
        /// Virtual so subclasses can change the background; here it draws the tab row through
        /// base.Draw.
        /// </summary>
        public virtual void BaseDraw()
        {
            //背景描画
            base.Draw();
        }

        public override void Draw()
        {
            
            // Only the Normal and Choice states draw here; in UseConfirm the dialog is drawn from
            // Move.
            if(m_eItemBoxStatus == E_ItemBoxStatus.E_ItemBox_Normal ||
                m_eItemBoxStatus == E_ItemBoxStatus.E_ItemBox_Choice)
            {
                //背景描画
                BaseDraw();

                //アイテムボックス描画
                m_itemboxes[GetSelectedCnt()].Draw();

                //説明ボックスキー
                Rect expRect = new Rect(400.0f, 130f, 300.0f, 390f);
                
                NGUI2D.DrawUITexture("exp", expRect,
                    "panel2", true, false, m_dwWindowTrans , 0, 0);

                // Guards the detail panel for an empty category or a missing selection.
                if(CurrentItem != null)
                {
                    //説明文　アイテム名表示
                    NGUI2D.DrawUILabel("exp2", expRect,
                        this.CurrentItem.DispName, 22,
                        Color.yellow, UIWidget.Pivot.TopLeft, true, 0, UILabel.Overflow.ShrinkContent);

                    // The label position moves down 40 for each optional line, so the season line
                    // pushes the effect line below it.
                    Rect labelPos = new Rect(420.0f, 185f, 260.0f, 30f);

                    if (CurrentItem.Kind == "種")
                    {
                        //"季節:{0}" 説明文２
                        NGUI2D.DrawUILabel(labelPos, "作物季節:" + SakumotsuMaster.Instance.GetSeasonStr(ItemManager.GetTaneName(CurrentItem.KeyName)),
                            22, UnityEngine.Color.white, UIWidget.Pivot.TopLeft, true, UILabel.Overflow.ResizeFreely);
                        labelPos.y += 40f;
                    }

                    if ((CurrentItem.HpUp >0 ) || ( CurrentItem.HirouKaihuku > 0))
                    {
                        //"アイテム効果:{0}" 説明文２
                        NGUI2D.DrawUILabel(labelPos,
                            "アイテム効果\n" + CurrentItem.HpUpInfo,
                            22, UnityEngine.Color.white, UIWidget.Pivot.TopLeft, true, UILabel.Overflow.ResizeFreely);

                        labelPos.y += 40f;
                    }

                    else if ( CurrentItem.IsChougouItem && Global.GetInstance().m_Savedata.GetItemValue(CurrentItem.KeyName).m_chougou_success_num > 0 )
                    {
                        NGUI2D.DrawUILabel(labelPos, "料理レシピ", 22, UnityEngine.Color.white, UIWidget.Pivot.Left, true, UILabel.Overflow.ResizeFreely);
                        CurrentItem.DrawChougouCards(480, labelPos.yMin, 1);
                    }
                    
                    //説明文
                    NGUI2D.DrawUILabel("exp4", expRect,
                        this.CurrentItem.Explanation, 22,
                        Color.white, UIWidget.Pivot.BottomLeft, true, 0, UILabel.Overflow.ShrinkContent);
                }
            }
            
        }

        /// <summary>
        /// Left empty so a selected tab is shown only by its text colour; the colour passed in is
        /// not changed.
        /// </summary>
        protected override void DrawArrow(Rect rect ,ref Color color)
        {
        }
    }
}
