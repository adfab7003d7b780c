//
//    ShopNakama.cs
//      仲間交流ウインドウ用イベント。

namespace Assets._PlayerScript
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;
    
    /// <summary>
    /// 仲間交流ウインドウ用イベント
    /// </summary>
    public class ShopNakama : ScriptEvent
    {
        #region フィールド
        /// <summary>仲間交流画面の状態</summary>
        EShopNakama m_eNakamaState = EShopNakama.E_CHOICE_NAKAMA;
        /// <summary>画面終了したのかどうか</summary>
        bool m_isEnd = false;
        /// <summary>新規追加の仲間の名前</summary>
        string m_newNakama = string.Empty;
        /// <summary>仲間交流のみのコマンドボックス</summary>
        CommandBox m_tCommand = null;
        /// <summary>採掘を選んだ時に場所を選ぶコマンドボックス</summary>
        CommandBox m_tPlaceCommand = null;
        /// <summary>選択した仲間に了承を求める確認ダイアログ</summary>
        Confirm m_tConfirm = null;
        /// <summary>メッセージウインドウ</summary>
        MessageDisp m_tMessageDisp = null;
        /// <summary>採掘の場所</summary>
        string m_sPlace = string.Empty;
        /// <summary>仲間が手伝う日にち</summary>
        int m_daynum = 1;
        #endregion
        
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sNamaka">仲間の名前</param>
        public ShopNakama(string sNamaka, bool isSuccess)
        {
            // The name is used for the dialogue lines, the help records and the affection update.
            m_newNakama = sNamaka; //パーティの名前。

            // A refusal skips every menu: the state goes straight to the closing message with the
            // 断る line.
            if (!isSuccess)
            {
                StringBuilder sb = new StringBuilder();
                // The script has two lines: one starting with *CHT followed by the name, then the
                // character's line looked up by name and the tag.
                sb.AppendLine("*CHT " + m_newNakama);
                sb.AppendLine(SerihuManager.GetJustHanyouCharaSerihu(m_newNakama, "断る"));
                m_tMessageDisp = new MessageDisp(false);
                m_tMessageDisp.SetScript(sb.ToString());
                m_eNakamaState = EShopNakama.E_END_MESSAGE;
            }
            else
            {
                m_eNakamaState = EShopNakama.E_CHOICE_NAKAMA;
                // On acceptance, 5 is passed to AddKoukando for this character before the menu
                // opens.
                Global.GetInstance().m_Savedata.AddKoukando(m_newNakama,5);
            }
        }
        #endregion
        
        #region Draw救った人からのお手伝い関係
        /// <summary>
        /// 仲間交流のコマンドボックス
        /// </summary>
        protected void MoveChoiceNakama()
        {
            // The menu and its prompt are built on the first update, so Draw shows nothing in this
            // state until Update has run once.
            if (m_tCommand == null)
            {
                List<CommandItem> vtList = new List<CommandItem>();
                vtList.Add(new CommandItem("水やり"));
                vtList.Add(new CommandItem("収穫"));
                // 採掘 is offered only when at least one map from PlaceChoice.GetMapList also
                // appears in DropItemManager's map list. MoveChoicePlace relies on this to get a
                // non-empty list.
                if (PlaceChoice.GetMapList().Any(s => DropItemManager.Instance.MapList.Contains(s)))
                {
                    vtList.Add(new CommandItem("採掘"));
                }

                m_tCommand = new CommandBox(vtList);
                // The box moves to x 100, 50 pixels above screen center, and keeps the size Init
                // computed.
                m_tCommand.DispRect = new Rect(100, Screen.height / 2 - 50, m_tCommand.DispRect.width, m_tCommand.DispRect.height);
                m_tMessageDisp = new MessageDisp(true);
                m_tMessageDisp.SetShortMessage("何を頼もうかしら");
            }

            m_tCommand.Move();
            // The raw button is read here rather than Move's result, so the confirm press opens
            // the dialog on the same frame.
            if (InputKey.IsButton0Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("決定");
                // m_tCommand is kept, so returning from the dialog reuses the same box with its
                // cursor.
                m_eNakamaState = EShopNakama.E_NAKAMA_CONFIRM;
            }
        }

        /// <summary>
        /// 採掘場所を選択する場合の処理
        /// </summary>
        protected void MoveChoicePlace()
        {
            // The place box is built on first entry only, and the message window created in
            // MoveChoiceNakama gets the new prompt.
            if (m_tPlaceCommand == null)
            {
                m_tMessageDisp.SetShortMessage("どこに採掘をいってもらおうかしら");

                // This uses the same filter as the 採掘 condition, so the list holds at least one
                // place.
                List<CommandItem> vtList = PlaceChoice.GetMapList().Where(s => DropItemManager.Instance.MapList.Contains(s)).Select(s => new CommandItem(s)).ToList();
                m_tPlaceCommand = new CommandBox(vtList);
                m_tPlaceCommand.DispRect = new Rect(100, 100, m_tPlaceCommand.DispRect.width, m_tPlaceCommand.DispRect.height);
            }

            m_tPlaceCommand.Move();
            if (InputKey.IsButton0Down)
            {
                // The place is read first, then a help entry is recorded with work type
                // E_SAIKUTSU, m_daynum days and that place.
                m_sPlace = m_tPlaceCommand.GetSelectedItem().CommandStr;
                Global.GetInstance().AudioSound.PlayAsSE("決定");
                Global.GetInstance().m_Savedata.YouseiHelpList.Add(new YouseiHelp(m_newNakama, EYouseiWork.E_SAIKUTSU, m_daynum, m_sPlace));
                SetEndMessage();
            }
        }

        /// <summary>
        /// 頼むかどうかの確認枠
        /// </summary>
        protected void MoveConfirm()
        {
            if (m_tConfirm == null)
            {
                // The dialog is built on first entry, from the command chosen in the menu.
                m_tConfirm = new Confirm(m_tCommand.GetSelectedItem().CommandStr + "を頼むけどいい？", "いいよ", "やっぱダメ");
                m_tConfirm.SetRect(50f, Screen.height / 2);
            }

            m_tConfirm.Move();
            if (m_tConfirm.IsEnd)
            {
                // IsNo == 1 returns to the menu; any other ending counts as acceptance.
                if (m_tConfirm.IsNo == 1)
                {
                    m_eNakamaState = EShopNakama.E_CHOICE_NAKAMA;
                }
                else
                {
                    switch (m_tCommand.GetSelectedItem().CommandStr)
                    {
                        case "水やり":
                            // Watering and harvest are recorded at 太陽の畑 right away. Mining records
                            // nothing here and moves on to place selection.
                            Global.GetInstance().m_Savedata.YouseiHelpList.Add(new YouseiHelp(m_newNakama, EYouseiWork.E_WATER, m_daynum, "太陽の畑"));
                            break;
                        case "収穫":
                            Global.GetInstance().m_Savedata.YouseiHelpList.Add(new YouseiHelp(m_newNakama, EYouseiWork.E_SHUUKAKU, m_daynum, "太陽の畑"));
                            break;
                        case "採掘":
                            m_eNakamaState = EShopNakama.E_CHOICE_PLACE;
                            break;
                    }

                    // Mining must not end here, because its help entry is added later in
                    // MoveChoicePlace.
                    if (m_tCommand.GetSelectedItem().CommandStr != "採掘")
                    {
                        SetEndMessage();
                    }
                }
                // Clearing the dialog makes the next visit to this state build a fresh one.
                m_tConfirm = null;
            }
        }
        #endregion

        #region Draw共通処理
        /// <summary>
        /// 最後のメッセージセット
        /// </summary>
        protected void SetEndMessage()
        {
            // The prompt window is replaced by a script window with the 手伝う line, and the state
            // moves to the closing message.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("*CHT " + m_newNakama);
            sb.AppendLine(SerihuManager.GetJustHanyouCharaSerihu(m_newNakama, "手伝う"));
            m_tMessageDisp = new MessageDisp(false);
            m_tMessageDisp.SetScript(sb.ToString());
            m_eNakamaState = EShopNakama.E_END_MESSAGE;
        }
        /// <summary>
        /// This runs the closing script; once it ends, IsEnd reports true so the caller can close
        /// the event.
        /// </summary>
        protected void MoveMessage()
        {
            m_tMessageDisp.Move(true);
            if (m_tMessageDisp.IsEnd())
            {
                m_isEnd = true;
            }
        }
        #endregion

        #region その他
        /// <summary>
        /// 描画
        /// </summary>
        public override void Draw()
        {
            // Each state draws only the objects it has already built, so a frame drawn before the
            // first Update shows nothing.
            switch (m_eNakamaState)
            {
                case EShopNakama.E_CHOICE_NAKAMA:
                    if (m_tCommand != null)
                    {
                        m_tMessageDisp.Draw();
                        m_tCommand.Draw();
                    }

                    break;
                case EShopNakama.E_NAKAMA_CONFIRM:
                    if (m_tConfirm != null)
                    {
                        m_tConfirm.Draw();
                    }

                    break;
                case EShopNakama.E_CHOICE_PLACE:
                    if (m_tPlaceCommand != null)
                    {
                        // The message window is the one created in the menu state, now showing the
                        // place prompt.
                        m_tMessageDisp.Draw();
                        m_tPlaceCommand.Draw();
                    }
                    break;
                case EShopNakama.E_END_MESSAGE:
                    if (m_tMessageDisp != null)
                    {
                        m_tMessageDisp.Draw();
                    }

                    break;
            }
        }

        /// <summary>
        /// ウインドウが消せるかどうか？
        /// </summary>
        /// <returns>終了したかどうか
        /// falseで更新、trueで終了</returns>
        public override bool IsEnd()
        {
            // This stays false until MoveMessage sees the closing script end.
            return m_isEnd;
        }
        #endregion

        #region
        /// <summary>
        /// 場所名
        /// </summary>
        /// <returns>場所名</returns>
        protected override string GetPlaceName()
        {
            return "仲間選択";
        }
        #endregion

        #region Update
        /// <summary>
        /// 処理
        /// </summary>
        public override void Update()
        {
            // Each handler may change m_eNakamaState, and the new state's handler runs on the next
            // call.
            switch (m_eNakamaState)
            {
                case EShopNakama.E_CHOICE_NAKAMA:
                    MoveChoiceNakama();
                    break;
                case EShopNakama.E_NAKAMA_CONFIRM:
                    MoveConfirm();
                    break;
                case EShopNakama.E_CHOICE_PLACE:
                    MoveChoicePlace();
                    break;
                case EShopNakama.E_END_MESSAGE:
                    MoveMessage();
                    break;
            }
        }
        #endregion
    }
}
