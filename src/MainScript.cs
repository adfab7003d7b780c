/*
 * Drives the game's main loop as one Unity component. Update advances timers, fades and lighting,
 * runs one branch of a state machine keyed on the saved m_eState, and finally draws that state's
 * UI. Other code reaches it through the static Instance and starts messages, scripts, hints, menus
 * and scene fades with the Set* and EndStart methods. Those methods build a UI object, store the
 * state to return to in EndEstate and switch m_eState. The lazily built UI fields are shared
 * state: a null field means its state builds it next frame, and most branches set their field to
 * null on leaving. Start initializes data managers and NGUI, arms a fade-in and loads the first
 * scene, and OnGUI adds a debug panel.
 */
using UnityEngine;
using Assets._PlayerScript;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

// Unityオブジェクトで使用する場合、継承はMonoBehaviourのみ
public class MainScript : MonoBehaviour
{
	/// <summary>
	/// Copied into Application.targetFrameRate in Start. At the default 30, the 120-frame cycle of
	/// GenericUpDownCnt lasts four seconds.
	/// </summary>
	public int FPS = 30;
	/// <summary>
	/// Together with IsDebugPlay, picks the first scene loaded in Start: "s_fieldmap" only when
	/// this is false and IsDebugPlay is true, and "title" in every other case.
	/// </summary>
	public bool IsTitleStart = true;
	public bool IsDebugPlay = true;

    #region Debug用処理

    /// <summary>
    /// Text buffers for the debug panel in OnGUI. Each holds the raw typed text, which is parsed
    /// with CommonFunctions.IntParse only when its button is pressed.
    /// </summary>
    string sDebugEvent = string.Empty;
    string sYear = "1";
    string sMonth = "1";
	string sDay = "1";
	string addDay = "0";
	string nameText = string.Empty;
	string koukando = string.Empty;
	string sItem = string.Empty;

	void OnGUI()
    {
        // The panel is drawn only while the global debug value is positive. Buttons sit in
        // 30-pixel rows counted up from the bottom edge (30, 60, 90, 120), with their input fields
        // to the right.
        if (Global.G_dwDebug > 0)
        {
			sItem = GUI.TextArea(new Rect(400, Screen.height - 30, 200, 20), sItem);
			if(GUI.Button(new Rect(300, Screen.height - 30, 90, 20), "アイテム"))
			{
				// The typed text is passed unchanged as the item key to ItemManager.GetItem.
				Global.GetInstance().m_Savedata.AddItem(ItemManager.GetItem(sItem));
			}
			if(GUI.Button(new Rect(300, Screen.height - 60, 90, 20), "スキルアップ"))
			{
				// Each click calls LevelUp once on every skill in the manager's list.
				SkillManager.GetInstance().GetSkillList().Values.ToList().ForEach(v =>
					{
						v.LevelUp();
					});
			}
			sDebugEvent = GUI.TextArea(new Rect(100, Screen.height - 30, 200, 20), sDebugEvent);
            if (GUI.Button(new Rect(0, Screen.height - 30, 90, 20), "イベント"))
            {
                // The typed name is looked up first under Event/ and then under Scripts/ in the
                // debug data folder. An Event file runs as an event and also sets its numeric
                // flag, a Scripts file only runs, and when neither exists only the flag is set.
                string sFile = Global.DebugDataPath + "Event/" + sDebugEvent + ".txt";
                if (File.Exists(sFile))
				{
					// The current state is kept in EndEstate so that, when the message ends,
					// Update returns to the state the debug run interrupted.
					EndEstate = Global.GetInstance().m_Savedata.m_eState;
                    m_tMessageScript = new MessageDisp(sDebugEvent, true, true);
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;

                    int iEventCnt = CommonFunctions.IntParse(sDebugEvent);
                    Global.GetInstance().m_Savedata.SetEventFlg(iEventCnt, 1);
                } 
				else if(File.Exists(Global.DebugDataPath + "Scripts/" + sDebugEvent + ".txt"))
				{
					EndEstate = Global.GetInstance().m_Savedata.m_eState;
                    m_tMessageScript = new MessageDisp(sDebugEvent, true, false);
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
                }
				else
				{
					int iEventCnt = CommonFunctions.IntParse(sDebugEvent);
                    Global.GetInstance().m_Savedata.SetEventFlg(iEventCnt, 1);
                }
                // Cleared after every press, so the next press starts from an empty field.
                sDebugEvent = string.Empty;
            }

            sYear = GUI.TextArea(new Rect(100, Screen.height - 60, 50, 20), sYear);
            sMonth = GUI.TextArea(new Rect(170, Screen.height - 60, 50, 20), sMonth);
			sDay = GUI.TextArea(new Rect(240, Screen.height - 60, 50, 20), sDay);
            if (GUI.Button(new Rect(0, Screen.height - 60, 90, 20), "日付Skip"))
            {
				// DateTime's constructor throws ArgumentOutOfRangeException for an impossible date
				// such as month 13 or 31 February, so these three fields must form a valid
				// calendar date.
				Global.GetInstance().m_Savedata.m_datetime = new DateTime(CommonFunctions.IntParse(sYear), CommonFunctions.IntParse(sMonth), CommonFunctions.IntParse(sDay));
            }

			addDay = GUI.TextArea(new Rect(100, Screen.height - 90, 100, 20), addDay);
			if(GUI.Button(new Rect(0, Screen.height - 90, 90, 20), "日数経過"))
			{
				// Same kind of advance as SetDayOff, but with the typed day count. Update then
				// shows it and returns early each frame until it ends.
				m_tDataAdd = new DateAdd(CommonFunctions.IntParse(addDay), true, true, "お休み中･･････\r\n*END");
			}

			nameText = GUI.TextArea(new Rect(100, Screen.height - 120, 100, 20), nameText);
			koukando = GUI.TextArea(new Rect(210, Screen.height - 120, 30, 20), koukando);
			if(GUI.Button(new Rect(0, Screen.height - 120, 90, 20), "キャラ好感度"))
			{
				// Adds the typed amount to the affection value kept under the typed character
				// name.
				Global.GetInstance().m_Savedata.AddKoukando(nameText, CommonFunctions.IntParse(koukando));
			}
		}
    }

    #endregion

