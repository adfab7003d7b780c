/*
 * Drives the player character: each frame `Update` runs a state machine keyed on the shared
 * save-data state `m_eState`. It first handles return from a fade, then an open confirmation
 * dialog, then normal movement, input and tile events or the leave-map dialog. A tool, harvest or
 * carry action is started by `DotChange`, which sets `m_sAnimeDot` and switches the state to
 * `m_eDotAnime`. `UpdateDotAction` applies that action's effect on the tiles chosen by
 * `GetMasRangeBySkill` and returns the state to normal, chaining tired animations while
 * `m_dwTukareAnimeNum` stays positive. The static `Instance`, `IsStop` and `Position` members
 * expose the single player object to other scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//メインキャラの機能クラス
//このスクリプトを呼び出すときに使う。
namespace Assets._PlayerScript
{
	public class MainPersonScript : PersonScript
	{
		/// <summary>
		/// While true, `Update` skips all movement, input and dialog handling. It is set here when
		/// a forced event starts a scene change, and nothing in this class clears it.
		/// </summary>
		public static bool IsStop = false;//動きを止める
		public static bool IsAwake = false;//起動しているか？

		/// <summary>
		/// A non-null value means a yes/no dialog is open. `Update` checks it before any normal
		/// processing, so movement and input stop until `UpdateConfirm` clears it.
		/// </summary>
		private Confirm m_tConfirm;//確認用
		/// <summary>
		/// Counts frames in which a displayed message has blocked processing. Once it reaches 300,
		/// the next frame runs normally even if the message flag is still set.
		/// </summary>
		private int freezCnt = 0;//動けなくするようのカウント

		/// <summary>
		/// Dialog for leaving the map. It is read only while the state is `m_eGoOUT`, and it is
		/// cleared whichever answer is given.
		/// </summary>
		private Confirm m_tOutConfirm;
		/// <summary>
		/// Destination passed to `EndStart` when the leave dialog is answered with `IsNo == 0`. It
		/// is emptied on either answer.
		/// </summary>
		string m_nextApp;

		/// <summary>
		/// When set, the next `UpdateNormal` moves the player back onto `BeforeMas` and clears the
		/// flag.
		/// </summary>
		public bool m_isBeforeFlg;//マップから出た時の戻りフラグ
		/// <summary>
		/// Tile mirrored from the tile ahead through the player's tile, so it lies one tile behind
		/// the player.
		/// </summary>
		private Mas BeforeMas;//戻り先のマス
		/// <summary>
		/// Frames left before talking to a person is allowed again. It is set to 10 on each
		/// conversation and lowered by one per `UpdateNormal` frame.
		/// </summary>
		private int m_dwTaikiCnt;//待ち時間
		/// <summary>
		/// Remaining plays of the tired animation. It is set from `HPDownByItem` after a tool
		/// action, and each finished tired animation lowers it by one.
		/// </summary>
		private int m_dwTukareAnimeNum;//疲れモーションの残り回数

		/// <summary>
		/// Assigned in `Awake`, or filled lazily by `Position` if that is read first.
		/// </summary>
		static MainPersonScript mainPersonInstance = null;
		public static MainPersonScript Instance
		{
			get { return mainPersonInstance; }
		}

		public static Vector3 Position
		{
			get {
				// `Awake` may not have run yet when another script asks for the position, so the
				// component is found through the object named "MainPerson".
				if(mainPersonInstance == null)
					mainPersonInstance = ObjectManager.GetObject("MainPerson").GetComponent<MainPersonScript>() ;
				return mainPersonInstance.transform.position;
			}
		}

		void Awake() {
			// Flags the player as created before any `Initialize` call.
			IsAwake = true;
			mainPersonInstance = this;
		}

		// Use this for initialization
		void Start()
		{
		}

        public void SetConfirm(string s, List<string> vtStr, string sHito = "")
        {
            // Opening the dialog is enough to take over `Update`: the next frame goes to
            // `UpdateConfirm` instead of normal processing.
            m_tConfirm = new Confirm(s, vtStr, sHito);
        }
		
		//初期化
		public override void Initialize(PersonData p) {
			// `Update` does nothing until this is true, so this method must run before the player
			// reacts to anything.
			m_isInit = true;

			m_PersonData = p;
			// Links the data back to this script, so code holding only the `PersonData` can reach
			// the player object.
			m_PersonData.PScript = this;

			#region カメラ追従設定
            //カメラを追従対象にセット
            CameraScript.Instance.SetCameraTarget(MasData, false);
			#endregion

			// Sets up the sprite texture before the person data is initialised as the main person.
			InitTexture();

            m_PersonData.InitializeMainPerson();
			
		}
		void Update()
		{
			// All four conditions must hold. A stopped player, an unloaded map or an inactive
			// object skips game logic, but the debug overlay below still draws.
			if (m_isInit == true && !IsStop && Map.GetInstance().IsInitialized && gameObject.activeInHierarchy) {
                //処理状態を通常に戻す（暗転からの復帰時）
                if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eEndProcess)
                {
                    // Returning from the faded end-process state only resets the state on this
                    // frame. Movement and input resume on the next frame.
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eNormal;
                }
				//確認中は確認からの更新＆処理
				else if(m_tConfirm != null)
				{
					// An open dialog takes priority over messages and movement, so nothing else
					// runs while it is shown.
					UpdateConfirm();
				}
                //それ以外
                else if (!MessageDisp.IsMessage || freezCnt >= 300)
				{
					// Advances the sprite animation before the state-specific update, on every
					// unblocked frame.
					DotUpdate();

                    //通常
					if(Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eNormal)
					{
						UpdateNormal();
					}
                    //場所移動
					else if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eGoOUT)
					{
						UpdataGoOut();
					}

					// The message flag is cleared after each processed frame, so a message blocks
					// again only if something sets the flag again.
					MessageDisp.IsMessage = false;//メッセージ表示中フラグ
					freezCnt = 0;//フリーズカウントをリセット
				}
                else
                {
                    // Blocked frame: only the counter advances, up to the 300-frame limit tested
                    // above.
                    freezCnt++;
                }

			}

			// Debug overlay drawn whenever debugging is on and the map is ready, even if the
			// player is stopped. Labels stack at y = 20, 40, … 180 from the top right.
			if(Global.G_dwDebug > 0 && Map.GetInstance().IsInitialized)
			{
				NGUI2D.DrawUILabel("debug0", new Rect(Screen.width - 200, 20, 200, 20), Global.GetInstance().m_Savedata.m_eState.ToString(), 22, Color.white, UIWidget.Pivot.Left, 1f, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
				NGUI2D.DrawUILabel("debug1", new Rect(Screen.width - 200, 40, 200, 20), this.transform.position.ToString(), 22, Color.white, UIWidget.Pivot.Left, 1f, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);

				NGUI2D.DrawUILabel("debug2", new Rect(Screen.width - 200, 60, 200, 20), MasData.ToString(), 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);

				NGUI2D.DrawUILabel("debug3", new Rect(Screen.width - 200, 80, 200, 20), MasData.GetMasBaseName().ToString() + "(元地名)", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
				NGUI2D.DrawUILabel("debug4", new Rect(Screen.width - 200, 100, 200, 20), MasData.GetMasName().ToString() + "(地名)", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);

				NGUI2D.DrawUILabel("debug5", new Rect(Screen.width - 200, 120, 200, 20), ProgressMasData.GetMasBaseName() + "(正面元地名)".ToString(), 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
				NGUI2D.DrawUILabel("debug6", new Rect(Screen.width - 200, 140, 200, 20), ProgressMasData.GetMasName().ToString() + "(正面地名)", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);

				// Crop rows are drawn only when the tile ahead has crop data.
				if(ProgressMasData.GetSakumotsuBaseName() != null)
				{
					NGUI2D.DrawUILabel("debug7", new Rect(Screen.width - 200, 160, 200, 20), ProgressMasData.GetSakumotsuBaseName() + "(作物)".ToString(), 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
				}
				if(ProgressMasData.GetSakumotsuJoutaiName() != null)
				{
					NGUI2D.DrawUILabel("debug8", new Rect(Screen.width - 200, 180, 200, 20), ProgressMasData.GetSakumotsuJoutaiName() + "(状態)", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
				}
			}
		}

		protected void UpdateConfirm()
		{
			// `Move` runs before the end check, so a choice made this frame is acted on right away
			// without another draw.
			m_tConfirm.Move();
			if(m_tConfirm.IsEnd)
			{
                // Any answer other than `IsNo == 1` counts as yes. Each tent-confirm state maps to
                // its matching day-off state; any other state is left as it was.
                if(m_tConfirm.IsNo != 1) // YESがクリックされた
                {
                    switch (Global.GetInstance().m_Savedata.m_eState)
                    {
                        case E_STATE.m_eTentoConfirm:
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eDayOff;
						break;

                        case E_STATE.m_eTentoConfirm12:
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eDayOff12;
						break;

                        case E_STATE.m_eTentoConfirm16:
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eDayOff16;
						break;

                        case E_STATE.m_eTentoConfirm19:
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eDayOff19;
						break;
                    }
                }
                else    // NOがクリックされた
                {
                     // Declining returns to the house command menu, whatever confirm state was
                     // active.
                     Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
                }

				// Clearing the dialog hands `Update` back to normal processing on the next frame.
				m_tConfirm = null;
			}
			else
			{
				m_tConfirm.Draw();
			}
	
		}

		protected void UpdataGoOut()
		{
			
			// With no dialog set, the method returns and the state stays `m_eGoOUT`.
			if(m_tOutConfirm != null)
			{
				m_tOutConfirm.Move();
				if(m_tOutConfirm.IsEnd)
				{
					// Here only `IsNo == 0` proceeds; any other value cancels and restores normal
					// state.
					if(m_tOutConfirm.IsNo == 0)
					{
						// The dialog is cleared before `EndStart`, so it cannot run again during
						// the transition.
						m_tOutConfirm = null;

                        MainScript.Instance.EndStart(FieldBehaviourScript.Instance.MapName, m_nextApp, false, 10.0f, string.Empty);
						// `m_isEnd` is set right after the transition starts.
						m_isEnd = true;
						m_nextApp = string.Empty;
					}
					else
					{
						m_nextApp = string.Empty;
						m_tOutConfirm = null;
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eNormal;
					}
				}
				else
				{
					m_tOutConfirm.Draw();
				}
			}

			return;
		}

        //使用しているスキルの範囲を取得します
        protected List<Mas> GetMasRangeBySkill(string sSkillName)
        {
            // A level-1 skill always hits only the half tile ahead, whatever the tool. Otherwise
            // the tool name chooses the shape; a name with no case returns an empty list.
            int dwSkillLevel = SkillManager.GetInstance().GetSkillLevel(sSkillName);
            List<Mas> vMas = new List<Mas>();
            if (dwSkillLevel == 1)
            {
                vMas.Add(ProgressHalfMasData);
            }
            else
            {
                switch (sSkillName)
                {
                    case "カマ":
                    case "じょうろ":
                        int dwLevel = dwSkillLevel;
                        // Sickle and watering can: a rectangle around the half tile ahead, long
                        // along the facing direction. For example, level 4 facing up gives start
                        // (x-1, y-2) with extents 2 and 4; level 3 gives (x, y-1) with 1 and 3
                        // because of integer division.
                        switch (Instance.GetPersonData().m_eMuki)  // 向き情報による範囲指定
                        {
                            case E_Muki.UE:
                            case E_Muki.SHITA:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x - (dwLevel / 4), ProgressHalfMasData.m_y - (dwLevel / 2), dwLevel / 2, dwLevel, FieldBehaviourScript.Instance.MapName));
                                break;

                            case E_Muki.MIGI:
                            case E_Muki.HIDARI:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x - (dwLevel / 2), ProgressHalfMasData.m_y - (dwLevel / 4), dwLevel, dwLevel / 2, FieldBehaviourScript.Instance.MapName));
                                break;
                        }
                        break;

                    case "クワ":
                        // Hoe: a line of extent level-1 along the facing direction. Facing down
                        // starts at y-(level-1), so down means decreasing y. For example, level 3
                        // facing left covers x-2 to x on row y.
                        switch (Instance.GetPersonData().m_eMuki)  // 向き情報による範囲指定
                        {
                            case E_Muki.SHITA:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x, ProgressHalfMasData.m_y - (dwSkillLevel - 1), 0, dwSkillLevel - 1, FieldBehaviourScript.Instance.MapName));
                                break;
                            case E_Muki.UE:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x, ProgressHalfMasData.m_y, 0, dwSkillLevel - 1, FieldBehaviourScript.Instance.MapName));
                                break;
                            case E_Muki.HIDARI:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x - (dwSkillLevel - 1), ProgressHalfMasData.m_y, dwSkillLevel - 1, 0, FieldBehaviourScript.Instance.MapName));
                                break;
                            case E_Muki.MIGI:
                                vMas.AddRange(Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x, ProgressHalfMasData.m_y, dwSkillLevel - 1, 0, FieldBehaviourScript.Instance.MapName));
                                break;
                        }
                        break;

                    case "オノ":
                    case "ハンマー":
                        // Axe and hammer: below level 5, only the tile ahead. From level 5, a
                        // block centred on the player's own tile `MasData`, not on the tile ahead.
                        if (dwSkillLevel < 5)
                        {
                            vMas.Add(ProgressHalfMasData);
                        }
                        else if (dwSkillLevel >= 5)
                        {
                            vMas.AddRange(Map.GetInstance().GetMasDataList(MasData.m_x - 1, MasData.m_y - 1, 2, 2, FieldBehaviourScript.Instance.MapName));
                        }

                        break;
                }
            }
            return vMas;
        }

		//ドット更新時(共通)
		protected override void UpdateDotAction()
		{
			// Runs only when an action animation is playing. It applies the effect named by
			// `m_sAnimeDot` once, then resets the state, so each animation acts a single time.
			if(Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eDotAnime) 
			{
                //ドロップアイテム名（表示用）
                string sDropItem = string.Empty;

                //スキルの適用範囲からマスリストを取得する
                List<Mas> vMas;

				switch(m_sAnimeDot) 
				{
					case "dot/幽香_収穫":
						// Harvest acts only on the half tile ahead; the free-space check was made
						// before the animation started.
						Item o = ProgressHalfMasData.GetItem();
						Global.GetInstance().m_Savedata.AddItem(o);
						Global.GetInstance().AudioSound.PlayAsSE("収穫", true);

						Instance.GetPersonData().ADDShuukaku(1);	// 収穫
						break;

					case "dot/幽香_耕す":

                        /* 耕す時の処理 */
                        vMas = GetMasRangeBySkill("クワ");
                        // Only tillable tiles in range become tilled land.
                        vMas.ForEach(m =>
                        {
                            if (m.IsTagayasu())
                            {
                                Map.GetInstance().SetMasDataAndImage(m.m_x, m.m_y, "耕地", "耕地", 0.1f, FieldBehaviourScript.Instance.MapName, true, true);
                            }
                        });

						// The counts use `vMas.Count`, every tile in range, whether or not it was
						// changed.
						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("クワ");	//クワによる体力減少

                        /* 耕した回数をインクリメントする */
                        Instance.GetPersonData().ADDTagayasu(vMas.Count);
						break;

					case "dot/幽香_水汲み":
						// Refills the can to its maximum.
						Global.GetInstance().m_Savedata.WaterUpToMax();
						Global.GetInstance().AudioSound.PlayAsSE("水をくむ", true);
						break;

					case "dot/幽香_水やり":

                        /* 水やり時の処理 */
                        vMas = GetMasRangeBySkill("じょうろ");
                        // Only tiles already named tilled land get watered, but one unit of water
                        // is used per action however many tiles change.
                        vMas.ForEach(m =>
                        {
                            if (m.GetMasName() == "耕地")
                            {
                                Map.GetInstance().SetMasDataAndImage(m.m_x, m.m_y, "耕地", "水あげ", 0.1f, FieldBehaviourScript.Instance.MapName, true, false);
                            }
                        });

						Global.GetInstance().m_Savedata.WaterDown(1);
						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("じょうろ");

                        Instance.GetPersonData().ADDMizuyari(vMas.Count);
						break;

					case "dot/幽香_豆まき":
						string dwSakumotsuBaseName = GetPersonData().GetTaneName();
						// The crop's footprint size is set on the tile before the crop itself. One
						// of the equipped seed item is then removed.
						ProgressHalfMasData.SetChildren(SakumotsuMaster.Instance.GetSize(dwSakumotsuBaseName));
						ProgressHalfMasData.SetNextSakumotsu(dwSakumotsuBaseName, 0.2f, true, false);
						Global.GetInstance().m_Savedata.RemoveItem(Instance.GetPersonData().EquipItemString, 1);
						break;

					case "dot/幽香_草むしり":

                        /* 草むしり時の処理 */
                        vMas = GetMasRangeBySkill("カマ");
                        // `sDropItem` is overwritten by each tile that can be pulled. At most one
                        // drop, from the last such tile, is added below.
                        vMas.ForEach(m =>
                        {
                            if (m.CanPullUp)
                            {
                                //ドロップアイテム（表示用）
                                 sDropItem = m.GetKousekiItem();
                                
                                m.RevertToOriginal(false);
                            }
                        });
						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("カマ");	//カマによる体力減少
                        Instance.GetPersonData().AddSeichiNum(vMas.Count);
						Global.GetInstance().AudioSound.PlayAsSE("収穫", true);

						break;

					case "dot/幽香_木を切る":

                        /* 木を切る時の処理 */
                        vMas = GetMasRangeBySkill("オノ");
                        // Each cuttable tile loses durability, and `TaikyuuDown`'s return is kept
                        // as the drop. As with weeding, only the last tile's value survives.
                        vMas.ForEach(m =>
                        {
                            if (m.CanCut)
                            {
                                // ドロップアイテム
                                sDropItem = m.TaikyuuDown("オノ");
                            }
                        });

						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("オノ");	//オノによる体力減少
                        Instance.GetPersonData().AddSeichiNum(vMas.Count);
						Global.GetInstance().AudioSound.PlayAsSE("オノ", true);

						break;

					case "dot/幽香_ハンマー":

                        /* ハンマーを振るう時の処理 */
                        vMas = GetMasRangeBySkill("ハンマー");
                        vMas.ForEach(m =>
                        {
                            if (m.CanHammer)
                            {
                               // ドロップアイテム
                                sDropItem = m.TaikyuuDown("ハンマー");
                            }
                        });

						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("ハンマー");	//ハンマーによる体力減少
                        Instance.GetPersonData().AddSeichiNum(vMas.Count);
						Global.GetInstance().AudioSound.PlayAsSE("ハンマー", true);

						break;

					case "dot/幽香_ジャンプ":
						break;

					case "dot/幽香_持ち上げる":
						// The tile's name is recorded as the held object; this is what
						// `IsHavingObject` tests. The tile is then reset to its original form.
						GetPersonData().StrHavingObject = ProgressHalfMasData.GetMasName();
						SetHavingGameObject(ProgressHalfMasData);
						ProgressHalfMasData.RevertToOriginal(false);
						break;

					case "dot/幽香_投げる":
						// Throwing drops the held object, so `IsHavingObject` becomes false before
						// the sprite is chosen below.
						ClearHavingObjects();

						m_dwTukareAnimeNum = GetPersonData().HPDownByItem("投げる");	//投げるによる体力減少
						m_throw = null;
						break;

                    case "dot/幽香_疲れ":
                        // Each finished tired animation uses up one of the remaining plays.
                        m_dwTukareAnimeNum--;
                        break;

					default:
						break;
				}

				// The animation name and state are reset first, so a new animation queued below
				// can set them again.
				m_sAnimeDot = null;

				Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eNormal;
                string sPersonDot = "dot/幽香";
                if (IsHavingObject) {
                    sPersonDot = "dot/幽香_持つ";
                }
				// The idle sprite depends on whether something is still carried after this action.
				GetComponent<Renderer>().material.mainTexture = TextureManager.GetTexture(sPersonDot);


                //体力＆疲労の検知による、疲れ＆DOWNモーション起動
                if (GetPersonData().HP <= 0 &&
                    GetPersonData().Hirou >= GetPersonData().MaxHirou)
                {
                    // Collapse needs both zero or negative HP and fatigue at or above the maximum.
                    // It moves the player to another map instead of playing tired animations.
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHirouDown;

                    MainScript.Instance.EndStart(FieldBehaviourScript.Instance.MapName, "永遠亭内装", false, 100.0f, string.Empty);
                }
                else if (m_dwTukareAnimeNum > 0)
                {
                    // For example, with `HPDownByItem` returning 2, the tired animation plays
                    // after the tool action (count 2), again when that ends (count 1), and stops
                    // when the count reaches 0.
                    m_sAnimeDot = "dot/幽香_疲れ";
                    DotChange();
                }

                if (string.IsNullOrEmpty(sDropItem) == false)
                {
                    // The drop is added after the state resets, so it is given even when a
                    // collapse or tired animation was just queued.
                    Global.GetInstance().m_Savedata.AddItem(sDropItem, 1, -1);
                    MainScript.Instance.SetMessage(sDropItem + "を拾った");
                }

			}
		}

        protected void DotChange()
        {
            // ドットを変更するとき
            if (!string.IsNullOrEmpty(m_sAnimeDot))
            {
                // Resets `m_dwHokouCnt`, sets the action state that `UpdateDotAction` waits for
                // and shows the first frame at once. An empty animation name changes nothing.
                m_dwHokouCnt = 0;
                Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eDotAnime;

                Texture2D pTexture2D = TextureManager.GetTexture(m_sAnimeDot);
                GetComponent<Renderer>().material.mainTexture = pTexture2D;
                DotUpdate();
            }
        }

        private bool IsHavingObject {
            get {
                // True when the person data holds any non-empty held-object name, set by the lift
                // action and cleared by the throw action.
                return !string.IsNullOrEmpty(this.GetPersonData().StrHavingObject);
            }
        }

        //通常更新処理
		protected override void UpdateNormal() {
			
			#region マップから出た時の処理
			if(m_isBeforeFlg)
			{
				// The flag is cleared first, so the return move happens only once.
				m_isBeforeFlg = false;

                transform.position = BeforeMas.NaturalPos;
                // Height is set to 0.5, whatever height `NaturalPos` holds.
                transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
			}
			#endregion

			#region 待ち時間更新
			if(m_dwTaikiCnt > 0)
				m_dwTaikiCnt--;
			#endregion

			#region キャラ移動
			//キャラの移動（向き変更も含む）
			UpdatePersonMove(GetComponent<Renderer>());
			#endregion

			#region マップ特効反応

            //強制イベント（ポーズイベント）
			if(MasData.CanAction == 0)
			{
				// Forced event on the player's tile. If the place is open (or has no limit), the
				// map changes; otherwise the player is pushed back with the closed message.
				string strEventname = MasData.GetEventName();
				PlaceOpenItem tPlaceOpen = new PlaceOpenItem(strEventname);
				if(tPlaceOpen.IsNoLimit || tPlaceOpen.IsOpen())
				{
					// The name is split on underscores: the second part is the destination and an
					// optional third part is passed on as the time. For example, "A_B" gives
					// destination "B" and an empty time, and "A_B_C" also passes "C".
					string strSubApp = strEventname.Split('_')[1];
					string nextMapTime = string.Empty;
					if(strEventname.Split('_').ToList().Count > 2)
					{
						nextMapTime = strEventname.Split('_')[2];
					}
					MainScript.Instance.EndStart(FieldBehaviourScript.Instance.MapName, strSubApp, false, 10.0f, nextMapTime);
					// Stopping here keeps later frames from firing the event again while the scene
					// change runs.
					IsStop = true;
				}
				else
				{
					m_isBeforeFlg = true;
					// Mirrors the tile ahead through the player's tile. For example, player (5,5)
					// facing (5,6) gives (5,4), one tile back.
					BeforeMas = new Mas(MasData.m_x + (MasData.m_x - ProgressMasDataIgnoreRange.m_x ), MasData.m_y + (MasData.m_y - ProgressMasDataIgnoreRange.m_y ));
					// The message ends in `m_eEndProcess`; `Update` turns that into normal, and
					// the next `UpdateNormal` moves the player back.
					MainScript.Instance.SetMessage(tPlaceOpen.GetHolidayMessage(), E_STATE.m_eEndProcess);
				}
			}
            //プレイヤーのみのイベント
			else if(MasData.CanAction == 1)
			{
				// The first two characters of the event name are dropped before matching, so names
				// shorter than two characters would throw.
				string event_name = MasData.GetEventName();
				switch(event_name.Substring(2))
				{
					case "場所移動":
						// The return tile is stored before the place menu opens, so the player is
						// moved back off the trigger tile.
						BeforeMas = new Mas( MasData.m_x + (MasData.m_x - ProgressMasDataIgnoreRange.m_x ), MasData.m_y + (MasData.m_y - ProgressMasDataIgnoreRange.m_y ));
						m_isBeforeFlg = true;
						MainScript.Instance.PlaceChoiceOb = new PlaceChoice(
							FieldBehaviourScript.Instance.MapName
						);
						Global.GetInstance().m_Savedata.m_eState = E_STATE.m_ePlaceMenu;
						break;
				}
			}
			#endregion

			#region キー操作


            //農具使用
			if(InputKey.IsButton2Down)
			{
				// Only one button is handled per frame, in this order. Buttons 2 and 3 step
				// forward or back through both farm tools and seeds.
				GetPersonData().SetNextItem(new List<string>(){
					"牧場道具",
                    "種"
				});
				Global.GetInstance().AudioSound.PlayAsSE("アイテム選択", true);
			}
			else if(InputKey.IsButton3Down)
			{
				GetPersonData().SetBeforeItem(new List<string>(){
					"牧場道具",
                    "種"
				});
				Global.GetInstance().AudioSound.PlayAsSE("アイテム選択", true);
			}
            else if (InputKey.IsButtonLDown)
            {
                // If no farm tool is equipped, this equips the hoe; otherwise it steps to the next
                // farm tool.
                if (GetPersonData().EquipItem == null
                    || GetPersonData().EquipItem.Kind != "牧場道具")
                {
                    GetPersonData().SetEquip(GetPersonData().GetItem("クワ"));
                }
                else
                {
                    GetPersonData().SetNextItem(new List<string>(){
                    "牧場道具"
				    });
                }
                Global.GetInstance().AudioSound.PlayAsSE("アイテム選択", true);
            }
            else if (InputKey.IsButtonRDown)
            {
                if (GetPersonData().EquipItem == null
                    || GetPersonData().EquipItem.Kind != "種")
                {
                    // Equips the first seed held, or shows a hint when none is held; pressing
                    // again steps through the seeds.
                    Item item = GetPersonData().GetFirstItemByKind("種");
                    if (item == null)
                    {
                        MainScript.Instance.SetHintMessage("種を持ってません");
                    }
                    else
                    {
                        GetPersonData().SetEquip(item);
                    }
                }
                else
                {
                    GetPersonData().SetNextItem(new List<string>(){
                    "種"
				    });
                }
                Global.GetInstance().AudioSound.PlayAsSE("アイテム選択", true);
            }
            //水を汲む
            else if (InputKey.IsButton1Down) 
			{
				// Drawing water needs water ahead and the watering can equipped.
				if(ProgressMasData.IsWater && GetPersonData().EquipItemString == "じょうろ")
				{
					m_sAnimeDot = "dot/幽香_水汲み";
					DotChange();
				}
            }
            //決定（あきらめ）ボタン
			else if(InputKey.IsButton0Down) 
			{
				//とりあえず、人がいる場合は話す
				if (ProgressPerson != null && ProgressPerson != GetPersonData() && m_dwTaikiCnt == 0)
				{
					m_dwTaikiCnt = 10;
                    MainScript.Instance.SetSerihuScript(ProgressPerson, FieldBehaviourScript.Instance.MapName, E_STATE.m_eNormal);
				}
				//とりあえず、看板とかだったらそれを起動する。（後ろは調べない）
				else if(ProgressMasData.CanAction == 2) {
					MainScript.Instance.SetMessageScript("Scripts/" + ProgressMasData.GetEventName(), E_STATE.m_eNormal);
				}
				//そこが作物（成長段階ごとの最初のやつ）だったら収穫
				else if(ProgressHalfMasData.CanShuukaku)
				{
					// Harvest starts only while the basket capacity is greater than the current
					// item count; when they are equal, the basket is full.
					if(Global.GetInstance().m_Savedata.KagoCapacity > ItemManager.GetHavingItemCnt())
					{
						m_sAnimeDot = "dot/幽香_収穫";
						DotChange();
					}
					else
					{
						MainScript.Instance.SetHintMessage("持ち物が一杯です");
					}
				}
                //持ち物を持っていたら、投げる
                else if (IsHavingObject)
                {
                    m_sAnimeDot = "dot/幽香_投げる";
                    Global.GetInstance().AudioSound.PlayAsSE("軽い一撃", true);
                    DotChange();
                }
				//テントだったら移動の確認
                else if (MasData.GetEventName() == "テント" || ProgressHalfMasData.CanStay)
				{
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
				}
				//水があったら水を汲む
				else if(ProgressMasData.IsWater && GetPersonData().EquipItemString == "じょうろ")
				{
					m_sAnimeDot = "dot/幽香_水汲み";
					DotChange();
				}
                //ベッドだったら
				else if(ProgressHalfMasData.CanSleep) 
				{
					Global.GetInstance().m_Savedata.m_eState =  E_STATE.m_eTentoChoice;
				}
				//料理ができるかどうか
				else if(ProgressHalfMasData.CanCook) 
				{
					Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eRyouriCommand;
				}
				//クワ使用で耕しできる場所
				else if(ProgressHalfMasData.IsTagayasu() && GetPersonData().EquipItemString == "クワ" )
				{
					m_sAnimeDot = "dot/幽香_耕す";
					DotChange();

					Global.GetInstance().AudioSound.PlayAsSE("クワ", true);
				}
				//耕地に対しての水やり
				else if(ProgressHalfMasData.GetMasName() == "耕地" && GetPersonData().EquipItemString == "じょうろ")
				{
					if(Global.GetInstance().m_Savedata.IsWaterExists)
					{
						m_sAnimeDot = "dot/幽香_水やり";
						DotChange();

						Global.GetInstance().AudioSound.PlayAsSE("ジョウロ", true);
					}
					else
					{
						MainScript.Instance.SetHintMessage("じょうろに水がありません");
					}

				}
				//作物がなく 種持ち状態で 種つけできる場所であることを確認
				else if (!ProgressHalfMasData.IsSakumotuExist
                    && GetPersonData().IsTaneKindEquipItem()
                    && GetPersonData().CanTanetsukeEquipItem()
					&& ProgressHalfMasData.CanTanetuke(ItemManager.GetTaneName(GetPersonData().EquipItemString))) {
					m_sAnimeDot = "dot/幽香_豆まき";
					DotChange();
				}
                else if (!ProgressHalfMasData.IsSakumotuExist
                    && GetPersonData().IsTaneKindEquipItem()
                    && GetPersonData().CanTanetsukeEquipItem()
                    && ProgressHalfMasData.CanTanetuke())
                {
					// Shows the required area. For example, a 3×3 crop marks from (x-1, y-1) with
					// extents 2 and 2 and says three by three is needed.
					Vector2 v = SakumotsuMaster.Instance.GetSize(ItemManager.GetTaneName(GetPersonData().EquipItemString));
					string str = GetPersonData().EquipItemString + "はタテ" + CommonFunctions.ReplaceZenkakuNum2("" + (int)v.y) + " ヨコ" + CommonFunctions.ReplaceZenkakuNum2("" + (int)v.x) + "の耕地が必要です";

					List<Mas> masList = Map.GetInstance().GetMasDataList(ProgressHalfMasData.m_x - (int)v.x / 2, ProgressHalfMasData.m_y - (int)v.y / 2, (int)v.x - 1, (int)v.y - 1, FieldBehaviourScript.Instance.MapName);
					SetErrorMas(masList, str);
                }
                else if (!ProgressHalfMasData.IsSakumotuExist
                    && GetPersonData().IsTaneKindEquipItem()
                    && ItemManager.CanTanetsuke(GetPersonData().EquipItemString)
                    && !ItemManager.IsSeasonOK(GetPersonData().EquipItemString))
                {
                    //その季節の作物ではないです
                    string str = GetPersonData().EquipItemString + "は" + SakumotsuMaster.Instance.GetSeasonStr(ItemManager.GetTaneName(GetPersonData().EquipItemString)) + "のみにしか植えられません";
                    // Reached when a seed is plantable in general but not in the current season.
                    MainScript.Instance.SetHintMessage(str);
                }
                //オノ使用で木を切る事ができる場所
				else if(ProgressHalfMasData.CanCut && GetPersonData().EquipItemString == "オノ" )
				{
					m_sAnimeDot = "dot/幽香_木を切る";
					DotChange();
				}
                //カマ使用で雑草をむしれる場所
				else if(ProgressHalfMasData.CanPullUp && GetPersonData().EquipItemString == "カマ" )
				{
					m_sAnimeDot = "dot/幽香_草むしり";
					DotChange();
				}
				//ハンマー使用で石くずせる
				else if(ProgressHalfMasData.CanHammer && GetPersonData().EquipItemString == "ハンマー" )
				{
					m_sAnimeDot = "dot/幽香_ハンマー";
					DotChange();
				}
				//持ち上げ可能
				else if(ProgressHalfMasData.CanPickUp )
				{
					// Lifting is the last resort, so any tool use that matches the tile ahead
					// comes before it.
					Global.GetInstance().AudioSound.PlayAsSE("収獲", true);
					m_sAnimeDot = "dot/幽香_持ち上げる";
					DotChange();
				}

            }
            //メニュー
			else if(InputKey.IsButtonSpaceDown) {
                // 幽香の家にいる場合は家のメニューを開く
                if (FieldBehaviourScript.Instance.MapName.StartsWith("幽香の家"))
                {
                    Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eHouseCommand;
                }
                else
                {
				Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eMenuCommand;
                }
			}
			#endregion
		}
        protected void SetErrorMas(List<Mas> masList,string message)
        {
            // Passes the tiles and text to the main script, which shows them as a hint.
            MainScript.Instance.SetHintMas(masList, message);
        }
        protected void UpdatePersonMove(Renderer pRenderer)
        {
            // Reset every frame, so the flag is true only on frames with direction input.
            m_isPersonMove = false;
            if (InputKey.IsJuujiKey)
			{
				m_isPersonMove = true;
				float fPersonMoveTmp = PersonScript.MoveSpeed;
				Vector3 pTempPos = transform.position;
				float fPosx = pTempPos.x;
				float fPosz = pTempPos.z;
				// Only one direction per frame: up, then down, left and right. Facing changes even
				// when the step is blocked.
				if (InputKey.IsUp)
				{
					m_PersonData.m_eMuki = E_Muki.UE;
					// The candidate position is tested at height 0 before the step is applied, and
					// the step is kept within 0 and the map's size.
					if (this.IsMovable(new Vector3(fPosx, 0,fPosz + fPersonMoveTmp)))
					{
						CommonFunctions.NumUpF(ref fPosz, fPersonMoveTmp,0, Map.GetInstance().NaturalMaxY);
					}
				}
				else if (InputKey.IsDown)
				{
					m_PersonData.m_eMuki = E_Muki.SHITA;
					if (this.IsMovable(new Vector3(fPosx, 0,fPosz - fPersonMoveTmp)))
					{
						CommonFunctions.NumUpF(ref fPosz, -fPersonMoveTmp, 0, Map.GetInstance().NaturalMaxY);
					}
				}
				else if (InputKey.IsLeft)
				{
					m_PersonData.m_eMuki = E_Muki.HIDARI;
					if (this.IsMovable(new Vector3(fPosx - fPersonMoveTmp, 0,fPosz)))
					{
						CommonFunctions.NumUpF(ref fPosx, -fPersonMoveTmp, 0, Map.GetInstance().NaturalMaxX);
					}
				}
				else if (InputKey.IsRight)
				{
					m_PersonData.m_eMuki = E_Muki.MIGI;
					if (this.IsMovable(new Vector3(fPosx + fPersonMoveTmp, 0,fPosz)))
					{
						CommonFunctions.NumUpF(ref fPosx, fPersonMoveTmp,0, Map.GetInstance().NaturalMaxX);
					}
				}
				
				pTempPos.x = fPosx;
				pTempPos.z = fPosz;
				// Only x and z are written back; the current height is kept.
				transform.position = pTempPos;
                // Updates the sprite for the new facing even when the move was blocked.
                SetMukiDot(pRenderer);
            }


            
        }

		public void OnGUI()
		{
		}
	}

}
