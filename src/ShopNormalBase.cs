/*
 * Drives the shared buy, sell and talk flow of ordinary shops through the integer m_dwState, with
 * four subclasses that change the person, background, place key and item lists. Initialize shows
 * the greeting and builds the top menu in state -1. UpdateCommand then moves between states 0
 * (sell list), 1 (buy list), 3 and 4 (buy and sell confirm), and 2, 5 and 6. The last three wait
 * for a message to end before returning to the menu, the buy list or the sell list. m_buynum holds
 * the chosen quantity across these states, and Buy and Sell change the save's items and money.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets._PlayerScript
{
    /// <summary>
    /// ShopNormalBase
    /// </summary>
    public abstract class ShopNormalBase : ShopBase
    {
        /// <summary>
        /// InitPersonAndBack
        /// </summary>
        protected virtual void InitPersonAndBack()
        {
            // Default person and background. Of the classes here, only this method and ShopKorindo
            // set m_dwYKyori.
            this.m_sTalkPersonName = "霖之助";
            this.m_dwYKyori = 50;
            this.m_sBackground = "douguya_dt";
        }

        /// <summary>
        /// GetMessage0
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage0()
        {
            // Each GetMessageN looks up the line named MessageN in the block selected by
            // GetPlaceName; being virtual, each can be overridden by a subclass.
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message0");
        }

        /// <summary>
        /// GetMessage1
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage1()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message1");
        }

        /// <summary>
        /// GetMessage2
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage2()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message2");
        }

        /// <summary>
        /// GetMessage3
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage3()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message3");
        }

        /// <summary>
        /// GetMessage4
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage4()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message4");
        }

        /// <summary>
        /// GetMessage5
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage5()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message5");
        }

        /// <summary>
        /// GetMessage6
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage6()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message6");
        }

        /// <summary>
        /// GetMessage7
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage7()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message7");
        }

        /// <summary>
        /// GetMessage8
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage8()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message8");
        }

        /// <summary>
        /// GetMessage9
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage9()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message9");
        }

        /// <summary>
        /// GetMessage10
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage10()
        {
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message10");
        }

        /// <summary>
        /// GetTalkMessageFile
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTalkMessageFile()
        {
            // The talk script for the place, passed to a new MessageDisp when the talk command is
            // chosen.
            return SerihuManager.GetShopSerihu(this.GetPlaceName(), "話す");
        }

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void Initialize()
        {
            // Person and background are set first. Then the greeting is queued, and state -1 makes
            // UpdateCommand and DrawContent use the menu built below.
            this.InitPersonAndBack();
            List<CommandItem> actions = new List<CommandItem>();
            actions.Add(new CommandItem("買いたい"));
            actions.Add(new CommandItem("売りたい"));
            actions.Add(new CommandItem("お話"));
            this.m_tMessage.SetScript(this.GetMessage0(), 0);
            this.SetState(-1);
            this.m_t1stBox = new CommandBox(actions);
            // Menu height is (3 + 1) * 25 = 100 pixels.
            this.m_t1stBox.DispRect = new Rect(100f, 100f, 200f, (actions.Count + 1) * 25);
            this.m_t1stBox.PivotAlign = UIWidget.Pivot.Left;
        }

        /// <summary>
        /// DrawCommand
        /// </summary>
        protected override void DrawCommand()
        {
            this.m_tCommandBox.Draw();
            ShopCommandItem selectedItem = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
            // PItem may be null, and then the item card and explanation are skipped.
            if (selectedItem.PItem != null)
            {
                selectedItem.PItem.DrawItemCard("content2", new Rect(Screen.width / 2 + 40, 50f, 120f, 120f), this.m_buynum, true);
            }

            Rect dispRect = new Rect(Screen.width / 2, 170f, 200f, 60f);
            NGUI2D.DrawUITexture("content2_2", dispRect, "panel", true, 0.8f);
            Rect labelRect = new Rect(Screen.width / 2 + 10, dispRect.yMin + 5f, 180f, 50f);
            NGUI2D.DrawUILabel("shop3", labelRect, "合計金額", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
            // The total is quantity times unit cost, for example 3 × 120 = 360.
            NGUI2D.DrawUILabel("shop4", labelRect, (this.m_buynum * selectedItem.DwCost).ToString(), 22, Color.black, UIWidget.Pivot.Right, true, 0, UILabel.Overflow.ResizeFreely);
            labelRect.y += labelRect.height + 10f;
            ShopCommandItem item = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
            NGUI2D.DrawUILabel("shop6", labelRect, "持ってる数", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
            // Shows how many of the selected item the save holds, looked up by the shop item's
            // KeyName.
            NGUI2D.DrawUILabel("shop7", labelRect, Global.GetInstance().m_Savedata.GetHavingItemNum(item.PShopItem.KeyName).ToString(), 22, Color.black, UIWidget.Pivot.Right, true, 0, UILabel.Overflow.ResizeFreely);
            dispRect.y += dispRect.height;
            NGUI2D.DrawUITexture("content3_2", dispRect, "panel", true, 0.8f);
            // The explanation panel starts at the bottom of the second panel, and its text box is
            // inset by 5 pixels horizontally and 2.5 pixels vertically.
            Rect content7Rect = new Rect(Screen.width / 2, dispRect.yMax, 310f, 115f);
            Rect content7Rect2 = new Rect(Screen.width / 2 + 5, dispRect.yMax + 2.5f, 300f, 110f);
            NGUI2D.DrawUITexture("content5", content7Rect, "panel", true, 0.8f);
            if (selectedItem.PItem != null)
            {
                NGUI2D.DrawUILabel("content5_2", content7Rect2, selectedItem.PItem.Explanation, 22, Color.white, UIWidget.Pivot.TopLeft, true, 0, UILabel.Overflow.ShrinkContent);
            }
        }

        /// <summary>
        /// DrawContent
        /// </summary>
        protected override void DrawContent()
        {
            // State -1 draws the menu, states 0 and 1 draw the item list with its side panels, and
            // state 3 draws a summary of the pending purchase. Other states draw nothing here; the
            // sell confirm of state 4 is drawn from UpdateCommand.
            switch (this.m_dwState)
            {
                case -1:
                    this.m_t1stBox.Draw();
                    return;
                case 0:
                case 1:
                    this.DrawCommand();
                    return;
                case 2:
                    return;
                case 3:
                    {
                        ShopCommandItem selectedItem = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
                        selectedItem.PItem.DrawItemCard(new Rect(Screen.width / 2 - 260, 100f, 120f, 120f), true);
                        // The displayed price is unit cost times quantity, for example 120 × 3 =
                        // 360 円.
                        int cost = selectedItem.DwCost * this.m_buynum;
                        NGUI2D.DrawUITexture("shop_kakaku", new Rect(Screen.width / 2 - 300, 220f, 200f, 50f), "panel", true, 0.8f, 0);
                        NGUI2D.DrawUILabel("shop_kakaku3", new Rect((float)(Screen.width / 2 - 300), 220f, 150f, 50f), " 個数 x " + this.m_buynum.ToString(), 24, Color.black, UIWidget.Pivot.Left, true, 2, UILabel.Overflow.ResizeFreely);
                        NGUI2D.DrawUILabel("shop_kakaku2", new Rect(Screen.width / 2 - 150, 220f, 50f, 50f), cost.ToString() + "円 ", 24, Color.black, UIWidget.Pivot.Right, true, 2, UILabel.Overflow.ResizeFreely);
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// GetSellItems
        /// </summary>
        /// <returns></returns>
        protected virtual List<ShopCommandItem> GetSellItems()
        {
            return (from it in ShopItemManager.GetCanSellKorindoItems()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>();
        }

        /// <summary>
        /// GetBuyItems
        /// </summary>
        /// <returns></returns>
        protected virtual List<ShopCommandItem> GetBuyItems()
        {
            // Items for which IsHavingKizai returns true for their KeyName are left out of the buy
            // list.
            return (from it in (from s in ShopItemManager.GetKorindoItems()
                                where !Global.GetInstance().m_Savedata.IsHavingKizai(s.KeyName)
                                select s)
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>();
        }

        /// <summary>
        /// UpdateCommand
        /// </summary>
        protected override void UpdateCommand()
        {
            // Each branch handles one state for one call, and a state change takes effect on the
            // next call.
            if (this.m_dwState == -1)
            {
                this.m_t1stBox.Move();
                if (InputKey.IsButton0Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("決定", true); 
                    string commandStr = this.m_t1stBox.GetSelectedItem().CommandStr;
                    if (commandStr != null)
                    {
                        // Sell, buy and talk are matched here; any other command string does
                        // nothing.
                        if (!(commandStr == "売りたい"))
                        {
                            if (!(commandStr == "買いたい"))
                            {
                                if (commandStr == "お話")
                                {
                                    this.m_tMessage = new MessageDisp(this.GetTalkMessageFile(), true, false);
                                    this.SetState(2);
                                }
                            }
                            else
                            {
                                // The buy prompt is queued before the list is checked. If the list
                                // is empty, a different line replaces it and state 2 waits for
                                // that line before returning to the menu.
                                this.m_tMessage.SetScript(this.GetMessage2(), 0);
                                List<ShopCommandItem> commandList = this.GetBuyItems();
                                if (commandList.Count > 0)
                                {
                                    this.m_tCommandBox = new ShopItemScrollCommandBox(commandList);
                                    // The list keeps its position and width but is 125 pixels
                                    // shorter than the base default.
                                    this.m_tCommandBox.DispRect = new Rect(this.m_tCommandBox.DispRect.xMin, this.m_tCommandBox.DispRect.yMin, this.m_tCommandBox.DispRect.width, this.m_tCommandBox.DispRect.height - 125f);
                                    this.SetState(1);
                                }
                                else
                                {
                                    this.m_tMessage.SetScript(this.GetMessage8(), 0);
                                    this.SetState(2);
                                }
                            }
                        }
                        else
                        {
                            // Same steps as buying, but with the sellable list and state 0.
                            this.m_tMessage.SetScript(this.GetMessage1(), 0);
                            List<ShopCommandItem> commandItems = this.GetSellItems();
                            if (commandItems.Count > 0)
                            {
                                this.m_tCommandBox = new ShopItemScrollCommandBox(commandItems);
                                this.m_tCommandBox.DispRect = new Rect(this.m_tCommandBox.DispRect.xMin, this.m_tCommandBox.DispRect.yMin, this.m_tCommandBox.DispRect.width, this.m_tCommandBox.DispRect.height - 125f);
                                this.SetState(0);
                            }
                            else
                            {
                                this.m_tMessage.SetScript(this.GetMessage7(), 0);
                                this.SetState(2);
                            }
                        }
                    }
                }
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    // Cancelling from the top menu ends the shop after queuing a goodbye line.
                    this.m_tMessage.SetScript(this.GetMessage3(), 0);
                    this.m_isEnd = true;
                    return;
                }
            }
            else if (this.m_dwState == 0 || this.m_dwState == 1)
            {
                this.m_tCommandBox.Move();
                ShopCommandItem selectedItem = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
                // NumUp runs on every call with a change of 0 and the selected item's DwLimitNum,
                // so the current quantity is checked again against whichever item the cursor now
                // points at.
                CommonFunctions.NumUp(ref this.m_buynum, 0, 1, selectedItem.PShopItem.DwLimitNum);
                if (InputKey.IsButton0Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("決定", true);
                    if (this.m_dwState == 1)
                    {
                        // Buying needs money for the full quantity: 3 × 120 = 360 requires at
                        // least 360. Otherwise a line is shown and state 2 returns to the menu.
                        if (Global.GetInstance().m_Savedata.Money >= this.m_buynum * selectedItem.DwCost)
                        {
                            this.m_tConfirm = new Confirm(string.Empty, new List<string>
							{
								"買う",
								"やめる"
							});
                            this.SetState(3);
                        }
                        else
                        {
                            this.m_tMessage.SetScript(this.GetMessage5(), 0);
                            this.SetState(2);
                        }
                    }
                    else if (Global.GetInstance().m_Savedata.GetHavingItemNum(selectedItem.PShopItem.KeyName) >= this.m_buynum)
                    {
                        // Selling needs at least m_buynum of the item in the save's holdings; the
                        // confirm offers to sell or stop.
                        this.m_tConfirm = new Confirm(string.Empty, new List<string>
						{
							"売る",
							"やめる"
						});
                        this.SetState(4);
                    }
                    else
                    {
                        this.m_tMessage.SetScript(this.GetMessage4(), 0);
                        this.SetState(2);
                    }
                    // m_tConfirm is cleared whenever a confirm ends, so it is non-null here only
                    // when one was just created, and only then is it positioned.
                    if (this.m_tConfirm != null)
                    {
                        this.m_tConfirm.SetRect(100f, (float)(Screen.height / 2));
                    }
                }
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    // Cancel from a list returns to the top menu without changing the quantity.
                    this.SetState(-1);
                }
                else if (InputKey.IsLeftDown)
                {
                    // In a shop whose place key is "武器屋", the left and right inputs do not change
                    // the quantity.
                    if (this.GetPlaceName() != "武器屋")
                    {
                        CommonFunctions.NumUp(ref this.m_buynum, -1, 1, this.m_buynum);
                    }
                }
                else if (InputKey.IsRightDown && this.GetPlaceName() != "武器屋")
                {
                    // Raising the quantity is refused if one more would not be affordable. With
                    // 350 money and a cost of 120, going from 2 to 3 needs 360, so the quantity
                    // stays at 2.
                    if (this.m_dwState == 1 && Global.GetInstance().m_Savedata.Money < (this.m_buynum + 1) * selectedItem.DwCost)
                    {
                        return;
                    }
                    // When selling, the quantity cannot be raised past the number held.
                    if (this.m_dwState == 0 && Global.GetInstance().m_Savedata.GetHavingItemNum(selectedItem.PShopItem.KeyName) < this.m_buynum + 1)
                    {
                        return;
                    }
                    CommonFunctions.NumUp(ref this.m_buynum, 1, 1, selectedItem.PShopItem.DwLimitNum);
                }
            }
            else if (this.m_dwState == 2)
            {
                // States 2, 5 and 6 wait until the message has finished or is null, then return to
                // the menu, the buy list or the sell list.
                if (this.m_tMessage == null || this.m_tMessage.IsEnd())
                {
                    this.SetState(-1);
                }
            }
            else if (this.m_dwState == 5)
            {
                if (this.m_tMessage == null || this.m_tMessage.IsEnd())
                {
                    this.SetState(1);
                }
            }
            else if (this.m_dwState == 6)
            {
                if (this.m_tMessage == null || this.m_tMessage.IsEnd())
                {
                    this.SetState(0);
                }
            }
            else if (this.m_dwState == 3)
            {
                this.m_tConfirm.Move();
                if (this.m_tConfirm.IsEnd)
                {
                    // IsNo of 0 is the first choice, confirming the purchase.
                    if (this.m_tConfirm.IsNo == 0)
                    {
                        // The purchase is refused only when it fits in neither the basket nor the
                        // house. Example: with a basket of 20 holding 18 and a house of 50 holding
                        // 10, buying 3 overflows the basket (21) but fits the house (13), so it
                        // proceeds and Buy sends the items home.
                        if (Global.GetInstance().m_Savedata.KagoCapacity < this.m_buynum + Global.GetInstance().m_Savedata.GetHavingTotalItemNum()
                            && Global.GetInstance().m_Savedata.HouseItemCapacity < this.m_buynum + Global.GetInstance().m_Savedata.GetHomeTotalItemNum())
                        {
                            this.m_tMessage.SetScript(this.GetMessage8(), 0);
                            this.SetState(2);
                        }
                        else
                        {
                            ShopCommandItem commandItem = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
                            this.Buy(commandItem, this.m_buynum);
                            // Buy has already queued its own line, which state 5 waits for before
                            // returning to the buy list.
                            this.SetState(5);
                        }
                    }
                    else
                    {
                        this.SetState(-1);
                    }
                    // Clearing the confirm lets a later Button0 press create a new one, and
                    // UpdateDrawOff is called as soon as the dialog closes.
                    this.m_tConfirm = null;
                    NGUI2D.UpdateDrawOff();
                }
                // While the dialog is still open it is drawn from here; DrawContent draws only the
                // purchase summary in state 3.
                if (this.m_tConfirm != null)
                {
                    this.m_tConfirm.Draw();
                    return;
                }
            }
            else if (this.m_dwState == 4)
            {
                this.m_tConfirm.Move();
                if (this.m_tConfirm.IsEnd)
                {
                    if (this.m_tConfirm.IsNo == 0)
                    {
                        ShopCommandItem commandItem2 = (ShopCommandItem)this.m_tCommandBox.GetSelectedItem();
                        this.Sell(commandItem2, this.m_buynum);
                        // Sell queues no line itself, so the sold message is queued here before
                        // state 6 waits for it.
                        this.m_tMessage.SetScript(this.GetMessage6(), 0);
                        this.SetState(6);
                    }
                    else
                    {
                        this.SetState(-1);
                    }
                    this.m_tConfirm = null;
                    NGUI2D.UpdateDrawOff();
                }
                if (this.m_tConfirm != null)
                {
                    // The sell confirm is drawn only here; DrawContent draws nothing for state 4.
                    this.m_tConfirm.Draw();
                }
            }
        }

        /// <summary>
        /// Buy
        /// </summary>
        /// <param name="item"></param>
        /// <param name="num"></param>
        protected virtual void Buy(ShopCommandItem item, int num)
        {
            // The command string is used as the item key in the save.
            string keyName = item.CommandStr;
            // A purchase that exactly fills the basket still goes into it, as UpdateCommand's
            // refusal check counts it as fitting.
            if (Global.GetInstance().m_Savedata.KagoCapacity >= num + Global.GetInstance().m_Savedata.GetHavingTotalItemNum())
	        {
                Global.GetInstance().m_Savedata.AddItem(keyName, num, 100);
                this.m_tMessage.SetScript(this.GetMessage6(), 0);
	        }
            else
            {
                // Otherwise the items go to the house store with a different line.
                Global.GetInstance().m_Savedata.AddHomeItem(keyName, num, 100);
                this.m_tMessage.SetScript(this.GetMessage10(), 0);
            }
            // Money is charged for the full quantity, whichever store receives the items.
            Global.GetInstance().m_Savedata.Money -= num * item.DwCost;
            Global.GetInstance().AudioSound.PlayAsSE("チャリーン", true);
        }

        /// <summary>
        /// Sell
        /// </summary>
        /// <param name="item"></param>
        /// <param name="num"></param>
        protected virtual void Sell(ShopCommandItem item, int num)
        {
            string keyName = item.CommandStr;
            // Removes num items by the command string and pays the same per-unit DwCost the list
            // shows, so selling 2 at 120 adds 240.
            Global.GetInstance().m_Savedata.RemoveItem(keyName, num);
            Global.GetInstance().m_Savedata.Money += num * item.DwCost;
        }
    }

    /// <summary>
    /// ShopKorindo
    /// </summary>
    public class ShopKorindo: ShopNormalBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShopKorindo()
            : base()
        {
  
        }

        /// <summary>
        /// InitPersonAndBack
        /// </summary>
        protected override void InitPersonAndBack()
        {
            // Sets the same person, offset and background as the base defaults.
            this.m_sTalkPersonName = "霖之助";
            this.m_dwYKyori = 50;
            this.m_sBackground = "douguya_dt";
        }

        /// <summary>
        /// GetPlaceName
        /// </summary>
        /// <returns></returns>
        protected override string GetPlaceName()
        {
            return "香霖堂";
        }
    }

    /// <summary>
    /// ShopSuzuna
    /// </summary>
    public class ShopSuzuna: ShopNormalBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShopSuzuna()
            : base()
        {
  
        }

        /// <summary>
        /// InitPersonAndBack
        /// </summary>
        protected override void InitPersonAndBack()
        {
            // m_dwYKyori is not set here, so it keeps whatever value the base class gives it.
            this.m_sTalkPersonName = "小鈴";
            this.m_sBackground = "E_suzuna";
        }

        /// <summary>
        /// GetPlaceName
        /// </summary>
        /// <returns></returns>
        protected override string GetPlaceName()
        {
            return "鈴奈庵";
        }

        /// <summary>
        /// GetSellItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetSellItems()
        {
            // Both lists are overridden; unlike the base version, this buy list is not filtered
            // through IsHavingKizai.
            return (from it in ShopItemManager.GetCanSellSuzunaItems()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }

        /// <summary>
        /// GetBuyItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetBuyItems()
        {
            return (from it in ShopItemManager.GetSuzunaItems()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }
    }

    /// <summary>
    /// ShopZakkaya
    /// </summary>
    public class ShopZakkaya : ShopNormalBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShopZakkaya()
            : base()
        {

        }

        /// <summary>
        /// InitPersonAndBack
        /// </summary>
        protected override void InitPersonAndBack()
        {
            // Uses the same background key as ShopSuzuna with a different person.
            this.m_sTalkPersonName = "魅魔";
            this.m_sBackground = "E_suzuna";
        }

        /// <summary>
        /// GetPlaceName
        /// </summary>
        /// <returns></returns>
        protected override string GetPlaceName()
        {
            return "雑貨屋";
        }

        /// <summary>
        /// GetSellItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetSellItems()
        {
            return (from it in ShopItemManager.GetCanSellZakkayaItesm()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }

        /// <summary>
        /// GetBuyItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetBuyItems()
        {
            // Both lists come straight from ShopItemManager with no filtering.
            return (from it in ShopItemManager.GetZakkayaItesm()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }
    }

    /// <summary>
    /// ShopUdonge
    /// </summary>
    public class ShopUdonge : ShopNormalBase
    {
		public ShopUdonge():
			base()
		{
		}

        /// <summary>
        /// InitPersonAndBack
        /// </summary>
        protected override void InitPersonAndBack()
        {
            this.m_sTalkPersonName = "鈴仙";
            this.m_sBackground = "shop04_a";
        }

        /// <summary>
        /// GetPlaceName
        /// </summary>
        /// <returns></returns>
        protected override string GetPlaceName()
        {
            // This place key also selects the shop's lines through SerihuManager.
            return "鈴仙";
        }

        /// <summary>
        /// GetSellItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetSellItems()
        {
            return (from it in ShopItemManager.GetCanSellUdongeItems()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }

        /// <summary>
        /// GetBuyItems
        /// </summary>
        /// <returns></returns>
        protected override List<ShopCommandItem> GetBuyItems()
        {
            return (from it in ShopItemManager.GetUdongeItems()
                    select new ShopCommandItem(it)).ToList<ShopCommandItem>(); 
        }
    }
}