    /// <summary>
    /// Active UI objects. Most are created lazily by Update when their state is entered and set
    /// back to null when it is left, so null means "build it fresh next frame".
    /// </summary>
    MessageDisp m_tMessageScript;
    /// <summary>
    /// Shared by the field menu, house menu, tent choice and item-use states. Each branch that
    /// leaves one of those states sets it to null, so the next state builds its own box instead of
    /// reusing the previous one.
    /// </summary>
    CommandBox m_tMenuCommand;
    CommandBox m_tItemCommand;
    ItemScrollCommandBox m_tYouseiCommand;
    Confirm m_tRyouriCommand;
    ItemKindCommandBox m_tRyouriItemCommand;
    PlaceChoice m_placechoice;
    SaveLoadMenu m_tSaveLoadMenu;
    Option m_tOption;
    /// <summary>
    /// State written back to m_eState when the current message finishes. A stored value of
    /// m_eScript is turned into m_eEndProcess at that moment.
    /// </summary>
    E_STATE EndEstate;
    /// <summary>
    /// While non-null, Update runs only this display and returns before any other processing.
    /// </summary>
    SeasonProgress m_tSeasonDisp;
    Confirm m_tConfirm;
    ItemSeiri m_tItemSeiri;
    /// <summary>
    /// While non-null, Update shows this time advance and returns early. By then the light, hint,
    /// fade, effect, key and counter steps have already run that frame.
    /// </summary>
    DateAdd m_tDataAdd;

    public void SetSeasonProgress()
    {
        m_tSeasonDisp = new SeasonProgress();
    }

    #region フェード処理

    /// <summary>
    /// m_fadeOut takes priority in Update, and m_fadeIn advances only when no fade-out is pending.
    /// Each is set to null when it reports completion.
    /// </summary>
    public FadeInOutData m_fadeIn;
    public FadeInOutData m_fadeOut;

    #endregion

	#region その他処理

	public PlaceChoice PlaceChoiceOb { get { return m_placechoice; } set { m_placechoice = value; } }
    /// <summary>
    /// Frame counter incremented once per Update. It resets to 0 on reaching int.MaxValue, so the
    /// increment never overflows.
    /// </summary>
    public static int MainCnt = 0;
    HintMessage m_tHintMessage;

    public void SetHintMessage(string sMessage)
    {
        // An active hint is not replaced. The call is ignored until the current hint ends and
        // Update clears the field.
        if (m_tHintMessage == null)
        {
            m_tHintMessage = new HintMessage(sMessage);
        }
    }

    public void SetHintMas(List<Mas> masList, string sMessage)
    {
        // Unlike SetHintMessage, this always replaces any hint already showing.
        m_tHintMessage = new HintMessageMas(masList, sMessage);
    }

    #endregion

	#region メッセージ処理 + フィールド情報処理

	/// <summary>
	/// Every Set*Script and SetMessage method here follows one pattern: build a new MessageDisp,
	/// load or set its text, store the return state in EndEstate, then switch to m_eScript so
	/// Update drives the message.
	/// </summary>
	protected void SetEventScript(string event_file, E_STATE endState)
    {
        m_tMessageScript = new MessageDisp(false);
        m_tMessageScript.LoadFile("Event/" + event_file);
        EndEstate = endState;
        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
    }

    public void SetSerihuScript(PersonData person_data, string field_name, E_STATE endState)
    {
        bool bHitFlg = false;
        // 一旦適当設定
        var event_file = SerihuManager.GetSerihuFileName(person_data, field_name, ref bHitFlg);
        if (bHitFlg)
        {
            var event_id = CommonFunctions.IntParse(event_file);
            SetEventScript(event_file, endState);
        }
        else
        {
            // Without a matching Scripts resource, a short script is built inline: a "*CHT" line
            // with the person's KeyName, followed by that person's generic line from
            // SerihuManager.
            if (Global.GetInstance().IsExistResource("Scripts/" + event_file))
            {
                SetMessageScriptFile(event_file, endState);
            }
            else
            {
                // 台詞がないときの処理
                // とりあえず暫定設定
                SetMessage("*CHT " + person_data.KeyName + "\r\n" + SerihuManager.GetJustHanyouCharaSerihu(person_data.KeyName), endState);
            }
        }
    }

    public void SetMessageScriptFile(string sFile)
    {
        // Uses the current state as the end state, so play returns to where it was once the script
        // ends. If the current state is already m_eScript, Update turns it into m_eEndProcess.
        SetMessageScriptFile(sFile, Global.GetInstance().m_Savedata.m_eState);
    }

	public void SetMessageScriptFile(string sFile, E_STATE endState)
	{
		m_tMessageScript = new MessageDisp(false);
        m_tMessageScript.LoadFile("Scripts/" + sFile);
		EndEstate = endState;
        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
    }

    public void SetMessage(string message)
    {
        SetMessage(message, Global.GetInstance().m_Savedata.m_eState);
    }
	public void SetMessage(string message, E_STATE endState)
	{
		m_tMessageScript = new MessageDisp(false);
		// The script text is given directly rather than loaded from a file, with 0 as the second
		// argument.
		m_tMessageScript.SetScript(message, 0);
		EndEstate = endState;
		Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
	}

	/// <summary>
	/// Appends to the running message instead of replacing it, and creates one first if none
	/// exists. An endState of m_eScript keeps the stored EndEstate, so chained appends can pass
	/// m_eScript without losing the original return state.
	/// </summary>
	public void AddMessage(string message, E_STATE endState)
	{
		if (m_tMessageScript == null)
		{
			m_tMessageScript = new MessageDisp(false);
		}
		m_tMessageScript.AppendScript(message);
		if (endState != E_STATE.m_eScript)
		{
			EndEstate = endState;
		}
		Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
	}

	/// <summary>
	/// Same as SetMessageScriptFile, but the path is used as given, with no "Scripts/" prefix.
	/// </summary>
	public void SetMessageScript(string sFile, E_STATE endState)
	{
		m_tMessageScript = new MessageDisp(false);
		m_tMessageScript.LoadFile(sFile);
		EndEstate = endState;
		Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eScript;
	}

    #endregion

	/// <summary>
	/// Queues a one-day time advance with the rest message. Update shows it before its state
	/// dispatch each frame.
	/// </summary>
	public void SetDayOff()
	{
        m_tDataAdd = new DateAdd(1, true, true, "お休み中･･････\r\n*END");
    }

