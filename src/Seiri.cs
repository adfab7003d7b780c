/*
 * Runs two item menus that are driven each frame through Update/Move and Draw. The first is a
 * sorting screen that moves item counts between the carried inventory and the house storage shelf.
 * The second is a per-item command box for using, shipping, equipping or discarding one carried
 * item. ItemSeiri sends input to whichever of its boxes has IsActive == 1, checking the command
 * box first, then the carried list, then the storage list, and it edits the m_having_cnt and
 * m_home_having_cnt entries of the shared save data in place. ItemUseCommandBox steps through
 * choosing a command, choosing a quantity and confirming, and callers poll IsEnd and IsCancel for
 * the outcome.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using System.Linq;



namespace Assets._PlayerScript
{
    // メニューの整理画面
    public class ItemSeiri
    {
        // アイテムのコマンドボックス
        private CommandBox m_tBox;

        private ItemValue m_selectedItem;

        // 固定のコマンドボックス
        private CommandBox m_tHeader1, m_tHeader2;

        // 自分・いえのアイテムのコマンドボックス
        private ItemScrollCommandBox m_HavingItems, m_HouseItems;

        // 選択状態
        private string m_sBox;

        // 捨てるアイテム
        private string m_sDisposeItem = string.Empty;

        // 終わりフラグ
        private bool m_isEnd;

        // 確認ウインドウ表示
        private Confirm m_tConfirm;

        // コンストラクタ
        public ItemSeiri()
        {
            // コマンドボックスを作っていく
            m_tBox = new CommandBox(
                new List<CommandItem>
                {
                    new CommandItem( "保管する" ) ,
                    new CommandItem( "取り出す" ),
                    new CommandItem( "捨てる" )
                });
            // The command box is built once here and not in Init, so Init's rebuilds leave it in
            // place while the header and list boxes are recreated.
            m_tBox.DispRect = new Rect(125, 30, 150, 110);
            m_tBox.SetKey("seiri_1");

            // Init also sets the command box active, so the screen opens with input on the three
            // commands and both lists inactive.
            Init();
            m_isEnd = false;
        }

        /// <summary>
        /// Rebuilds both headers and both item lists from ItemManager and puts input back on the
        /// command box. Every confirm in store or take-out mode and every confirmed discard calls
        /// it, which is what returns the user to the three commands afterwards. m_sBox is cleared,
        /// but the next Update refills it from m_tBox.Move() before any list can be entered again.
        /// </summary>
        protected void Init()
        {
            m_tBox.IsActive = 1;

            // 固定のコマンドボックスを作っていく
            m_tHeader1 = new CommandBox(
                new List<CommandItem>
                {
                    new CommandItem( "持ち物" ) ,
                });
            // Header boxes never take input; Draw reuses their DispRect to place the
            // count/capacity text at their right edge.
            m_tHeader1.DispRect = new Rect(100, 165, 250, 30);
            m_tHeader1.SetKey("seiri_4");
            m_tHeader1.IsActive = 0;
            m_tHeader1.YPadding = 3;

            // 持ち物
            m_HavingItems = new ItemScrollCommandBox(ItemManager.GetHavingItemCommandList(), 1);
            m_HavingItems.DispRect = new Rect(100, 200, 250, 380);
            m_HavingItems.SetKey("seiri_2");
            m_HavingItems.IsActive = 0;

            // 固定のコマンドボックスを作っていく
            m_tHeader2 = new CommandBox(
                new List<CommandItem>
                {
                    new CommandItem( "整理棚" ) ,
                });
            m_tHeader2.DispRect = new Rect(400, 165, 250, 30);
            m_tHeader2.SetKey("seiri_5");
            m_tHeader2.IsActive = 0;
            m_tHeader2.YPadding = 3;

            // 整理棚
            m_HouseItems = new ItemHomeScrollCommandBox(ItemManager.GetAzukeItemCommandList(), 1);
            // m_HouseItems is declared as ItemScrollCommandBox but holds an
            // ItemHomeScrollCommandBox built from the storage list.
            m_HouseItems.DispRect = new Rect(400, 200, 250, 380);
            m_HouseItems.SetKey("seiri_3");
            m_HouseItems.IsActive = 0;

            m_sBox = string.Empty;
        }

        /// <summary>
        /// Refreshes the contents of both lists from ItemManager without touching any IsActive
        /// flag, so the single-unit left/right moves keep the current list focused, unlike Init.
        /// </summary>
        protected void BoxUpdate()
        {
            m_HavingItems.UpdateCommandList(ItemManager.GetHavingItemCommandList());
            m_HouseItems.UpdateCommandList(ItemManager.GetAzukeItemCommandList());
        }

        // 更新
        public void Update()
        {
            // Only one branch runs per frame, in this priority; a box whose IsActive is 2 (see
            // UpdateBox) or 0 gets no input.
            if (m_tBox.IsActive == 1)
            {
                // The string returned by the command box is kept in m_sBox and later decides
                // whether a list works in store, take-out or discard mode.
                m_sBox = m_tBox.Move();

                // 選択
                UpdateBox();
            }
            else
                if (m_HavingItems.IsActive == 1)
                {
                    m_HavingItems.Move();
                    UpdateHavingItems();
                }
                else
                    if (m_HouseItems.IsActive == 1)
                    {
                        m_HouseItems.Move();
                        UpdateHouseItems();
                    }
        }

        // 廃棄の更新
        protected void UpdateDispose()
        {
            // Discard mode is reached from either list when m_sBox is not "保管する" in the carried
            // list or "取り出す" in the storage list. While a Confirm is open it takes all input.
            // Otherwise confirm opens a prompt, cancel returns to the commands, and left/right
            // swap focus between the lists.
            if (m_tConfirm != null)
            {
                m_tConfirm.Move();
                if (m_tConfirm.IsEnd)
                {
                    // Any answer other than IsNo == 1 counts as yes. The whole stack is removed by
                    // zeroing the count for m_sDisposeItem on whichever list is active, not a
                    // chosen quantity, and SetDefaultItem follows only on the carried side. Init
                    // then rebuilds the lists and returns to the command box.
                    if (m_tConfirm.IsNo != 1)
                    {
                        // itemの削除
                        if (m_HavingItems.IsActive == 1 && !string.IsNullOrEmpty(m_HavingItems.GetSelectedItem().CommandStr))
                        {
                            // アイテムの削除
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_sDisposeItem].m_having_cnt = 0;

                            // デフォルトアイテムをセットしておく
                            MainPersonScript.Instance.GetPersonData().SetDefaultItem();

                        }
                        else if (m_HouseItems.IsActive == 1 && !string.IsNullOrEmpty(m_HouseItems.GetSelectedItem().CommandStr))
                        {
                            // アイテムの削除
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_sDisposeItem].m_home_having_cnt = 0;
                        }

                        // 新たにリストを作る
                        Init();
                    }
                    // Cleared on both answers; after a no the active list stays focused so another
                    // item can be picked.
                    m_sDisposeItem = null;
                    m_tConfirm = null;
                }

            }
            else
                if (InputKey.IsButton0Down)
                {
                    // 捨てるアイテムをセットしておく
                    if (m_HouseItems.IsActive == 1)
                    {
                        // The name is captured when the prompt opens; UpdateDispose reads it after
                        // the Confirm ends to index m_ItemsDataList.
                        m_sDisposeItem = m_HouseItems.GetSelectedItem().CommandStr;
                    }
                    else
                    {
                        m_sDisposeItem = m_HavingItems.GetSelectedItem().CommandStr;
                    }

                    // 捨てられないものを表示
                    if (ItemManager.GetItem(m_sDisposeItem) != null && ItemManager.GetItem(m_sDisposeItem).Kind == "牧場道具")
                    {
                        // リストのアクティブをオフ
                        m_HouseItems.IsActive = 0;
                        m_HavingItems.IsActive = 0;
                        // コマンドボックスをアクティブに
                        m_tBox.IsActive = 1;

                        // Items of Kind "牧場道具" are never discarded here; the user is sent back to
                        // the command box with a hint instead of a prompt.
                        MainScript.Instance.SetHintMessage(m_sDisposeItem + "は捨てられません");
                        m_sDisposeItem = null;
                        m_tConfirm = null;
                    }
                    else
                    {
                        if (m_tConfirm == null)
                            // 捨てる時
                            m_tConfirm = new Confirm(m_sDisposeItem + "を捨てます", string.Empty);
                    }
                }
                else if (InputKey.IsButton1Down)  // キャンセル操作
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                    // リストのアクティブをオフ
                    m_HouseItems.IsActive = 0;
                    m_HavingItems.IsActive = 0;
                    // コマンドボックスをアクティブに
                    m_tBox.IsActive = 1;
                }
                else if (InputKey.IsLeftDown || InputKey.IsRightDown) // ←→キー
                {
                    Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);

                    // アクティブを切り替え
                    if (m_HouseItems.IsActive == 1 && m_HavingItems.GetMaxCnt() >= 0)
                    {
                        // Focus moves to the carried list only when the storage list is focused
                        // and the carried list's GetMaxCnt() is not negative. Otherwise focus goes
                        // to the storage list under the same test on it, so the key toggles
                        // between the two lists.
                        m_HouseItems.IsActive = 0;
                        m_HavingItems.IsActive = 1;
                    }
                    else
                        if (m_HouseItems.GetMaxCnt() >= 0)
                        {
                            m_HouseItems.IsActive = 1;
                            m_HavingItems.IsActive = 0;
                        }
                }
        }

        // コマンドボックスの選択
        protected void UpdateBox()
        {
            // Confirm picks a list by m_sBox. "取り出す" focuses the storage list, and "保管する" or any
            // other label focuses the carried list. IsActive 2 then takes the command box out of
            // Update's routing while a list works; Init or a cancel in a list set it back to 1.
            if (InputKey.IsButton0Down)
            {
                if (m_sBox == "保管する")
                {
                    m_HavingItems.IsActive = 1;
                }
                else
                    if (m_sBox == "取り出す")
                    {
                        m_HouseItems.IsActive = 1;
                    }
                    else
                    {
                        m_HavingItems.IsActive = 1;
                    }

                m_tBox.IsActive = 2;
            }
            else if (InputKey.IsButton1Down)  // キャンセル操作
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                // Cancel on the commands ends the screen; the owner reads this through IsEnd.
                m_isEnd = true;
            }
        }

        // もちもののリストの選択
        protected void UpdateHavingItems()
        {
            // Store mode; in any other mode this list hands off to UpdateDispose.
            if (m_sBox == "保管する")
            {
                if (InputKey.IsButton0Down)
                {
                    // ここで保管する
                    if (Global.GetInstance().m_Savedata.HouseItemCapacity >=
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt + m_HouseItems.GetTotalNum())
                    {
                        // The whole stack moves when the carried count plus the stored total fits
                        // HouseItemCapacity, e.g. 4 + 25 ≤ 30; the carried count is then zeroed.
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_home_having_cnt
                            += Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt;

                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt = 0;

                        // Each path in this class that can bring a carried count to zero calls
                        // SetDefaultItem afterwards, here in the store key, the right key and
                        // carried-side discards.
                        MainPersonScript.Instance.GetPersonData().SetDefaultItem();

                    }
                    else
                    {
                        // Partial store: with HouseItemCapacity 30 and 25 already stored, a
                        // carried stack of 10 fails the fit test, so cnt = 5 units move and 5 stay
                        // carried. If the shelf is already full, cnt is 0 or less and only a hint
                        // is shown.
                        int cnt = Global.GetInstance().m_Savedata.HouseItemCapacity - m_HouseItems.GetTotalNum();
                        if (cnt > 0)
                        {
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_home_having_cnt
                                += cnt;
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt
                                -= cnt;
                            if (Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt <= 0)
                            {
                                MainPersonScript.Instance.GetPersonData().SetDefaultItem();
                            }
                        }
                        else
                        {
                            MainScript.Instance.SetHintMessage("保管場所が一杯です");
                        }
                    }

                    // Init runs on every confirm in store mode, even when nothing moved, so focus
                    // always returns to the command box.
                    Init();

                }
                else if (InputKey.IsButton1Down)  // キャンセル操作
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                    // リストのアクティブをオフ
                    m_HavingItems.IsActive = 0;
                    m_HouseItems.IsActive = 0;
                    // コマンドボックスをアクティブに
                    m_tBox.IsActive = 1;
                }
                else if (InputKey.IsLeftDown) // ←キー
                {
                    // 反対を戻す
                    if (Global.GetInstance().m_Savedata.KagoCapacity > m_HavingItems.GetTotalNum()
                        && m_HavingItems.GetSelectedItem() != null && Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_home_having_cnt > 0)
                    {
                        // Left moves one unit from storage back to carried. It needs room under
                        // KagoCapacity, a stored unit of the selected item and CanHaving, and
                        // BoxUpdate then keeps this list focused. The null check on the selection
                        // comes before the m_ItemsDataList lookup, so the && short-circuit skips
                        // the index when nothing is selected.
                        if (ItemManager.GetItem(m_HavingItems.GetSelectedItem().CommandStr).CanHaving == true)
                        {
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_home_having_cnt--;
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt++;

                            BoxUpdate();
                            Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                        }
                        else
                        {
                            MainScript.Instance.SetHintMessage(m_HavingItems.GetSelectedItem().CommandStr + "は持ち出せません");
                        }
                    }
                    else if (Global.GetInstance().m_Savedata.KagoCapacity <= m_HavingItems.GetTotalNum())
                    {
                        // The hint appears only when capacity is the cause; with no stored units
                        // the key does nothing.
                        MainScript.Instance.SetHintMessage("持ち物が一杯です");
                    }
                }
                else if (InputKey.IsRightDown) // →キー
                {
                    // 反対を進める
                    if (Global.GetInstance().m_Savedata.HouseItemCapacity > m_HouseItems.GetTotalNum()
                        && m_HavingItems.GetSelectedItem() != null && Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt > 0)
                    {
                        // Right moves one unit from carried to storage under the mirrored checks:
                        // free space under HouseItemCapacity and at least one carried unit.
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_home_having_cnt++;
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt--;
                        Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);

                        if (Global.GetInstance().m_Savedata.m_ItemsDataList[m_HavingItems.GetSelectedItem().CommandStr].m_having_cnt <= 0)
                        {
                            // デフォルトアイテムをセットしておく
                            MainPersonScript.Instance.GetPersonData().SetDefaultItem();
                        }
                        // コマンドボックスを再設定
                        BoxUpdate();
                    }
                    else if (Global.GetInstance().m_Savedata.HouseItemCapacity <= m_HouseItems.GetTotalNum())
                    {
                        MainScript.Instance.SetHintMessage("保管場所が一杯です");
                    }

                }
            }
            else
            {
                UpdateDispose();
            }
        }

        // いえにあるもののリストの選択
        protected void UpdateHouseItems()
        {
            // Take-out mode mirrors store mode with the sides swapped and KagoCapacity as the
            // limit; any other mode goes to UpdateDispose.
            if (m_sBox == "取り出す")
            {
                if (InputKey.IsButton0Down)
                {
                    // 持ち物に保管する
                    if (ItemManager.GetItem(m_HouseItems.GetSelectedItem().CommandStr).CanHaving == true)
                    {
                        // Reached only for items with CanHaving true. The whole stored stack moves
                        // when it plus the carried total fits KagoCapacity, e.g. 3 stored with 15
                        // carried fits 20.
                        if (Global.GetInstance().m_Savedata.KagoCapacity >=
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt + m_HavingItems.GetTotalNum())
                        {
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt
                                += Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt;

                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt = 0;

                            Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                        }
                        else
                        {
                            // Otherwise only the free carried slots are filled, e.g. KagoCapacity
                            // 20, carried total 18 and a stored stack of 5 give cnt = 2. With no
                            // free slot nothing moves and no hint is shown.
                            int cnt = Global.GetInstance().m_Savedata.KagoCapacity - m_HavingItems.GetTotalNum();
                            // せめて
                            if (cnt > 0)
                            {
                                Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt
                                    += cnt;
                                Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt
                                    -= cnt;
                                Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                            }
                        }
                    }
                    else
                    {
                        MainScript.Instance.SetHintMessage(m_HouseItems.GetSelectedItem().CommandStr + "は持ち出せません");
                    }

                    // As in store mode, Init returns focus to the command box after every confirm.
                    Init();
                }
                else if (InputKey.IsButton1Down)  // キャンセル操作
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);


                    // リストのアクティブをオフ
                    m_HavingItems.IsActive = 0;
                    m_HouseItems.IsActive = 0;
                    // コマンドボックスをアクティブに
                    m_tBox.IsActive = 1;
                }
                else if (InputKey.IsLeftDown) // ←キー
                {
                    // 反対を戻す
                    if (Global.GetInstance().m_Savedata.KagoCapacity > m_HavingItems.GetTotalNum()
                        && m_HouseItems.GetSelectedItem() != null && Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt > 0)
                    {
                        // The left and right keys work as in the carried list, but act on the item
                        // selected in the storage list.
                        if (ItemManager.GetItem(m_HouseItems.GetSelectedItem().CommandStr).CanHaving == true)
                        {
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt--;
                            Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt++;

                            BoxUpdate();
                            Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                        }
                        else
                        {
                            MainScript.Instance.SetHintMessage(m_HouseItems.GetSelectedItem().CommandStr + "は持ち出せません");
                        }
                    }
                    else if (Global.GetInstance().m_Savedata.KagoCapacity <= m_HavingItems.GetTotalNum())
                    {
                        MainScript.Instance.SetHintMessage("持ち物が一杯です");
                    }
                }
                else if (InputKey.IsRightDown) // →キー
                {
                    // 反対を進める
                    if (Global.GetInstance().m_Savedata.HouseItemCapacity > m_HouseItems.GetTotalNum()
                        && m_HouseItems.GetSelectedItem() != null && Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt > 0)
                    {
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_home_having_cnt++;
                        Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt--;
                        Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);

                        if (Global.GetInstance().m_Savedata.m_ItemsDataList[m_HouseItems.GetSelectedItem().CommandStr].m_having_cnt <= 0)
                        {
                            // デフォルトアイテムをセットしておく
                            MainPersonScript.Instance.GetPersonData().SetDefaultItem();
                        }
                        BoxUpdate();
                    }
                    else if (Global.GetInstance().m_Savedata.HouseItemCapacity <= m_HouseItems.GetTotalNum())
                    {
                        MainScript.Instance.SetHintMessage("保管場所が一杯です");
                    }
                }
            }
            else
            {
                UpdateDispose();
            }
        }

        // 描画
        public void Draw()
        {
            // While a discard prompt is open only the Confirm is drawn, hiding the lists.
            if (m_tConfirm != null)
            {
                m_tConfirm.Draw();
            }
            else
            {
                // コマンド
                m_tBox.Draw();
                // リスト
                m_HavingItems.Draw();
                m_HouseItems.Draw();

                // 固定のコマンドボックス
                m_tHeader1.Draw();
                m_tHeader2.Draw();

                // Each header gets a right-aligned total/capacity label inside its DispRect, e.g.
                // 12 carried with KagoCapacity 20 gives "12/20", with both numbers passed through
                // CommonFunctions.ReplaceZenkakuNum2.
                NGUI2D.DrawUILabel(
                    "seiri_6",
                    m_tHeader1.DispRect,
                    CommonFunctions.ReplaceZenkakuNum2(m_HavingItems.GetTotalNum().ToString()) + "/" + CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.KagoCapacity.ToString()),
                    22, Color.white,
                    UIWidget.Pivot.Right);

                NGUI2D.DrawUILabel(
                    "seiri_7",
                    m_tHeader2.DispRect,
                    CommonFunctions.ReplaceZenkakuNum2(m_HouseItems.GetTotalNum().ToString()) + "/" + CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.HouseItemCapacity.ToString()),
                    22, Color.white,
                    UIWidget.Pivot.Right);
            }
        }

        // 終わったかどうか
        public bool IsEnd()
        {
            return m_isEnd;
        }
    }

    // メニューの荷物一覧で選択した時に出るコマンドボックス
    public class ItemUseCommandBox : CommandBox
    {
        /// <summary>
        /// Name of the item the box acts on; it is the key for ItemManager lookups and part of the
        /// widget keys in DrawItemNum.
        /// </summary>
        private string m_sItem;
        private bool m_isEnd;
        /// <summary>
        /// Quantity for shipping or discarding. It starts at 1, is changed only in quantity state,
        /// and is not reset when the user backs out of that state.
        /// </summary>
        private int m_dwNum = 1;
        /// <summary>
        /// Set together with m_isEnd on cancel, so callers can tell backing out from a completed
        /// action.
        /// </summary>
        private bool m_isCancel;

        /// <summary>
        /// Non-null while the "よろしいですか？" prompt is open; Move then sends all input to it.
        /// </summary>
        private Confirm m_tConfirm;

        // 0えらぶ
        // 1かず
        private int m_isSelectState = 0;

        // 畑か家にいるかどうか
        public static bool IsHouse
        {
            get
            {
                // True on an exact match with "太陽の畑" or on any map name starting with "幽香の家";
                // GetCommandList offers "出荷する" only when this is true.
                return FieldBehaviourScript.Instance.MapName == "太陽の畑"
                    || FieldBehaviourScript.Instance.MapName.StartsWith("幽香の家");
            }
        }

        // コンストラクタ
        public ItemUseCommandBox(string sitem)
            : base(GetCommandList(sitem).Select(s => (CommandItem)s).ToList())
        {
            // The commands come from GetCommandList before this body runs. For an item ItemManager
            // does not know, that list is empty, so the || stops before GetItem(sitem) is
            // dereferenced. The box is then ended at once, as it also is when none of the item is
            // carried.
            if (m_tCommandList.Count == 0 || ItemManager.GetItem(sitem).m_having_cnt <= 0)
            {
                // コマンドボックスオンリー
                m_isEnd = true;
            }
            m_sItem = sitem;
            // Layer 5 matches the SetLayer(5) given to the prompts this box opens.
            m_layer = 5;
        }

        // アイテム名を教えてくれる
        public string GetItemName()
        {
            return m_sItem;
        }

        // キャンセルかどうか
        public bool IsCancel()
        {
            return m_isCancel;
        }

        // 更新
        public override string Move()
        {
            // Move runs one of three states per frame: an open prompt, command choice
            // (m_isSelectState 0) or quantity choice (1). It always returns string.Empty, so
            // callers read the outcome through IsEnd and IsCancel.
            if (m_tConfirm != null)
            {
                m_tConfirm.Move();
                if (m_tConfirm.IsEnd)
                {
                    // A no discards the prompt and leaves the state unchanged, so after choosing a
                    // quantity the user is back at the quantity panel with the same m_dwNum.
                    if (m_tConfirm.IsNo == 1)
                    {
                        m_tConfirm = null;
                    }
                    else
                    {
                        // A yes performs the selected command. "出荷する" adds the item to shipping
                        // once per unit, so m_dwNum 3 means three AddShukkaItems calls, followed
                        // by one RemoveItem call for all 3.
                        switch (GetSelectedItem().CommandStr)
                        {
                            case "使う・食べる":
                                CommonFunctions.UseItem(m_sItem);
                                break;
                            case "出荷する":
                                for (int i = 0; i < m_dwNum; ++i)
                                {
                                    // 出荷はここ
                                    Global.GetInstance().m_Savedata.AddShukkaItems(ItemManager.GetItem(m_sItem));
                                }
                                Global.GetInstance().m_Savedata.RemoveItem(m_sItem, m_dwNum);
                                break;
                            case "捨てる":
                                Global.GetInstance().m_Savedata.RemoveItem(m_sItem, m_dwNum);
                                break;
                        }
                        // The box ends after any yes, including when the command label matches no
                        // case.
                        m_isEnd = true;
                    }
                }
                else
                {
                    // The prompt is drawn here in Move, not in Draw, while it waits for an answer.
                    m_tConfirm.Draw();
                }
            }
            else if (m_isSelectState == 0)
            {
                // base.Move handles cursor movement over the commands; the choice is then read
                // from GetSelectedItem.
                base.Move();


                // Confirm is ignored once nothing of the item is carried.
                if (InputKey.IsButton0Down && ItemManager.GetItem(m_sItem).m_having_cnt > 0)
                {
                    // Shipping and discarding first ask for a quantity, using asks only yes or no,
                    // and equipping acts at once without a prompt.
                    switch (GetSelectedItem().CommandStr)
                    {
                        case "使う・食べる":
                            // 確認ウインドウ出力
                            m_tConfirm = new Confirm("よろしいですか？", string.Empty);
                            m_tConfirm.SetLayer(5);
                            break;
                        case "出荷する":
                            m_isSelectState = 1;
                            break;
                        case "装備する":
                            // 装備変更
                            MainPersonScript.Instance.GetPersonData().SetEquip(MainPersonScript.Instance.GetPersonData().GetItem(m_sItem));

                            // ウインドウとる
                            m_isEnd = true;
                            break;
                        case "捨てる":
                            m_isSelectState = 1;
                            break;
                    }
                }
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                    // 戻る
                    m_isEnd = true;
                    m_isCancel = true;
                }
            }
            else if (m_isSelectState == 1)
            {
                if (InputKey.IsRightDown)
                {
                    // Right and left step m_dwNum by +1 or -1 through CommonFunctions.NumUp,
                    // passing the item's carried count as the last argument.
                    CommonFunctions.NumUp(ref m_dwNum, 1, m_dwNum, ItemManager.GetItem(m_sItem).GetItemValue().m_having_cnt);
                }
                else if (InputKey.IsLeftDown)
                {
                    CommonFunctions.NumUp(ref m_dwNum, -1, 1, ItemManager.GetItem(m_sItem).GetItemValue().m_having_cnt);
                }
                else if (InputKey.IsButton0Down)
                {
                    // 確認ウインドウ出力
                    m_tConfirm = new Confirm("よろしいですか？", string.Empty);
                    m_tConfirm.SetLayer(5);
                }
                else if (InputKey.IsButton1Down)
                {
                    // Cancel only leaves quantity choice; the box stays open at command choice.
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);

                    // 戻る
                    m_isSelectState = 0;
                }
            }
            return string.Empty;
        }

        // 個数表示
        protected virtual void DrawItemNum()
        {
            // The panel is 200 wide and centred horizontally, e.g. an 800-pixel-wide screen gives
            // x = 300. Each widget key includes m_sItem.
            Rect rect = new Rect(Screen.width / 2 - 100, 200, 200, 40);
            NGUI2D.DrawUITexture("itemnum" + m_sItem, rect,
                "panel2");
            NGUI2D.DrawUILabel("itemnum2" + m_sItem,
                rect,
                "  ≪ 数量",
                22,
                Color.white,
                UIWidget.Pivot.Left);

            NGUI2D.DrawUILabel("itemnum3" + m_sItem,
                rect,
                CommonFunctions.ReplaceZenkakuNum2(m_dwNum.ToString() + " ≫ "),
                22,
                Color.white,
                UIWidget.Pivot.Right);
        }

        // 描画
        public override void Draw()
        {
            base.Draw();

            // The quantity panel is drawn only in quantity state, over the command list drawn by
            // base.Draw.
            if (m_isSelectState == 1)
            {
                DrawItemNum();
            }
        }

        // 終わったかどうか
        public bool IsEnd()
        {
            return m_isEnd;
        }


        // コマンドのリストを上手に作ります
        protected static List<UseCommandItem> GetCommandList(string sItem)
        {
            // Builds the command labels for an item from its Kind, with "出荷する" added only when
            // IsHouse. An unknown item, a carried count of 0, Kind "家道具" or a Kind not listed all
            // give an empty list, which makes ItemUseCommandBox end at once. For example, a "作物"
            // item away from these maps gives just "捨てる", while on "太陽の畑" it gives "出荷する" then
            // "捨てる".
            List<string> list = new List<string>();

            Item item = ItemManager.GetItem(sItem);
            if (item != null)
            {
                if (item.m_having_cnt == 0)
                    return new List<UseCommandItem>();

                switch (item.Kind)
                {
                    case "消耗品":
                        list.Add("使う・食べる");
                        if (IsHouse)
                        {
                            list.Add("出荷する");
                        }
                        list.Add("捨てる");
                        break;
                    case "作物":
                        if (IsHouse)
                        {
                            list.Add("出荷する");
                        }
                        list.Add("捨てる");
                        break;
                    case "種":
                        list.Add("装備する");
                        list.Add("捨てる");
                        break;
                    // "牧場道具" gets only "装備する", so, as with ItemSeiri's discard check, these items
                    // cannot be thrown away.
                    case "牧場道具":
                        list.Add("装備する");
                        break;
                    case "家道具":
                        return new List<UseCommandItem>();
                    case "鉱石":
                        if (IsHouse)
                        {
                            list.Add("出荷する");
                        }
                        list.Add("捨てる");
                        break;
                    case "その他":
                        list.Add("捨てる");
                        break;
                }
            }
            // Each label is wrapped in a UseCommandItem; the constructor casts them to CommandItem
            // for the base class.
            return list.Select(s2 => new UseCommandItem(s2)).ToList();
        }
    }

    // コマンド
    public class UseCommandItem : CommandItem
    {
        /// <summary>
        /// Adds nothing to CommandItem; it is the element type that GetCommandList returns.
        /// </summary>
        public UseCommandItem(string s)
            : base(s)
        {
        }
    }
}
