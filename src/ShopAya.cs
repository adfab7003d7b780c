/*
 * Runs a shop scene where the player can talk, pay for a piece of information, or leave. A static
 * DataContent shared by every instance supplies the information rows. The constructor picks one
 * row number that fits the current save and map and stores it in the save; MoveTalkConfirm later
 * charges for it and shows its text. UpdateCommand advances a three-state machine (start, menu,
 * confirm) once per call. Draw shows the running message, or once it has ended, the menu or
 * confirm dialog for the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets._PlayerScript
{
    /// <summary>
    /// ShopAya
    /// </summary>
    public class ShopAya : ShopBase
    {
        /// <summary>
        /// Current step of the scene; UpdateCommand dispatches on it and DrawContent picks what to
        /// draw from it. The constructor does not set it, so it starts at the enum's default value.
        /// </summary>
        private E_SHOPAYA m_eShopAya;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShopAya()
            : base()
        {
            // 初期化
            this.m_tMessage = new MessageDisp(false);

            // A stored number of zero or less means no info is chosen yet. A positive number
            // already saved is kept, so later constructions do not pick again.
            if (Global.GetInstance().m_Savedata.m_dwDayInfoNO <= 0)
            {
                // GetPossibleKaiwa returns -1 when no row qualifies. That keeps the value at or
                // below zero, so the next construction tries again and MoveTalkConfirm reports
                // that nothing is available.
                Global.GetInstance().m_Savedata.m_dwDayInfoNO = this.GetPossibleKaiwa();
            }
        }

        /// <summary>
        /// Rows are looked up by index in GetPossibleKaiwa and IsNewPossible, and by the row's NO
        /// value as a string in MoveTalkConfirm.
        /// </summary>
        private static DataContent m_dataContent = new DataContent("csvdata/文情報");

        /// <summary>
        /// GetPossibleKaiwa
        /// </summary>
        /// <returns></returns>
        public int GetPossibleKaiwa()
        {
            // Collects the NO column of every qualifying row; row 0 is never checked because the
            // loop starts at 1.
            List<int> dateNO = new List<int>();
            for (int cnt = 1; cnt < m_dataContent.MaxRow; cnt++)
            {
                if (IsNewPossible(cnt, m_dataContent))
                {
                    dateNO.Add(CommonFunctions.IntParse(m_dataContent.GetData(cnt, "NO")));
                }
            }

            if (dateNO.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so each collected number
                // is equally likely; with three candidates it picks index 0, 1 or 2.
                return dateNO[UnityEngine.Random.Range(0, dateNO.Count)];
            }

            return -1;
        }

        /// <summary>
        /// IsNewPossible
        /// </summary>
        /// <param name="cnt"></param>
        /// <returns></returns>
        public bool IsNewPossible(int cnt, DataContent datacontent)
        {
            string area = m_dataContent.GetData(cnt, "場所");
            string checknumber = m_dataContent.GetData(cnt, "必要NO");
            string checkkoudo = m_dataContent.GetData(cnt, "必要好感度");
            string checkkaiwanumber = m_dataContent.GetData(cnt, "必要会話回数");
            string checkdaynumber = m_dataContent.GetData(cnt, "経過日数");
            // The event flag column is split on ':', so "3:7" requires event flags 3 and 7 to both
            // be nonzero.
            List<string> eventflgArr = m_dataContent.GetData(cnt, "イベントフラグ").Split(':').ToList();

            // A row with an empty place always qualifies with no further check. Otherwise all of
            // these must hold: the place equals the current map name; the required NO is empty or
            // not in AyaInfoList; the stored affinity for this person is at least the required
            // value; the person's talk count is at least the required count; the day counter has
            // reached the required elapsed days; and every listed event flag is nonzero.
            if (string.IsNullOrEmpty(area)
                || (FieldBehaviourScript.Instance.MapName == area
                    && (string.IsNullOrEmpty(checknumber) || !Global.GetInstance().m_Savedata.AyaInfoList.Any(a => a == CommonFunctions.IntParse(checknumber)))
                    && (Global.GetInstance().m_Savedata.GetKoukand("文") >= CommonFunctions.IntParse(checkkoudo)
                        && PersonManager.GetPersonData("文", true).TalkNum >= CommonFunctions.IntParse(checkkaiwanumber)
                        && CommonFunctions.IntParse(checkdaynumber) <= Global.GetInstance().m_Savedata.m_dwDayCnt)
                    && (eventflgArr.Count == 0 || eventflgArr.All(s => Global.GetInstance().m_Savedata.GetEventFlg(CommonFunctions.IntParse(s)) != 0)))
               )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void Initialize()
        {
            this.m_sTalkPersonName = "文";
        }

        /// <summary>
        /// UpdateCommand
        /// </summary>
        protected override void UpdateCommand()
        {
            // Only one handler runs per call; any state outside the three listed does nothing.
            switch (this.m_eShopAya)
            {
                case E_SHOPAYA.E_START:
                    this.MoveStart();
                    return;
                case E_SHOPAYA.E_NORMAL:
                    this.MoveNormal();
                    return;
                case E_SHOPAYA.E_TALK_CONFIRM:
                    this.MoveTalkConfirm();
                    return;
                default:
                    return;
            }

        }

        /// <summary>
        /// MoveStart
        /// </summary>
        protected void MoveStart()
        {
            // Queues the greeting and moves straight to the menu state. Nothing in this class sets
            // E_START again, so this runs at most once per instance.
            this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message0"), 0);
            this.m_eShopAya = E_SHOPAYA.E_NORMAL;
        }

        /// <summary>
        /// MoveNormal
        /// </summary>
        protected void MoveNormal()
        {
            // While a message is still playing, input goes to it and the menu is neither moved nor
            // answered. The message reference is dropped as soon as it ends, so the menu branch
            // runs on the next call.
            if (this.m_tMessage != null && !this.m_tMessage.IsEnd())
            {
                this.m_tMessage.Move(true);
                if (this.m_tMessage.IsEnd())
                {
                    this.m_tMessage = null;
                }
            }
            else
            {
                // The menu is built on first use and then kept, so the cursor position survives
                // across talks; its height is (3 + 1) * 25 = 100.
                if (this.m_t1stBox == null)
                {
                    List<CommandItem> actions = new List<CommandItem>();
                    actions.Add(new CommandItem("話す"));
                    actions.Add(new CommandItem("情報を聞く"));
                    actions.Add(new CommandItem("帰る"));
                    this.m_t1stBox = new CommandBox(actions);
                    this.m_t1stBox.PivotAlign = UIWidget.Pivot.Left;
                    this.m_t1stBox.DispRect = new Rect(100f, 100f, 200f, (actions.Count + 1) * 25);
                }
                this.m_t1stBox.Move();
                // Button0 confirms the highlighted command and Button1 leaves; both play a sound
                // first.
                if (InputKey.IsButton0Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("決定", true);
                    string str = this.m_t1stBox.GetSelectedItem().CommandStr;
                    switch (str)
                    {
                        case "話す":
                            // Talking replaces the message object, which puts the next calls back
                            // in the message branch above.
                            this.m_tMessage = new MessageDisp(SerihuManager.GetShopSerihu(this.GetPlaceName(), "話す"), true, false);
                            break;
                        case "情報を聞く":
                            // Switches to the paid-info step, which MoveTalkConfirm handles from
                            // the next UpdateCommand call.
                            this.m_eShopAya = E_SHOPAYA.E_TALK_CONFIRM;
                            break;
                        case "帰る":
                            // Leaving sets m_isEnd and queues a farewell line; the cancel button
                            // below takes the same exit.
                            this.m_isEnd = true;
                            this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message6"), 0);
                            break;
                        default:
                            break;
                    }
                }
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    this.m_isEnd = true;
                    this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message6"), 0);
                }
            }
        }

        /// <summary>
        /// MoveTalkConfirm
        /// </summary>
        protected void MoveTalkConfirm()
        {
            if (Global.GetInstance().m_Savedata.m_dwDayInfoNO <= 0)
            {
                // No info number was chosen for the current save, so a fixed line is shown and the
                // menu returns.
                this.m_eShopAya = E_SHOPAYA.E_NORMAL;
                this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message8"), 0);
            }
            else
            {
                // True when this info number was paid for before; a repeat is then free and does
                // not wait for the confirm dialog.
                bool isKaiwaAppended = Global.GetInstance().m_Savedata.AyaInfoList.Any<int>(a => Global.GetInstance().m_Savedata.m_dwDayInfoNO == a);
                // The price comes from the money column of the row whose NO equals the stored
                // number.
                int infocost = CommonFunctions.IntParse(m_dataContent.GetData(Global.GetInstance().m_Savedata.m_dwDayInfoNO.ToString(), "お金"));
                // Example: a price of 500 with 800 money proceeds to the dialog, while 300 money
                // falls to the else branch below unless the number was already bought.
                if (isKaiwaAppended || infocost <= Global.GetInstance().m_Savedata.Money)
                {
                    // Built once per visit to this step and cleared after it ends, so the next
                    // request builds a fresh dialog.
                    if (this.m_tConfirm == null)
                    {
                        string info = "情報料として" + CommonFunctions.ReplaceZenkakuNum2(infocost.ToString()) + "円を頂きますけどいいですか？";
                        this.m_tConfirm = new Confirm("支払う？" + info, "いいよ", "やっぱやめる", string.Empty);
                        this.m_tConfirm.PivotAlign = UIWidget.Pivot.Left;
                    }
                    this.m_tConfirm.Move();
                    // When the number was already bought, this branch runs on the first call,
                    // before the player answers.
                    if (this.m_tConfirm.IsEnd || isKaiwaAppended)
                    {
                        // IsNo of 1 is the second choice, declining to pay; the menu returns with
                        // the opening greeting.
                        if (!isKaiwaAppended && this.m_tConfirm.IsNo == 1)
                        {
                            this.m_eShopAya = E_SHOPAYA.E_NORMAL;
                            this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message0"), 0);
                        }
                        else
                        {
                            if (!isKaiwaAppended)
                            {
                                // Money drops by the price read again from the table, for example
                                // 800 - 500 = 300.
                                Global.GetInstance().m_Savedata.Money -= CommonFunctions.IntParse(m_dataContent.GetData(Global.GetInstance().m_Savedata.m_dwDayInfoNO.ToString(), "お金"));
                            }
                            // Recording the number here is what makes isKaiwaAppended true on
                            // later requests.
                            Global.GetInstance().m_Savedata.AyaInfoList.Add(Global.GetInstance().m_Savedata.m_dwDayInfoNO);
                            // The info text from the table is shown first, and the closing line is
                            // appended after it.
                            this.m_tMessage.SetScript(m_dataContent.GetData(Global.GetInstance().m_Savedata.m_dwDayInfoNO.ToString(), "会話内容"), 0);
                            m_tMessage.AppendScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message2"));
                            this.m_eShopAya = E_SHOPAYA.E_NORMAL;
                        }
                        this.m_tConfirm = null;
                    }
                }
                else
                {
                    // Not enough money and not bought before: a fixed line is shown and nothing is
                    // charged.
                    this.m_tMessage.SetScript(SerihuManager.GetShopSerihu(this.GetPlaceName(), "Message4"), 0);
                    this.m_eShopAya = E_SHOPAYA.E_NORMAL;
                }
            }
        }

        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw()
        {
            // Background, person and money are drawn on every call, followed by either the running
            // message or, once it ends, the content for the state.
            this.DrawBackground();
            this.DrawPerson();
            CommonFunctions.DrawHavingMoney();
            if (this.m_tMessage.IsEnd())
            {
                this.DrawContent();
                return;
            }
            this.m_tMessage.Draw();
        }

        /// <summary>
        /// DrawContent
        /// </summary>
        protected override void DrawContent()
        {
            // In the menu state a still-running message takes priority over the menu. States other
            // than the menu and the confirm step draw nothing here.
            switch (this.m_eShopAya)
            {
                case E_SHOPAYA.E_NORMAL:
                    if (this.m_tMessage != null && !this.m_tMessage.IsEnd())
                    {
                        this.m_tMessage.Draw();
                        return;
                    }
                    if (this.m_t1stBox != null)
                    {
                        this.m_t1stBox.Draw();
                        return;
                    }
                    break;
                case E_SHOPAYA.E_TALK_CONFIRM:
                    if (this.m_tConfirm != null)
                    {
                        this.m_tConfirm.Draw();
                        return;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// GetPlaceName
        /// </summary>
        /// <returns></returns>
        protected override string GetPlaceName()
        {
            // This key selects which block of lines SerihuManager.GetShopSerihu returns for this
            // shop.
            return "文";
        }
    }
}