    #region コマンドメニュー処理

    public void SetMenuCommand()
	{
		// Entries are added in display order. "場所移動" appears only on outside maps, "お手伝い" only
		// when at least one helper exists, and "セーブ"/"ロード" only on the "太陽の畑" map. Update matches
		// the selection by these exact strings, so a renamed entry must be renamed there too.
		var list = new List<CommandItem>();
		if (FieldBehaviourScript.Instance.IsOutsideMap)
		{
			list.Add(new CommandItem("場所移動"));
		}
		list.Add(new CommandItem("アイテム"));
		list.Add(new CommandItem("ステータス"));
		if (Global.GetInstance().m_Savedata.YouseiHelpList.Count > 0)
		{
			list.Add(new CommandItem("お手伝い"));
		}
		list.Add(new CommandItem("オプション"));
		if (FieldBehaviourScript.Instance.MapName == "太陽の畑")
		{
			list.Add(new CommandItem("セーブ"));
			list.Add(new CommandItem("ロード"));
		}
		m_tMenuCommand = new MenuCommandBox(list, 1);
	}

    public void SetHouseCommand()
    {
        // Same pattern for the house. "出荷箱" appears only when the person carries shippable items,
        // and "お料理作る" and "外に出る" only when m_houseScale is above 0.
        var list = new List<CommandItem>();
		var person = MainPersonScript.Instance.GetPersonData();
		if (person.GetAllShukkaItems().Count > 0)
		{
			list.Add(new CommandItem("出荷箱"));
		}
        list.Add(new CommandItem("休息する"));
        if (Global.GetInstance().m_Savedata.m_houseScale > 0)
        {
            list.Add(new CommandItem("お料理作る"));
        }
        list.Add(new CommandItem("持ち物整理"));
        if (Global.GetInstance().m_Savedata.m_houseScale > 0)
        {
            list.Add(new CommandItem("外に出る"));
        }
        m_tMenuCommand = new MenuCommandBox(list, 1);
    }

    #endregion

	#region 摩訶不思議学習時間・速度調整

	/// <summary>
	/// Triangle wave over MainCnt with a 120-frame period, rising from 0 to 60 and falling back.
	/// For example, MainCnt 130 gives tmp 10 and returns 10, and MainCnt 90 gives tmp 90 and
	/// returns 120 - 90 = 30.
	/// </summary>
	public static int GenericUpDownCnt
	{
		get
		{
			var tmp = MainCnt % 120;
			if (tmp < 60)
			{
				return tmp;
			}
			else
			{
				return 120 - tmp;
			}
		}
	}

	#endregion

	/// <summary>
	/// Set in Awake. Other code, and Start itself, reach this component through it.
	/// </summary>
	public static MainScript Instance = null;

	void Awake ()
	{
        // Awake runs before Start, so Start can already use Instance.
        Instance = this;
	}

	void Start ()
	{
		// フレームレート設定
        Application.targetFrameRate = FPS;

        Cursor.visible = false;
        Screen.lockCursor = false;
        
        // Passes this object and each named scene object to CommonFunctions.SetDontDestory, each
        // with its own boolean flag.
        CommonFunctions.SetDontDestory(this.gameObject);
        CommonFunctions.SetDontDestory("Main Camera", true);
        CommonFunctions.SetDontDestory("koukaObjects", true);
        CommonFunctions.SetDontDestory("MainScriptObject", true);
        CommonFunctions.SetDontDestory("MainPerson", false);
        CommonFunctions.SetDontDestory("BasePerson", false);
        CommonFunctions.SetDontDestory("People", true);
        CommonFunctions.SetDontDestory("Canvas", true);
        CommonFunctions.SetDontDestory("EffectObjects", false);
        CommonFunctions.SetDontDestory("groundcube", true);
        CommonFunctions.SetDontDestory("MapObject", true);
        CommonFunctions.SetDontDestory("EmptyFolder", true);
		CommonFunctions.SetDontDestory("MainPlaneTip", false);

		#region データの初期化

		// The item, equipment and shop managers are initialized before Global.
		// Global.GetInstance() is used in this method only after Global.Initialize(), and the save
		// data is initialized after the settings load.
		ItemManager.Initialize();
		EquipManager.Initialize();
        ShopItemManager.Initialize();
        Global.Initialize();
        Setting3Save.Load();
		Global.GetInstance().m_Savedata.Initialize();

		#endregion

		#region NGUI初期化

		// IsNGUIObjSet lives on the global instance, so key setup and NGUI2D setup run only while
		// it is false; the flag is then set.
		if (!Global.GetInstance().IsNGUIObjSet)
		{
			InputKey.InitKey();
			CommonFunctions.SetDontDestory("UI Root", true);
			// 2D初期化
			NGUI2D.Init2();
            NGUI2D.Initialize();
			Global.GetInstance().IsNGUIObjSet = true;
		}

		#endregion

		// 色をクリアして、黒画面を初期化
		Instance.Set2DBlackColorAlpha(0f);

		// フェードインの有効化
		Instance.m_fadeIn = new FadeInOutData();
		// The black overlay's alpha is cleared first, then a fade-in is armed. Update advances it
		// each frame until UpdateFadeIn reports done.
		Instance.m_fadeIn.Init(true);

        // Loads "title" unless IsTitleStart is false and IsDebugPlay is true, in which case
        // "s_fieldmap" loads directly.
        if (IsTitleStart || !IsDebugPlay)
        {
            Application.LoadLevel("title");
        }
        else
        {
            Application.LoadLevel("s_fieldmap");
        }
	}

	/// <summary>
	/// 黒画面を色指定する
	/// </summary>
	/// <param name="num">The num.</param>
	public void Set2DBlackColorAlpha(float num)
	{
		// Builds a temporary fade-out only to reach its 2D black overlay, sets that overlay's
		// alpha to num, then drops it so no fade-out stays pending. Any fade-out already in
		// progress is replaced and dropped as well.
		m_fadeOut = new FadeInOutData();
        m_fadeOut.Init(false);
        Color color = m_fadeOut.m_2DBlack.color;
        color.a = num;
        m_fadeOut.m_2DBlack.color = color;
        m_fadeOut = null;
	}

    public bool IsFadeInOutProgress
    {
        // True while either fade object exists. Update sets each to null when it finishes.
        get { return m_fadeIn != null || m_fadeOut != null; }
    }

