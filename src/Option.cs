/*
 * Runs an options screen of six rows, each backed by a CommandBox, that reads and writes
 * Global.setting3. Move is called repeatedly and handles one state at a time in a fixed priority.
 * An open Confirm dialog comes first, then an open key-config screen, then cancel, then normal row
 * input. UpdateSetting copies every row's selection back into the settings by list position, so
 * the order rows are added in the constructor is fixed. Draw follows the same priority so that
 * only the active state is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class Option
    {
        /// <summary>
        /// Index of the focused row, used to pick the row in Move.
        /// </summary>
        int m_dwRow;
        int m_dwValue;
        List<CommandBox> m_vtCommandBoxList;
        KeyConfig m_keyConfig;
        /// <summary>
        /// Selection of row 3: 0 opens KeyConfig and any other value opens KeyboardConfig. It
        /// starts at 0 and is only updated through UpdateSetting.
        /// </summary>
        int m_dwJoyOrKey;
        bool m_isEnd = false;
        Confirm m_tConfirm;

        public bool IsEnd
        {
            get {
                // A cancel sets m_isEnd only while no key-config screen is open, so this mainly
                // guards against a screen that is still running.
                if (m_isEnd && m_keyConfig == null) return true;
                return false;
            }
        }
        public Option()
        {
            List<CommandItem> l_voice = new List<CommandItem>
            {
                new CommandItem ("小"),
                new CommandItem ("大"),
            };
            List<CommandItem> kirikae = new List<CommandItem>
            {
                new CommandItem ("オフ"),
                new CommandItem ("オン"),
            };
            List<CommandItem> kurikae3 = new List<CommandItem>
            {
                new CommandItem ("オフ"),
                new CommandItem ("オン"),
                new CommandItem ("カラー"),
            };
            List<CommandItem> joy = new List<CommandItem>
            {
                new CommandItem ("ジョイパッド"),
                new CommandItem ("キーボード"),
            };
            List<CommandItem> menu = new List<CommandItem>
            {
                new CommandItem ("有効"),
                new CommandItem ("無効"),
            };
            List<CommandItem> menu_action = new List<CommandItem>
            {
                new CommandItem ("手動"),
                new CommandItem ("自動"),
                new CommandItem ("速い"),
            };

            m_vtCommandBoxList = new List<CommandBox>();
            // Rows 0–3 start from the saved settings, except row 3, which starts from m_dwJoyOrKey
            // (0 on construction).
            m_vtCommandBoxList.Add(new CommandBoxSystem("メッセージ", Screen.width / 2, 130, Global.setting3.MessageWait, menu_action));
            m_vtCommandBoxList.Add(new CommandBoxSystem("全画面", Screen.width / 2, 160, Global.setting3.IsFullScreen, kirikae));
            m_vtCommandBoxList.Add(new CommandBoxSystem("キーボード操作", Screen.width / 2, 190, Global.setting3.IsKeyboardDisable, menu));
            m_vtCommandBoxList.Add(new CommandBoxSystem("キーコンフィグ", Screen.width / 2, 220, m_dwJoyOrKey, joy));

            // Only the four rows added so far get left alignment; the two gauge rows added below
            // keep their own pivot.
            m_vtCommandBoxList.ForEach(c => { c.PivotAlign = UIWidget.Pivot.Left; });

            // Rows 4 and 5 are gauges; their selected count becomes the volume value stored in
            // UpdateSetting.
            m_vtCommandBoxList.Add(new CommandBoxGage("ＢＧМ音量", Screen.width / 2, 310, Global.setting3.BGMVolumn, 100, l_voice));
            m_vtCommandBoxList.Add(new CommandBoxGage("効果音音量", Screen.width / 2, 340, Global.setting3.KOUKAON, 100, l_voice));
        }
        public void Move()
        {
            if (m_isEnd)
            {
                return; 
            }
            if (this.m_tConfirm != null)
            {
                m_tConfirm.Move();
                if (m_tConfirm.IsEnd)
                {
                    // IsNo == 0 accepts the warning and stores row 2's new value. Any other answer
                    // puts row 2 back to 0 before the dialog is discarded, so the setting is left
                    // unchanged.
                    if (m_tConfirm.IsNo == 0)
                    {
                        this.UpdateSetting();
                    }
                    else
                    {
                        this.m_vtCommandBoxList[2].SetSelectedCnt(0);
                    }
                    m_tConfirm = null;
                }
            }
            else if (m_keyConfig != null)
            {
                this.m_keyConfig.Move();
                if (m_keyConfig.IsEnd)
                {
                    m_keyConfig = null;
                }
            }
            else if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                m_isEnd = true;
            }
            else
            {
                int prevRow = m_dwRow;
                CommonFunctions.NumUpLoop(ref m_dwRow, m_vtCommandBoxList.Count);
                // Every row is cast to CommandBoxSystem here, including the gauge rows, and only
                // the focused row is made active before its Move runs.
                m_vtCommandBoxList.ForEach(com =>
                    ((CommandBoxSystem)com).SetActive(false));
                ((CommandBoxSystem)m_vtCommandBoxList[m_dwRow]).SetActive(true);
                string sResult = m_vtCommandBoxList[m_dwRow].Move();

                if (m_dwRow == 3)
                {
                    if (InputKey.IsButton0Down)
                    {
                        Global.GetInstance().AudioSound.PlayAsSE("決定", true);
                        // Settings are stored before the screen is chosen so that m_dwJoyOrKey
                        // reflects the row-3 choice just made.
                        UpdateSetting();
                        if (m_keyConfig == null)
                        {
                            if (m_dwJoyOrKey == 0)
                            {
                                m_keyConfig = new KeyConfig();
                            }
                            else
                            {
                                m_keyConfig = new KeyboardConfig();
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(sResult) || InputKey.IsLeftDown || InputKey.IsRightDown)
                {
                    // Choosing the second item of row 2 (disable keyboard) is held back behind a
                    // Confirm dialog. Every other change is stored at once.
                    if (m_dwRow == 2 && m_vtCommandBoxList[2].GetSelectedCnt() == 1)
                    {
                        m_tConfirm = new Confirm("全てのキーボード操作を無効にします。\n操作にはジョイパッドなどが必要になります\n(通常は無効にしないで下さい)", string.Empty);
                    }
                    else
                    {
                        this.UpdateSetting();

                        if (m_dwRow == 5)
                        {
                            // Row 5 plays a sample sound after the volume has been stored, so the
                            // new level can be heard.
                            Global.GetInstance().AudioSound.PlayAsSE("アップ", true);
                        }
                        else if (m_dwRow == 1)
                        {
                            // Row 1's new value is applied to the window at once through
                            // SetGamenSize.
                            SetGamenSize();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads all six rows by position, so every row must exist in the constructor's order. Row
        /// 3 goes to a field here rather than to Global.setting3.
        /// </summary>
        protected void UpdateSetting()
        {
            Global.setting3.MessageWait = m_vtCommandBoxList[0].GetSelectedCnt();
            Global.setting3.IsFullScreen = m_vtCommandBoxList[1].GetSelectedCnt();
            Global.setting3.IsKeyboardDisable = m_vtCommandBoxList[2].GetSelectedCnt();
            m_dwJoyOrKey = m_vtCommandBoxList[3].GetSelectedCnt();
            Global.setting3.BGMVolumn = m_vtCommandBoxList[4].GetSelectedCnt();
            Global.setting3.KOUKAON = m_vtCommandBoxList[5].GetSelectedCnt();
            SetSoundVolumn();

        }
        static public void SetSoundVolumn()
        {
            // Only the BGM volume is applied here, scaled by 1/300: a stored value of 100 gives
            // 0.333.
            Global.GetInstance().AudioSound.SetBGMVolumn(Global.setting3.BGMVolumn / 300f);
        }
        static public void SetGamenSize()
        {
            // Values other than 0 and 1 leave the resolution as it is.
            switch (Global.setting3.IsFullScreen)
            {
                case 0:
                    Screen.SetResolution(800, 600, false);
                    break;
                case 1:
                    Screen.SetResolution(800, 600, true);
                    break;
            }
        }
        public void Draw()
        {
            if (m_tConfirm != null)
            {
                this.m_tConfirm.Draw();
                // The background is drawn while the dialog is open; the rows themselves are not
                // drawn.
                NGUI2D.DrawUITextureAsBackground("環境設定back", "黒",true, 1f, -5);
            }
            else if (m_keyConfig != null)
            {
                // The key-config screen draws alone, with neither the background nor the rows.
                this.m_keyConfig.Draw();
            }
            else
            {
                NGUI2D.DrawUITextureAsBackground("環境設定back", "黒",true, 1f, -5);
                NGUI2D.DrawUILabel("環境設定", new Rect(Screen.width / 2 - 150, 20, 300, 50), "環境設定",true);
                m_vtCommandBoxList.ForEach(com => com.Draw());
            }
        }
    }
}
