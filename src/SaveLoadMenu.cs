/*
 * Shows one page of ten save slots, lets the player pick one, and then either writes the current
 * game to that slot's file or loads the slot's data into the global save. It reports through IsEnd
 * and IsCancel when it is done. InitSaveData reads the page's files through Load and builds the
 * command list. Update runs once a frame in one of three modes: a finished-save message, a pending
 * confirm, or the slot list with paging and slot choice. Save and the confirm path both write
 * through SaveDone, and Load reads back through SaveDataBinder, which limits which types a file
 * may name. The slot last picked for saving is kept in Global.setting3, so the next menu reopens
 * on that page and row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Assets._PlayerScript
{
    class SaveLoadMenu
    {
        /// <summary>
        /// Chooses the mode: true replaces the global save with the picked slot, false writes the
        /// global save into it.
        /// </summary>
        bool m_isLoad = false;
        bool m_isEnd = false;
        /// <summary>
        /// Upper bound passed to NumUp when the page changes; the lower bound given is 0.
        /// </summary>
        int m_dwMaxPage = 19;
        /// <summary>
        /// Slots per page; slot number n sits on page n / 10 at row n % 10 (see GetSaveNum and
        /// Save).
        /// </summary>
        int m_dwMaxItems = 10;
        int m_dwPage = 0;
        /// <summary>
        /// Name of the character whose lines frame every prompt; it is picked once per menu in the
        /// constructor.
        /// </summary>
        string m_sSerihuName = string.Empty;

        bool m_isCancel;
        Confirm m_tSaveConfitm = null;
        MessageDisp m_tMessageDisp = null;
        /// <summary>
        /// One entry per on-screen row, in row order; null means that slot's file is absent.
        /// </summary>
        List<SaveData> m_tSaveDataList = new List<SaveData>();
        SaveLoadCommandBox m_tSaveLoadCommand = null;
        /// <summary>
        /// Row indices of the line table whose "セーブ文言" column holds "○"; one of them is drawn at
        /// random.
        /// </summary>
        List<int> m_vtSerihuChara = new List<int>();

        /// <summary>
        /// Reopens on the page last saved to, and InitSaveData then restores the row. The character
        /// name must be set before InitSaveData or any prompt is built.
        /// </summary>
        public SaveLoadMenu(bool isLoad = false) { 
            m_dwPage = Global.setting3.LastSavePage;
            m_isLoad = isLoad;
            m_vtSerihuChara = SerihuManager.CharaSerihuDataContent.GetRowsByColomn("セーブ文言", new List<string> { "○" });
            this.m_sSerihuName = SerihuManager.CharaSerihuDataContent.GetData(m_vtSerihuChara[UnityEngine.Random.Range(0, m_vtSerihuChara.Count)], "名前");

            InitSaveData();
        }

        /// <summary>
        /// Called again on each page change, so files are read from disk again and the cursor goes
        /// back to the remembered row each time.
        /// </summary>
        protected void InitSaveData()
        {
            m_tSaveDataList = new List<SaveData>();
            for (int i = 1; i <= m_dwMaxItems; i++)
            {
                // Row i-1 maps to slot GetSaveNum(i-1): page 2 with i = 3 gives slot 22, file
                // data_23.dat.
                var data = Load(GetSaveNum(i - 1));
                m_tSaveDataList.Add(data);
            }

            List<CommandItem> cmds = new List<CommandItem>();

            for (int i = 1; i <= m_dwMaxItems; i++)
            {
                string s = string.Empty;
                // The label uses GetSaveNum(i) rather than i-1, so it shows the 1-based number
                // matching the file name: page 2 with i = 3 prints "023 ." for data_23.dat.
                s += GetSaveNum(i).ToString("000") + " .";
                if (m_tSaveDataList[i - 1]!= null)
                {
                    s+= m_tSaveDataList[i - 1].m_saveDatetime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    s += "----/--/-- --:--:--";
                }
                cmds.Add(new CommandItem(s));
            }
            m_tSaveLoadCommand = new SaveLoadCommandBox(cmds);
            // The remembered row is applied on whichever page is shown, including after paging.
            m_tSaveLoadCommand.SetSelectedCnt(0, Global.setting3.LastSaveCnt);
        }

        /// <summary>
        /// Converts a row on the current page to a 0-based slot number: page 2, row 4 gives 24.
        /// </summary>
        protected int GetSaveNum(int cnt)
        {
            return m_dwPage * m_dwMaxItems + cnt;
        }

        public bool IsCancel()
        {
            return m_isCancel;
        }
        public bool IsEnd()
        {
            // Waits for the saved-message to finish, so the caller does not close the menu while
            // it is still on screen.
            return (this.m_isEnd || this.m_isCancel) && this.m_tMessageDisp == null;
        }
        public bool IsLoad()
        {
            return m_isLoad;
        }

        /// <summary>
        /// The branches are checked in order, so an open message blocks the confirm, and both block
        /// the list.
        /// </summary>
        public void Update()
        {
            if (m_tMessageDisp != null)
            {
                this.m_tMessageDisp.Move(true);
                if (this.m_tMessageDisp.IsEnd())
                {
                    m_tMessageDisp = null;
                }
                else
                {
                    this.m_tMessageDisp.Draw();
                }
            }
            else if (this.m_tSaveConfitm != null && !m_tSaveConfitm.IsEnd)
            {
                // Entered only while a confirm is still open. After it ends with go-ahead it stays
                // set but ended, so later frames fall through to the list, where m_isEnd keeps it
                // from taking input.
                m_tSaveConfitm.Move();
                if (m_tSaveConfitm.IsEnd)
                {
                    // A value of 0 goes ahead with the save or load; any other value drops the
                    // confirm and the list takes input again.
                    if (m_tSaveConfitm.IsNo == 0)
                    {
                        if (!m_isLoad)
                        {
                            // The time is stamped and the image list set just before writing, as
                            // in Save's direct path, so the file carries the time of this
                            // overwrite.
                            Global.GetInstance().m_Savedata.m_saveDatetime = DateTime.Now;
                            Global.GetInstance().m_Savedata.SetImageObjList();
                            // The slot is taken from the current row again, since Save only opened
                            // the confirm.
                            SaveDone(SavePath(GetSaveNum(m_tSaveLoadCommand.GetSelectedCnt())), Global.GetInstance().m_Savedata);
                        }
                        else
                        {
                            if (FieldBehaviourScript.Instance != null)
                            {
                                // Lets the field scene prepare before the global save is replaced;
                                // this is skipped when no field instance exists.
                                FieldBehaviourScript.Instance.PrepareLoad();
                            }
                            Global.GetInstance().m_Savedata = m_tSaveDataList[m_tSaveLoadCommand.GetSelectedCnt()];
                        }

                        this.m_isEnd = true;
                    }
                    else
                    {
                        m_tSaveConfitm = null;
                    }
                }
                else
                {
                    this.m_tSaveConfitm.Draw();
                }
            }
            else
            {
                NGUI2D.DrawUITexture("saveback", new Rect(0, 0, Screen.width, Screen.height), "セーブ画面", true, 0.9f, -2);
                if (InputKey.IsButtonRDown)
                {
                    // R and L move one page and reload it, and InitSaveData resets the row pick.
                    CommonFunctions.NumUp(ref m_dwPage, 1, 0, m_dwMaxPage, true);
                    InitSaveData();
                }
                else if (InputKey.IsButtonLDown)
                {
                    CommonFunctions.NumUp(ref m_dwPage, -1, 0, m_dwMaxPage, true);
                    InitSaveData();
                }
                else if(m_tSaveLoadCommand != null)
                {
                    // Read before Move so DrawContent still has a row when m_isEnd skips input,
                    // then read again after Move to follow the cursor.
                    int cnt = m_tSaveLoadCommand.GetSelectedCnt();
                    if (!m_isEnd)
                    {
                        m_tSaveLoadCommand.Move();
                        cnt = m_tSaveLoadCommand.GetSelectedCnt();
                        if (InputKey.IsButton0Down)
                        {
                            if (m_isLoad)
                            {
                                if (m_tSaveDataList[cnt] != null)
                                {
                                    // A confirm is only asked from the load menu state; loading
                                    // from any other state swaps the save in at once and skips
                                    // PrepareLoad.
                                    if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eLoadMenu)
                                    {
                                        // "X" in the line is replaced with the 1-based slot number
                                        // passed through ReplaceZenkakuNum2: page 1, row 4 is slot
                                        // 14, shown as 15.
                                        this.m_tSaveConfitm = new Confirm(
                                            "*RHT " + this.m_sSerihuName + "\r\n" + SerihuManager.CharaSerihuDataContent.GetData(m_sSerihuName, "ロード確認").Replace("X", CommonFunctions.ReplaceZenkakuNum2((this.GetSaveNum(cnt) + 1).ToString())) ,
                                                new List<string> { "おっけー", "やっぱやめる" }, string.Empty);
                                    }
                                    else
                                    {
                                        Global.GetInstance().m_Savedata = m_tSaveDataList[m_tSaveLoadCommand.GetSelectedCnt()];
                                        this.m_isEnd = true;
                                    }
                                }
                                else
                                {
                                    // An empty slot only shows a message, and the menu stays open.
                                    MainScript.Instance.SetMessage("*RHT " + this.m_sSerihuName + "\r\n" + SerihuManager.CharaSerihuDataContent.GetData(m_sSerihuName, "ロードデータなし").Replace("X", CommonFunctions.ReplaceZenkakuNum2((this.GetSaveNum(cnt) + 1).ToString())));
                                }
                            }
                            else
                            {
                                // Save decides between an overwrite confirm and an immediate
                                // write.
                                this.Save(GetSaveNum(cnt), Global.GetInstance().m_Savedata);
                            }
                        }
                        else if (InputKey.IsButton1Down)
                        {
                            Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                            // Cancel sets both flags, so IsEnd turns true and IsCancel tells the
                            // caller nothing was saved or loaded.
                            m_isCancel = true;
                            this.m_isEnd = true;
                        }
                    }
                    m_tSaveLoadCommand.Draw();
                    DrawContent(cnt);
                }
                
            }

        }

        /// <summary>
        /// Reads only from the slot's SaveData, not from the running game, so it previews what
        /// loading would bring back.
        /// </summary>
        private void DrawContent(int cnt)
        {
            SaveData data = m_tSaveDataList[cnt];
            if (data != null)
            {
                var baserect = new Rect(Screen.width / 2 + 30, 50, 200, 50);
                string str = string.Empty;
                // Months group into seasons by threes starting at December: 12–2 winter, 3–5
                // spring, 6–8 summer, 9–11 autumn; month 7 gives "夏".
                switch(data.m_datetime.Month){
                    case 12:
                    case 1:
                    case 2:
                        str = "冬";
                        break;
                    case 3:
                    case 4:
                    case 5:
                        str = "春";
                        break;
                    case 6:
                    case 7:
                    case 8:
                        str = "夏";
                        break;
                    case 9:
                    case 10:
                    case 11:
                        str = "秋";
                        break;
                    default:
                        str = "不明";
                        break;

                }
                NGUI2D.DrawUILabel("sd1", baserect, CommonFunctions.ReplaceZenkakuNum2(data.PassedYear.ToString()) + "年目 " + str, 30, Color.white);

                // The stats below come from this one character's entry, and its KeyName is
                // appended to every label id.
                PersonData pd = data.m_charadata["幽香"];
                var pdrect = new Rect(Screen.width / 2 + 20, 80, 300, 150);
                // Each stat draws a black caption and a right-pivoted white value into the same
                // rect.
                NGUI2D.DrawUILabel("nissuu1" + pd.KeyName, pdrect, "日数", 24, Color.black);
                NGUI2D.DrawUILabel("nissuu" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(data.m_dwDayCnt.ToString()) + "日目", 24, Color.white, UIWidget.Pivot.Right);
                pdrect.y += 30;
                NGUI2D.DrawUILabel("money5" + pd.KeyName, pdrect, "お金", 24, Color.black);
                NGUI2D.DrawUILabel("money" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(data.Money.ToString()) + "円", 24, Color.white, UIWidget.Pivot.Right);
                pdrect.y += 30;
                // The caption is narrowed to 250 for this row only, then the width is reset to 300
                // for the value.
                pdrect.width = 250;
                NGUI2D.DrawUILabel("体調" + pd.KeyName, pdrect, "体調", 24, Color.black);
                pdrect.width = 300;
                NGUI2D.DrawUILabel("体調2" + pd.KeyName, pdrect, pd.GetTaichouStr(), 24, pd.GetTaichouColor(), UIWidget.Pivot.Right);
                pdrect.width = 300;
                pdrect.y += 25;
                NGUI2D.DrawUILabel("じょうろの水" + pd.KeyName, pdrect, "じょうろの水", 24, Color.black);
                NGUI2D.DrawUILabel("じょうろの水2" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(data.WaterCnt().ToString()) + "マス分", 24, Color.white, UIWidget.Pivot.Right);

                pdrect.y += 30;
                pdrect.width = 300;
                NGUI2D.DrawUILabel("money1" + pd.KeyName, pdrect, "今月の収入", 24, Color.black);
                NGUI2D.DrawUILabel("money2" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(data.ThisMonthShuunyuu.ToString()) + "円", 24, Color.white, UIWidget.Pivot.Right);
                pdrect.y += 25;
                NGUI2D.DrawUILabel("money3" + pd.KeyName, pdrect, "今月の支出", 24, Color.black);
                NGUI2D.DrawUILabel("money4" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(data.ThisMonthSishutsu.ToString()) + "円", 24, Color.white, UIWidget.Pivot.Right);
                // Leaves a 110-pixel gap before the totals: rows sit at y 80, 110, 140, 165, 195,
                // 220, then 330, 360, 390 and 420.
                pdrect.y += 100;
                pdrect = new Rect(pdrect.x, pdrect.y + 10, 300, 25);
                NGUI2D.DrawUILabel("sagyou3" + pd.KeyName, pdrect, "今までの収穫量", 24, Color.black);
                NGUI2D.DrawUILabel("sagyou4" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(pd.ShuukakuNum.ToString()) , 24, Color.white, UIWidget.Pivot.Right);
                pdrect.y += 30;
                NGUI2D.DrawUILabel("sagyou5" + pd.KeyName, pdrect, "今までの耕作量", 24, Color.black);
                NGUI2D.DrawUILabel("sagyou6" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(pd.TagayasuNum.ToString()), 24, Color.white, UIWidget.Pivot.Right);

                pdrect.y += 30;
                NGUI2D.DrawUILabel("sagyou7" + pd.KeyName, pdrect, "今月の収穫量", 24, Color.black);
                NGUI2D.DrawUILabel("sagyou8" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(pd.ThisMonthShuukakuNum.ToString()), 24, Color.white, UIWidget.Pivot.Right);
                pdrect.y += 30;
                NGUI2D.DrawUILabel("sagyou9" + pd.KeyName, pdrect, "今月の耕作量", 24, Color.black);
                NGUI2D.DrawUILabel("sagyou10" + pd.KeyName, pdrect, CommonFunctions.ReplaceZenkakuNum2(pd.ThisMonthTagayasuNum.ToString()), 24, Color.white, UIWidget.Pivot.Right);
            }
        }

        /// <summary>
        /// Slot numbers are 0-based but file names are 1-based: slot 0 is savedata/data_1.dat,
        /// relative to the working directory.
        /// </summary>
        protected static string SavePath(int dwSaveNum)
        {
            return "savedata/data_" + (dwSaveNum + 1).ToString() + ".dat";
        }

        protected void Save(int dwSaveNum, System.Object targetObj)
        {
            // The remembered page and row are written before the overwrite check, so they change
            // even if the player then declines. Slot 23 stores row 3, page 2.
            Global.setting3.LastSaveCnt = dwSaveNum % m_dwMaxItems;
            Global.setting3.LastSavePage = dwSaveNum / m_dwMaxItems;
            Setting3Save.Save();
            string sPath = SavePath(dwSaveNum);
            // Creates the save folder on first use.
            if (!Directory.Exists(Path.GetDirectoryName(sPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            }
            // An existing file needs a confirm, which Update finishes; a new file is written at
            // once and the menu ends.
            if (File.Exists(sPath))
            {
                this.m_tSaveConfitm = new Confirm("*RHT " + this.m_sSerihuName + "\r\n" + SerihuManager.CharaSerihuDataContent.GetData(m_sSerihuName, "セーブ確認"
                    ).Replace("X", CommonFunctions.ReplaceZenkakuNum2((dwSaveNum + 1).ToString()).ToString()),
                        new List<string> { "おっけー", "やっぱやめる" }, string.Empty);
            }
            else
            {
                Global.GetInstance().m_Savedata.m_saveDatetime = DateTime.Now;
                Global.GetInstance().m_Savedata.SetImageObjList();
                SaveDone(sPath, targetObj);
                this.m_isEnd = true;
            }
        }
        protected void SaveDone(string sPath, System.Object targetObj)
        {
            // FileMode.Create replaces any earlier contents of the slot file.
            using (FileStream fs = new FileStream(sPath, FileMode.Create, FileAccess.Write))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, targetObj);
                // The message is created only after Serialize returns, so a failed write throws
                // before any success message is set.
                m_tMessageDisp = new MessageDisp("*RHT " + this.m_sSerihuName + "\r\n" + SerihuManager.CharaSerihuDataContent.GetData(m_sSerihuName, "セーブ"), false, false);
            }
        }
        /// <summary>
        /// Returns null when the slot file is absent; read and binder errors are not caught here
        /// and reach the caller.
        /// </summary>
        protected SaveData Load(int dwSaveNum)
        {
            SaveData data = null;
            string sPath = SavePath(dwSaveNum);
            if (File.Exists(sPath))
            {
                using (FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder is set before Deserialize so that each type named in the stream
                    // goes through BindToType.
                    bf.Binder = new SaveDataBinder();
                    data = (SaveData)bf.Deserialize(fs);
                }
            }
            return data;
        }



    }

    /// <summary>
    /// Lets a save file name only the types a save holds: the game's own serializable classes,
    /// and primitives, strings, dates, lists and dictionaries of them (with the dictionaries'
    /// default comparer). Any other type throws.
    /// </summary>
    class SaveDataBinder : SerializationBinder
    {
        static readonly Assembly m_gameAssembly = typeof(SaveData).Assembly;
        /// <summary>
        /// The comparer's generic class is taken from the live default comparer rather than named,
        /// so it matches the class this runtime uses.
        /// </summary>
        static readonly List<Type> m_vtCollections = new List<Type> { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
            EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the game's assembly and the framework's core one are looked in; no other is loaded.
            Type type = Type.GetType(typeName + ", " + assemblyName,
                a => a.Name == m_gameAssembly.GetName().Name ? m_gameAssembly : a.Name == "mscorlib" ? typeof(object).Assembly : null, null, false);
            // throwOnError is false, so an unresolvable name comes back as null and is reported
            // with the same exception as a refused type.
            if (type == null || !IsSaveType(type))
            {
                throw new SerializationException("not a save data type: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Checks recursively: arrays by element type, generics by their definition and by each
        /// argument. Dictionary&lt;string, List&lt;int&gt;&gt; passes because Dictionary&lt;,&gt;
        /// and List&lt;&gt; are listed and string and int pass; a List of a non-serializable game
        /// class fails.
        /// </summary>
        static bool IsSaveType(Type type)
        {
            if (type.IsArray)
            {
                return IsSaveType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return m_vtCollections.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsSaveType);
            }
            // Apart from primitives, string and DateTime, a type passes only if it comes from the
            // game assembly and is marked serializable.
            return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)
                || (type.Assembly == m_gameAssembly && type.IsSerializable);
        }
    }
}