	/// <summary>
	/// Starts a fade-out. When it completes, it either loads scene next (isAppChange true) or
	/// reinitializes the field map to next in place. current and sKey form the arrival key used
	/// afterwards, and needtime is handed to the fade unchanged.
	/// </summary>
	public void EndStart(string current, string next, bool isAppChange = false, float needtime = 10f, string sKey = "")
	{
		m_fadeOut = new FadeInOutData();
		m_fadeOut.Init(false);
		m_fadeOut.m_exapp = current;
		m_fadeOut.m_nextapp = next;
        m_fadeOut.m_sKey = sKey;
		m_fadeOut.m_isEnd = true;
		m_fadeOut.m_needtime = needtime;
		m_fadeOut.m_isAppChange = isAppChange;
	}
		
	protected string ShukkaAll()
	{
		// Takes every shippable item from the carried items and adds it to the save data's shipped
		// list. Returns their distinct, non-empty KeyNames joined by commas: items A, A, B and one
		// with an empty name give "A,B", and no items give an empty string.
		var list = MainPersonScript.Instance.GetPersonData().GetAllShukkaItems();
		MainPersonScript.Instance.GetPersonData().RemoveItems(list);

		Global.GetInstance().m_Savedata.AddShukkaItems(list);

		var namelist = list.Select(s => s.KeyName).Distinct().Where(s => !string.IsNullOrEmpty(s)).ToList();

		string sResult = string.Empty;

		foreach (var item in namelist)
		{
			if (sResult != string.Empty)
			{
				sResult += ",";
			}
			sResult += item;
		}

        return sResult;
    }

    #region ライト（太陽光）処理

    /// <summary>
    /// Looked up by object name on first use and cached. While no such object exists it returns
    /// null, and the lookup is retried on the next access.
    /// </summary>
    public Light DayLight
    {
        get
        {
            if (m_light == null)
            {
                var obj = GameObject.Find("Directional light");
                if(obj != null)
                {
                    m_light = obj.GetComponent<Light>();
                }
            }
            return m_light;
        }
    }
    Light m_light;

    Color GetLightColor()
    {
        // Maps the in-game hour to a target light colour. The ranges 0-6, 6-8, 8-12, 12-16, 16-19
        // and 19-24 together cover every value DateTime.Hour can take.
        int hour = Global.GetInstance().m_Savedata.m_datetime.Hour;
        if (hour >= 6 && hour < 8)
        {
            return new Color(143f / 255f, 204f / 255f, 189f / 255f, 1f);
        }
        else if (hour >= 8 && hour < 12)
        {
            return new Color(240f / 255f, 240f / 255f, 240f / 255f, 1f);
        }
        else if (hour >= 12 && hour < 16)
        {
            return new Color(1f, 1f, 1f, 1f);
        }
        else if (hour >= 16 && hour < 19)
        {
            return new Color(1f, 200f / 255f, 100f / 255f, 1f);
        }
        else if (hour >= 19 && hour < 24)
        {
            // The three-argument Color constructor sets alpha to 1, matching the other branches.
            return new Color(50f / 255f, 50f / 255f, 50f / 255f);
        }
        else if (hour >= 0 && hour < 6)
        {
            return new Color(30f / 255f, 30f / 255f, 30f / 255f);
        }
        return DayLight.color;
    }
    Color m_DayLightColorTarget;

    /// <summary>
    /// Snaps to the target once every channel is within 10/255 of it; else fades by 1/100 of the
    /// difference.
    /// </summary>
    void MoveDaylightColor()
    {
        // Both directions are tested because maxColorComponent of a difference sees only positive
        // channels. Each frame moves 1/100 of the remaining gap: a channel at 0.5 heading for 1.0
        // rises by 0.005, then by 0.00495, until the gap falls under 10/255.
        Color color = m_DayLightColorTarget - DayLight.color;
        if (color.maxColorComponent < 10f / 255f && (DayLight.color - m_DayLightColorTarget).maxColorComponent < 10f / 255f)
        {
            DayLight.color = m_DayLightColorTarget;
        }
        else
        {
            DayLight.color += color / 100;
        }
    }

    /// <summary>
    /// Recomputes the target every frame. By default the colour eases toward it, while isDirectly
    /// sets it at once. Intensity is then set from the season string; an unmatched season leaves
    /// intensity as it was. Nothing happens while DayLight is null.
    /// </summary>
    void UpdateDayLight(bool isDirectly = false)
    {
        if (DayLight != null)
        {
            m_DayLightColorTarget = GetLightColor();
            if (DayLight.color != m_DayLightColorTarget)
            {
                if (!isDirectly)
                {
                    MoveDaylightColor();
                }
                else
                {
                    DayLight.color = m_DayLightColorTarget;
                }
            }
            switch (Global.GetInstance().Season)
            {
                case "春": DayLight.intensity = 1.4f; break;
                case "夏": DayLight.intensity = 1.6f; break;
                case "秋": DayLight.intensity = 1.2f; break;
                case "冬": DayLight.intensity = 1.0f; break;
            }
        }
    }

    #endregion

    #region 妖精シートの処理

	public void LoadHelpYousei()
	{
        // Updates each helper in the save list while its working time holds and ends it otherwise.
        // Called after an in-scene map change, once the old helper objects are destroyed.
        Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(y =>
        {
            if (y.IsWorkingTime())
            {
                y.Update();
            }
            else
            {
                y.End();
            }
        });
	}

    #endregion

    /// <summary>
    /// Per-frame driver in a fixed order: offscreen reset, season display (may return), light,
    /// hints, fades, effects, keys, counter, time advance (may return), event check (may return),
    /// state dispatch on m_eState, then Draw. An early return also skips Draw for that frame.
    /// </summary>
    void Update ()
	{
		#region NGUIのオフスクリーン座標用初期化

		NGUI2D.UpdateDrawOffForFrame();

		#endregion

		#region シャツ大漁スキルの回季節処理

		// Draw is called here because the return below also skips the main Draw.
		if(m_tSeasonDisp != null)
		{
			m_tSeasonDisp.Move();
			if(m_tSeasonDisp.IsEnd())
			{
				m_tSeasonDisp = null;
			}
			else
			{
				m_tSeasonDisp.Draw();
			}
			return;
		}

        #endregion

        #region ライトの処理

        UpdateDayLight();

        #endregion

        #region ナビゲーション表示

        if(m_tHintMessage != null)
		{
			m_tHintMessage.Move();
			if(m_tHintMessage.IsEnd())
			{
				m_tHintMessage = null;
			}
		}
		#endregion

        #region フェードインアウト

        // A completed fade-out triggers the scene or map change. The fade-in is only advanced when
        // no fade-out is pending.
        if (m_fadeOut != null)
		{
			if(m_fadeOut.UpdateFadeOut())
			{
				if (m_fadeOut.m_isEnd)
				{
					// The global message flag is cleared before a scene load.
					if (m_fadeOut.m_isAppChange)
					{
                        MessageDisp.IsMessage = false;
                        Application.LoadLevel(m_fadeOut.m_nextapp);
                    }
                    else
                    {
                        // In-scene change: the map and house map are rebuilt, and old helper
                        // objects under "HelpYousei" are destroyed before LoadHelpYousei recreates
                        // the active ones. The player is then placed.
                        FieldBehaviourScript.Instance.InitializeMap(m_fadeOut.m_nextapp);
						FieldBehaviourScript.Instance.SetHouseMap();

						// モノだとわからない・・・
						NGUITools.DestroyChildren(GameObject.Find("HelpYousei").transform);
						LoadHelpYousei();
                        if(Global.GetInstance().m_Savedata.m_eState != E_STATE.m_eHirouDown)
                        {
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eNormal;
							// Arrival lookup key. EndStart("太陽の畑", next, ..., sKey "A") looks for
							// "O_太陽の畑_A", and an empty key gives just "O_太陽の畑". If no such mas
							// exists, the player and camera stay where they are.
							string sEventKey = "O_" + m_fadeOut.m_exapp;
							if(!string.IsNullOrEmpty(m_fadeOut.m_sKey))
							{
								sEventKey += "_" + m_fadeOut.m_sKey;
							}
							var mas = Map.GetInstance().GetEventMas(sEventKey);
							if(mas != null)
							{
								MainPersonScript.Instance.SetTargetMas(mas.m_x, mas.m_y, true);
								// カメラ移動
								CameraScript.Instance.SetCameraTarget(mas, true);
							}
                        }
                        else
                        {
                            // In the m_eHirouDown case, a one-day advance with no message runs to
                            // completion within this single frame by looping Move and Draw until
                            // it ends. Three more hours are then added, and the player and camera
                            // are placed at mas (11, 9).
                            var dateAdd = new DateAdd(1, false, false, null);
                            do
                            {
                                dateAdd.Move();
                                dateAdd.Draw();
                            } while(!dateAdd.IsEnd());
                            Global.GetInstance().m_Savedata.m_datetime = Global.GetInstance().m_Savedata.m_datetime.AddHours(3);

                            MainPersonScript.Instance.SetTargetMas(11f, 9f, true);
                            // カメラ移動
                            CameraScript.Instance.SetCameraTarget(new Mas(11, 9), true);

                            // Event flag 50 makes "Event_50" play only the first time, and later
                            // times play "Event_52". Both end in m_eEndProcess.
                            if (Global.GetInstance().m_Savedata.GetEventFlg(50) == 0)
                            {
                                Instance.SetEventScript("Event_50", E_STATE.m_eEndProcess);
                                Global.GetInstance().m_Savedata.SetEventFlg(50, 1);
                            }
                            else
                            {
                                Instance.SetEventScript("Event_52", E_STATE.m_eEndProcess);
                            }
                        }
					}

                    // Whichever branch ran, every completed end fade releases the player stop flag
                    // and starts a new fade-in.
                    MainPersonScript.IsStop = false;
                    m_fadeIn = new FadeInOutData();
					m_fadeIn.Init(true);
				}

				m_fadeOut = null;
			}
		}
        else if (m_fadeIn != null)
        {
            if (m_fadeIn.UpdateFadeIn())
            {
                m_fadeIn = null;
            }
		}

		#endregion

		#region エフェクト処理

		ObjectManager.UpdateEffect();

        #endregion

        #region キー処理

        InputKey.Update();

		#endregion

		#region カウンタ

		MainCnt++;
		if (MainCnt == int.MaxValue)
		{
			MainCnt = 0;
		}

		#endregion

		#region 日付経過後処理

		// Runs after the fade block, so a fade-out started together with a time advance keeps
		// progressing while the advance is displayed.
		if (m_tDataAdd != null)
		{
			m_tDataAdd.Move();
			if (m_tDataAdd.IsEnd())
			{
				m_tDataAdd = null;
			}
			else
			{
				m_tDataAdd.Draw();
			}
			return;
		}

		#endregion

		#region イベントチェック

		// Events are checked only in the normal and field-menu states. When one fires, its script
		// starts and the rest of Update, Draw included, is skipped this frame. The field name
		// stays empty when FieldBehaviourScript has no instance.
		if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eNormal || Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eMenuCommand)
		{
            var sField = string.Empty;
            if(FieldBehaviourScript.Instance != null)
            {
                sField = FieldBehaviourScript.Instance.MapName;
            }
			var sEvent = EventManager.GetEventHappened(string.Empty, sField);
			if(!string.IsNullOrEmpty(sEvent))
			{
				//　インスタンス化用予約
				Instance.SetEventScript(sEvent, E_STATE.m_eEndProcess);
				return;
			}
		}

        #endregion

        #region メッセージ状態、デイオフ、コマンド処理

        // State dispatch: at most one branch runs per frame, chosen by m_eState.
        if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eScript)
		{
			if (m_tMessageScript != null) {
				m_tMessageScript.Move (true);
				// When the message ends, the stored EndEstate becomes the new state. A stored
				// m_eScript is replaced by m_eEndProcess, so play cannot re-enter script state
				// with no message left.
				if (m_tMessageScript.IsEnd ()) {
					if (EndEstate == E_STATE.m_eScript) {
						EndEstate = E_STATE.m_eEndProcess;
					}
					Global.GetInstance().m_Savedata.m_eState = EndEstate;
					m_tMessageScript = null;
				}
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eDayOff)
		{
			// The four rest branches share one order: queue the time advance, play the tent sound,
			// fade back to "太陽の畑" with a needtime of 20, then move to m_eEndProcess so the branch
			// runs only once.
			SetDayOff();
			Global.GetInstance().AudioSound.PlayAsSE("テント", true);
			EndStart(FieldBehaviourScript.Instance.MapName, "太陽の畑", false, 20f, string.Empty);
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
		}
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eDayOff12)
        {
            // Uses HourAdd with the target hour instead of the whole-day DateAdd.
            m_tDataAdd = new HourAdd(12, "少しお休み中･･････\r\n*End");
            Global.GetInstance().AudioSound.PlayAsSE("テント", true);
            EndStart(FieldBehaviourScript.Instance.MapName, "太陽の畑", false, 20f, string.Empty);
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eDayOff16)
        {
            m_tDataAdd = new HourAdd(16, "少しお休み中･･････\r\n*End");
            Global.GetInstance().AudioSound.PlayAsSE("テント", true);
            EndStart(FieldBehaviourScript.Instance.MapName, "太陽の畑", false, 20f, string.Empty);
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eDayOff19)
        {
            m_tDataAdd = new HourAdd(19, "少しお休み中･･････\r\n*End");
            Global.GetInstance().AudioSound.PlayAsSE("テント", true);
            EndStart(FieldBehaviourScript.Instance.MapName, "太陽の畑", false, 20f, string.Empty);
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eShukkaConfirm)
        {
            // The confirm box is built on first entry and kept across frames until it ends.
            if (m_tConfirm == null)
            {
                m_tConfirm = new Confirm("出荷できる手持ちアイテムを全部出荷します", new List<string>(new string[] { "する", "やめる" }), string.Empty);
            }
            if (m_tConfirm != null)
            {
                m_tConfirm.Move();
                if (m_tConfirm.IsEnd)
                {
                    // Any answer other than index 1, the second choice "やめる", ships the items. If
                    // nothing was shipped, the result is empty and no message is set.
                    if (m_tConfirm.IsNo != 1)
                    {
                        var sResult = ShukkaAll();
						if(!string.IsNullOrEmpty(sResult))
						{
                        	SetMessage(sResult + "を出荷箱に入れました", E_STATE.m_eEndProcess);
						}
                    }
                    else
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
                    }

                    m_tConfirm = null;
                }
                else
                {
                    m_tConfirm.Draw();
                }
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eHouseCommand)
        {
            if (m_tMenuCommand == null)
            {
                SetHouseCommand();
            }

            if (m_tMenuCommand != null)
            {
                // A non-empty return is treated as the chosen entry's text. The menu is dropped
                // after any choice so the next state builds its own.
                var sCommand = m_tMenuCommand.Move();
                if (!string.IsNullOrEmpty(sCommand))
                {
                    if (sCommand == "出荷箱")
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eShukkaConfirm;
                    }
                    else if (sCommand == "休息する")
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eTentoChoice;
                    }
                    else if (sCommand == "お料理作る")
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eRyouriCommand;
                    }
                    else if (sCommand == "持ち物整理")
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemSeiri;
                    }
                    else if (sCommand == "外に出る")
                    {
						Instance.EndStart("太陽の畑", "太陽の畑");
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
                    }
                    m_tMenuCommand = null;
                }
            }

            // Checked after the selection, so a cancel press in the same frame wins and moves to
            // m_eEndProcess.
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
                m_tMenuCommand = null;
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eTentoChoice)
        {
            if (m_tMenuCommand == null)
            {
                // "次の日の朝まで" is always offered. The other entries appear only from hour 6 and only
                // before 12, 16 or 19 respectively. At 14:00 the list adds the evening and night
                // entries; at 3:00 or 20:00 only the next-morning entry is shown.
                var list = new List<string>(
                    new string[]{ 
                        "次の日の朝まで"
                    });
                if(Global.GetInstance().m_Savedata.m_datetime.Hour >= 6)
                {
                    if(Global.GetInstance().m_Savedata.m_datetime.Hour < 12)
                    {
                        list.Add("昼まで休む");
                    }
                    if(Global.GetInstance().m_Savedata.m_datetime.Hour < 16)
                    {
                        list.Add("夕方まで休む");
                    }
                    if(Global.GetInstance().m_Savedata.m_datetime.Hour < 19)
                    {
                        list.Add("夜まで休む");
                    }
                }
                m_tMenuCommand = new CommandBox(list.Select(s => new CommandItem(s)).ToList());
            }
            else
            {
                var sCommand = m_tMenuCommand.Move();

                // The selection is taken from GetSelectedItem when the confirm button is down, not
                // from Move's return. Each entry opens a confirm on the main person and moves to
                // the matching m_eTentoConfirm state.
                if (InputKey.IsButton0Down)
                {
                    switch (m_tMenuCommand.GetSelectedItem().CommandStr)
                    {
                        case "次の日の朝まで":
                            MainPersonScript.Instance.SetConfirm("次の日の朝まで休もうかしら", new List<string>(new string[] { "休む", "まだまだ" }), "幽香");
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eTentoConfirm;
                            m_tMenuCommand = null;
                            break;
                        case "昼まで休む":
                            MainPersonScript.Instance.SetConfirm("昼まで休もうかしら", new List<string>(new string[] { "休む", "まだまだ" }), "幽香");
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eTentoConfirm12;
                            m_tMenuCommand = null;
                            break;
                        case "夕方まで休む":
                            MainPersonScript.Instance.SetConfirm("夕方まで休もうかしら", new List<string>(new string[] { "休む", "まだまだ" }), "幽香");
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eTentoConfirm16;
                            m_tMenuCommand = null;
                            break;                           
                        case "夜まで休む":
                            MainPersonScript.Instance.SetConfirm("夜まで休もうかしら", new List<string>(new string[] { "休む", "まだまだ" }), "幽香");
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eTentoConfirm19;
                            m_tMenuCommand = null;
                            break;                           
                    }
                }
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
                    m_tMenuCommand = null;
                }
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eRyouriCommand)
        {
            if (m_tRyouriCommand == null)
            {
                // Two-choice confirm with an empty message and a speaker name.
                m_tRyouriCommand = new Confirm(string.Empty, "自分で考えて作る", "レシピより作る", "幽香");
            }
            m_tRyouriCommand.Move();
            if (m_tRyouriCommand.IsEnd)
            {
                // Ending while the cancel button is down returns to the house menu. Otherwise
                // index 1 ("レシピより作る") goes to m_eRyouri and the other choice to m_eRyouriManual.
                if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
                    m_tRyouriCommand = null;
                }
                else
                {
                    if (m_tRyouriCommand.IsNo != 1)
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eRyouriManual;
                    }
                    else
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eRyouri;
                    }
                    m_tRyouriCommand = null;
                }
            }
            else
            {
                m_tRyouriCommand.Draw();
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eRyouriManual)
        {
            // Both cooking states share m_tRyouriItemCommand: CookByManual for manual cooking and
            // ChougouItemCommandBox for recipe cooking. Each returns to the house menu when it
            // ends.
            if (m_tRyouriItemCommand == null)
            {
                m_tRyouriItemCommand = new CookByManual(CommonFunctions.GetRyouriZokuseiStrList());
            }
            m_tRyouriItemCommand.Move();
            if (m_tRyouriItemCommand.IsEnd())
            {
                m_tRyouriItemCommand = null;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
            }
            else
            {
                m_tRyouriItemCommand.Draw();
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eRyouri)
        {
            if (m_tRyouriItemCommand == null)
            {
                m_tRyouriItemCommand = new ChougouItemCommandBox(CommonFunctions.GetRyouriZokuseiStrList());
            }
            m_tRyouriItemCommand.Move();
            if (m_tRyouriItemCommand.IsEnd())
            {
                m_tRyouriItemCommand = null;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
            }
            else
            {
                m_tRyouriItemCommand.Draw();
            }
        }
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eItemSeiri)
        {
            // Built on entry and updated every frame; it returns to the house menu once it ends.
            if(m_tItemSeiri == null)
            {
                m_tItemSeiri = new ItemSeiri();
            }
            m_tItemSeiri.Update();
            if(m_tItemSeiri.IsEnd())
            {
                m_tItemSeiri = null;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
            }
            else
            {
                m_tItemSeiri.Draw();
            }
        }
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eMenuCommand)
		{
			if (m_tMenuCommand == null)
			{
				SetMenuCommand();
            }

			if(m_tMenuCommand != null)
			{
				var sCommand = m_tMenuCommand.Move();
				if (!string.IsNullOrEmpty(sCommand))
				{
					// Each string must match one built in SetMenuCommand. Save and load clear
					// m_tSaveLoadMenu so the next state creates one in the right mode.
					if (sCommand == "場所移動")
					{
						m_placechoice = new PlaceChoice(FieldBehaviourScript.Instance.MapName);
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_ePlaceMenu;
					}
					else if (sCommand == "アイテム")
					{
						m_tItemCommand = new ItemKindCommandBox(CommonFunctions.GetZokuseiStrList());
						m_tItemCommand.Layer = -2;
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemMenu;
					}
					else if (sCommand == "スキル")
					{
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eSkillMenu;
					}
					else if (sCommand == "図鑑")
					{
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eZukanMenu;
					}
					else if (sCommand == "ステータス")
					{
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eStatusMenu;
					}
					else if (sCommand == "お手伝い")
					{
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eYouseiStatus;
					}
					else if (sCommand == "オプション")
					{
						m_tOption = new Option();
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eOptionMenu;
					}
					else if (sCommand == "セーブ")
					{
						m_tSaveLoadMenu = null;
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eSaveMenu;
					}
					else if (sCommand == "ロード")
					{
						m_tSaveLoadMenu = null;
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eLoadMenu;
					}
					m_tMenuCommand = null;
				}
			}

            // As in the house menu, cancel is checked after the selection and closes the field
            // menu to m_eEndProcess.
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
                m_tMenuCommand = null;
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eItemMenu)
		{
			// m_tItemCommand stays alive into the item-use state so it is drawn under the use
			// menu. The confirm button opens a use menu for the value Move returned.
			if (m_tItemCommand != null)
			{
				var sResult = m_tItemCommand.Move();

				if (InputKey.IsButton0Down)
				{
					m_tMenuCommand = new ItemUseCommandBox(sResult);
					Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemUseMenu;
				}
				else if (InputKey.IsButton1Down)
				{
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
				}
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eItemUseMenu)
		{
			if (m_tMenuCommand != null)
			{
				var sResult = m_tMenuCommand.Move();

                // In this state, m_tMenuCommand is the ItemUseCommandBox created in the
                // m_eItemMenu branch, which this cast relies on.
                var tItemMenu = (ItemUseCommandBox)m_tMenuCommand;
				if (tItemMenu.IsEnd())
				{
                    // Choosing "装備する" closes all menus to m_eEndProcess. Every other choice, and a
                    // cancel, returns to the item list.
                    if (m_tMenuCommand.GetSelectedItem() != null && !tItemMenu.IsCancel())
                    {
                        if (m_tMenuCommand.GetSelectedItem().CommandStr == "装備する")
                        {
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
                        }
                        else if (m_tMenuCommand.GetSelectedItem().CommandStr == "使う・食べる")
                        {
                            // The state is set to m_eItemMenu before SetMessage, which takes the
                            // current state as its end state, so play returns to the item list
                            // after the message.
                            var tItem = ItemManager.GetItem(tItemMenu.GetItemName());
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemMenu;
                            if (!string.IsNullOrEmpty(tItem.HpUpString))
                            {
                                SetMessage(tItem.HpUpString);
                            }
                        }
                        else
                        {
                            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemMenu;
                        }
                    }
                    else
                    {
                        Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eItemMenu;
                    }
                    // Whatever was chosen, the use menu is dropped, the default item is reset and
                    // the item page is refreshed. m_tItemCommand is cast back to the
                    // ItemKindCommandBox it was created as.
                    m_tMenuCommand = null;
                    MainPersonScript.Instance.GetPersonData().SetDefaultItem();
                    ((ItemKindCommandBox)m_tItemCommand).UpdateItemPage();
				}
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eOptionMenu)
		{
			if (m_tOption != null)
			{
				m_tOption.Move();
				// Closing the options returns to the field menu.
				if (m_tOption.IsEnd)
				{
					m_tOption = null;
					Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
				}
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eSkillMenu)
		{
            // The skill, encyclopedia, helper and status screens only wait for cancel here; their
            // drawing happens in Draw.
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eZukanMenu)
		{
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eYouseiStatus)
		{
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
				// Cleared so that Draw rebuilds the helper list from the save data the next time
				// this screen opens.
				m_tYouseiCommand = null;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eStatusMenu)
		{
            if (InputKey.IsButton1Down)
            {
                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eSaveMenu || Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eLoadMenu)
		{
            // Save and load only run while the field scene is loaded; in other scenes the state
            // just waits.
            if(Application.loadedLevelName == "s_fieldmap")
            {
                if (m_tSaveLoadMenu == null)
                {
                    // One SaveLoadMenu class serves both states, in load mode when the state is
                    // m_eLoadMenu.
                    m_tSaveLoadMenu = new SaveLoadMenu(Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eLoadMenu);
                }
                m_tSaveLoadMenu.Update();
                if (m_tSaveLoadMenu.IsEnd() && !m_tSaveLoadMenu.IsCancel())
                {
                    // A load also checks items, clears the start and message flags and reloads the
                    // field scene. In every completed case, the menu is dropped and the state goes
                    // to m_eEndProcess.
                    if (m_tSaveLoadMenu.IsLoad())
					{
                    	Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;

						ItemManager.Check();

                    	Global.GetInstance().IsStart = false;
                    	MessageDisp.IsMessage = false;
                    	Application.LoadLevel("s_fieldmap");
					}

                    m_tSaveLoadMenu = null;
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
                }
                else if (m_tSaveLoadMenu.IsCancel())
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    m_tSaveLoadMenu = null;
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
                }
            }
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_ePlaceMenu)
		{
			UpdatePlaceMove();
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_ePlaceMoving)
		{
		    // Reached one frame after UpdatePlaceMove picks a different place. Starts the end fade
		    // between the two places and clears the choice.
		    EndStart(m_placechoice.CurrentPlace, m_placechoice.NextPlace);
            m_placechoice = null;
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
		}

        #endregion

        Draw();
	}

	void DrawMenuCommand()
	{
		if (m_tMenuCommand != null)
		{
			m_tMenuCommand.Draw();
		}
	}

	/// <summary>
	/// Creates a choice for the current map if none exists. Picking the current map just ends,
	/// while a different map clears m_isBeforeFlg and hands off to m_ePlaceMoving.
	/// </summary>
	protected void UpdatePlaceMove()
	{
		if (m_placechoice == null)
		{
			m_placechoice = new PlaceChoice(FieldBehaviourScript.Instance.MapName);
		}
		m_placechoice.Move();
		if (m_placechoice.IsEnd())
		{
            if(m_placechoice.CurrentPlace == m_placechoice.NextPlace)
            {
                m_placechoice = null;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eEndProcess;
            }
            else
            {
                MainPersonScript.Instance.m_isBeforeFlg = false;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_ePlaceMoving;
            }
		}
	}

	public void UpdateDaily()
	{
        // Daily map refresh, followed by SetMasDataAndImageForBokujou for "太陽の畑" with the
        // arguments shown.
        Map.GetInstance().UpdateDaily();
		Map.GetInstance().SetMasDataAndImageForBokujou("水あげ", "耕地", 0.1f, "太陽の畑", true, false);
    }

    /// <summary>
    /// 描画処理
    /// </summary>
    void Draw()
	{
        // Hints are drawn in every state; everything else depends on m_eState. Draw does not run
        // on frames where Update returned early.
        if(m_tHintMessage != null)
        {
            m_tHintMessage.Draw();
        }
		// The three menu states share m_tMenuCommand, so one draw call covers them.
		if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eMenuCommand || Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eHouseCommand || Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eTentoChoice)
		{
			DrawMenuCommand();
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eScript)
		{
			if (m_tMessageScript != null)
			{
				m_tMessageScript.Draw();
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eItemMenu)
		{
			if (m_tItemCommand != null)
			{
				m_tItemCommand.Draw();
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eItemUseMenu)
		{
			// The item list is drawn first, then the use menu over it.
			if (m_tItemCommand != null)
			{
				m_tItemCommand.Draw();
			}
			if (m_tMenuCommand != null)
			{
				m_tMenuCommand.Draw();
			}
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eSkillMenu)
		{
			// The skill, encyclopedia and option screens all draw the same background texture
			// first.
			NGUI2D.DrawUITextureAsBackground(
				"back",
				"yuuka_background",
				true,
				1,
				-5,
				0);

            Global.GetInstance().m_Savedata.m_tSkillManager.DrawSkillStatus();
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eZukanMenu)
		{
            NGUI2D.DrawUITextureAsBackground(
                "back",
                "yuuka_background",
                true,
                1,
                -5,
                0);

			// The encyclopedia screen shows only a fixed, centred label.
			CommonFunctions.DrawGUILabel(
                new Rect(Screen.width / 2 - 200, Screen.height / 2 - 40, 400, 80),
                "この機能はまだ使えません",
                36,
                Color.yellow,
                UIWidget.Pivot.Center
            );
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eStatusMenu)
		{
            // Draws the standing image, person status, skill status and history in that order.
            PersonManager.GetPersonData("幽香作業着", true).DrawTatieImage("status_1",new Rect(Screen.width / 2 - 80, 30, 600, 800),2,false,false,1f,0,true,new List<string>());
            MainPersonScript.Instance.GetPersonData().DrawStateus(new Rect(100, 30, 600, 180));
            Global.GetInstance().m_Savedata.m_tSkillManager.DrawSkillStatus();
			MainPersonScript.Instance.GetPersonData().DrawHistoryStateus(new Rect(100, 410, 600, 150));
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eYouseiStatus)
		{
			// The helper list box is created here rather than in Update and is moved here too, so
			// its input handling happens during Draw.
			if (m_tYouseiCommand == null)
			{
				m_tYouseiCommand = new YouseiItemScrollCommandBox(Global.GetInstance().m_Savedata.YouseiHelpList.Select(s => new YouseiCommandItem(s)).ToList());
			}
			m_tYouseiCommand.Move();
			m_tYouseiCommand.Draw();
		}
		else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eOptionMenu)
		{
            NGUI2D.DrawUITextureAsBackground(
                "back",
                "yuuka_background",
                true,
                1,
                -5,
                0);
			if (m_tOption != null)
			{
				m_tOption.Draw();
			}
		}
        else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_ePlaceMenu)
        {
            if(m_placechoice != null)
            {
                m_placechoice.Draw();
            }
        }
	}
}
