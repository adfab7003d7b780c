/*
 * Drives one field map scene: it loads a named map, sizes the ground planes to its grid, spawns
 * character objects from the map's CSV data, and advances the in-game clock each frame. Start
 * either initializes a new game (map, prologue, then SetHouseMap) or restores one through
 * LoadGame. Both paths go through InitializeMap, which runs LoadCharaData(true) and then
 * CreateCharaObjects(true). LoadCharaData must run first because CreateCharaObjects reads
 * m_charaFieldData. Update adds frames to a counter and advances the clock by 10 minutes once the
 * threshold is reached; at the 7→8, 11→12 and 15→16 hour changes it calls both loaders again with
 * isInit false to add and remove characters. Draw renders the date and equipped-item HUD while the
 * state is normal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class FieldBehaviourScript : MonoBehaviour
    {
        /// <summary>
        /// Character GameObjects spawned in this scene; each object's name is the m_keyName of the
        /// CharaFieldData it was built from, which is how lookups and removals match them.
        /// </summary>
        protected List<GameObject> charaObject = new List<GameObject>();

        /// <summary>
        /// Frames accumulated since the last 10-minute clock tick; Update resets it to 0 on every
        /// tick.
        /// </summary>
        private int m_frameCnt;

        /// <summary>
        /// Set to true by Update on each clock tick; this class never sets it back to false.
        /// </summary>
        public bool IsTimeUpdateFrame;
        /// <summary>
        /// Backing field for Instance, assigned in Start; it stays null until Start has run.
        /// </summary>
        static FieldBehaviourScript m_gameScript = null;

        /// <summary>
        /// The plane objects, renderers and textures are static, so all instances share them; Start
        /// fills the objects and renderers, and InitializeMap repositions them and swaps textures
        /// on each map load.
        /// </summary>
        static GameObject MainPlaneObj = null;
        static GameObject MainPlaneObj2 = null;
        static Renderer MainPlaneRenderer = null;
        static Renderer MainPlaneRenderer2 = null;
        static Texture2D TextureMap2D = null;
        static Texture2D TextureMap2D2 = null;

        /// <summary>
        /// Current map name; Start and LoadGame pass this initial value to InitializeMap, and each
        /// InitializeMap call overwrites it.
        /// </summary>
        string m_sMapName = "太陽の畑";
        static List<GameObject> m_tMainObject2List = new List<GameObject>();

        //キャラ動きマネージャとイベントマネージを更新
        private MapCharaMoveManager m_charaMoveManager;
        /// <summary>
        /// Cached on the first InitializeMap call that finds "UpperPlane"; because it is static,
        /// the cache survives later calls.
        /// </summary>
        private static GameObject m_goUpperPlane = null;

        /// <summary>
        /// Per-map character definitions built by LoadCharaData; CreateCharaObjects spawns only the
        /// entries whose IsActive is true.
        /// </summary>
        protected List<CharaFieldData> m_charaFieldData;

        //サウンドデータ
        private DataContent m_dataSound;

        //ゲット属性値
        public bool IsOutsideMap
        {
            get
            {
                // True only for the 17 map names listed here; any other name, including ones that
                // start with a listed name, returns false. InitializeMap uses it to show or hide
                // the upper plane.
                switch (MapName)
                {
                    case "太陽の畑":
                    case "博麗神社":
                    case "魔法の森":
                    case "霧の湖":
                    case "紅魔館":
                    case "人間の里":
                    case "命蓮寺":
                    case "神霊廟":
                    case "香霖堂":
                    case "白玉楼":
                    case "永遠亭":
                    case "妖怪の山":
                    case "守矢神社":
                    case "地霊殿":
                    case "輝針城":
                    case "マヨヒガ":
                    case "天界":    //天界もここに入れておこう
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the instance most recently started, or null before any Start.
        /// </summary>
        public static FieldBehaviourScript Instance { get { return m_gameScript; } }

        //おなじシーンにいる名前を指定して探す
        public GameObject GetCharaObject(string sName)
        {
            // Keeps only definitions with this display name that already have a spawned object,
            // then returns the first spawned object whose name matches one of their keys; returns
            // null if no such definition exists or none has been spawned yet.
            var charaField = m_charaFieldData.Where(m => m.m_DispName == sName).ToList()
                .Where(m => charaObject.Any(o => o.name == m.m_keyName)).ToList();
            if (charaField.Count > 0)
            {
                return charaObject.First(o => charaField.Any(c => c.m_keyName == o.name));
            }
            return null;
        }

        /// <summary>
        /// Exposes the live list itself, so changes made by callers affect this class's
        /// bookkeeping.
        /// </summary>
        public List<GameObject> CharaObject { get { return charaObject; } }
        /// <summary>
        /// 幽香の家のマップを設定する
        /// </summary>
        public void SetHouseMap()
        {
            // Acts only on the "太陽の畑" map. It first destroys any of the three house objects
            // present, so a house is never duplicated. m_houseScale 1–3 then selects one variant;
            // any other value returns and leaves no house.
            if (MapName == "太陽の畑")
            {

                var house1 = GameObject.Find("幽香家1");
                var house2 = GameObject.Find("幽香家2");
                var house3 = GameObject.Find("幽香家3");
                if (house1 != null) Destroy(house1);
                if (house2 != null) Destroy(house2);
                if (house3 != null) Destroy(house3);

                switch (Global.GetInstance().m_Savedata.m_houseScale)
                {
                    case 1:
                        SetKoyaMap();
                        break;
                    case 2:
                        SetRengaMap();
                        break;
                    case 3:
                        SetYoukanMap();
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// 幽香の家を小屋に
        /// </summary>
        protected void SetKoyaMap()
        {
            // Places the scale-1 house image on cell (28,30) as impassable, and makes the cell
            // below it walkable with an event name.
            Map.GetInstance().SetMasDataAndImage(28, 30, "移動不可", "幽香家1", 0.75f, MapName, false, false);
            Map.GetInstance().SetMasData(28, 29, "平地", "E_幽香の家小屋");
        }

        /// <summary>
        /// 幽香の家をレンガに
        /// </summary>
        protected void SetRengaMap()
        {
            // The scale-2 house uses the same anchor cell as the scale-1 house, but two entrance
            // cells. The empty-event impassable cells after it block the sides around the house
            // footprint.
            Map.GetInstance().SetMasDataAndImage(28, 30, "移動不可", "幽香家2", 0.75f, MapName, false, false);
            Map.GetInstance().SetMasData(28, 29, "平地", "E_幽香の家レンガ");
            Map.GetInstance().SetMasData(29, 29, "平地", "E_幽香の家レンガ");
            //壁にして行く
            Map.GetInstance().SetMasData(27, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(26, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(26, 30, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(26, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(27, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(28, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(29, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(30, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(30, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(30, 30, "移動不可", string.Empty);
        }

        /// <summary>
        /// 幽香の家を洋館に
        /// </summary>
        protected void SetYoukanMap()
        {
            // The scale-3 house is anchored at (30,30) with a five-cell entrance row (28–32, y
            // 29). Columns 27, 33 and 34 are then marked impassable as walls.
            Map.GetInstance().SetMasDataAndImage(30, 30, "移動不可", "幽香家3", 0.75f, MapName, false, false);
            Map.GetInstance().SetMasData(30, 29, "平地", "E_幽香の家屋敷");
            Map.GetInstance().SetMasData(29, 29, "平地", "E_幽香の家屋敷");
            Map.GetInstance().SetMasData(28, 29, "平地", "E_幽香の家屋敷");
            Map.GetInstance().SetMasData(31, 29, "平地", "E_幽香の家屋敷");
            Map.GetInstance().SetMasData(32, 29, "平地", "E_幽香の家屋敷");
            //壁にして行く
            Map.GetInstance().SetMasData(27, 32, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(27, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(27, 30, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(27, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(33, 32, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(33, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(33, 30, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(33, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(33, 28, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(34, 32, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(34, 31, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(34, 30, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(34, 29, "移動不可", string.Empty);
            Map.GetInstance().SetMasData(34, 28, "移動不可", string.Empty);
            // Find returns null if "幽香家3" does not exist. The call relies on SetMasDataAndImage
            // having created that object just above, and then moves it to a fixed local position.
            var youkan = GameObject.Find("幽香家3");
            youkan.transform.localPosition = new Vector3(315, 0.7f, 370);
        }

        /// <summary>
        /// キャラのセリフファイル名を取得する
        /// </summary>
        /// <param name="keyName">セリフのファイルをゲットするためのキーネーム</param>
        public string GetSerihuName(string keyName)
        {
            // Asks the move manager first. Only when it returns null or empty does the code fall
            // back to the first non-empty script file of an active definition whose display name
            // equals keyName. If neither source has a value, the manager's empty result is
            // returned.
            string charaserihu = m_charaMoveManager.GetCharaSerihu(keyName);

            if (string.IsNullOrEmpty(charaserihu))
            {
                foreach (var f in m_charaFieldData)
                {
                    if (f.m_DispName == keyName && f.IsActive)
                    {
                        foreach (var s in f.ScriptList)
                        {
                            if (!string.IsNullOrEmpty(s))
                            {
                                return s;
                            }
                        }
                    }
                }
            }

            return charaserihu;
        }

        /// <summary>
        /// マップにキャラの追加や削除をするときに使用します
        /// </summary>
        public void PrepareLoad()
        {
            // Destroys every child under the "HelpYousei" object. Find returns null when that
            // object is absent, so the scene must contain it.
            var parent = GameObject.Find("HelpYousei").transform;
            NGUITools.DestroyChildren(parent);
        }

        /// <summary>
        /// キャラのデータを取得します
        /// </summary>
        /// <param name="isInit"></param>
        public virtual void LoadCharaData(bool isInit = true)
        {
            // Scans the character grid row by row. Every non-blank cell key can match several
            // script rows, and each row that has a "キャラ名" value becomes one CharaFieldData, so one
            // key can yield several definitions.
            List<CharaFieldData> tmpCharaFieldData = new List<CharaFieldData>();

            for (int cnty = 0; cnty < Map.GetInstance().MaxMasY; cnty++)
            {
                for (int cntx = 0; cntx < Map.GetInstance().CharaDatacontent.ColNum(cnty); cntx++)
                {
                    // Trim is called on the returned value, so a null cell would throw here; the
                    // data is expected to return strings.
                    string sCharakeyName = Map.GetInstance().CharaDatacontent.GetData(cnty, cntx);

                    if (!string.IsNullOrEmpty(sCharakeyName.Trim())) //キャラクタ名キーがあれば
                    {
                        var charaScriptrows = Map.GetInstance().CharaScriptDatacontent.GetRowsByKey(sCharakeyName);
                        charaScriptrows.ForEach(cnt =>
                        {
                            string sName = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "キャラ名");
                            if (!string.IsNullOrEmpty(sName)) //キャラ名がスクリプトで定義されていれば
                            {
                                string sSpeed = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "移動");
                                // Grid rows are stored top-down but Mas counts y bottom-up. For
                                // example, with MaxMasY 40, row 0 maps to y 39 and row 39 maps to
                                // y 0.
                                Mas mas = new Mas(cntx, Map.GetInstance().MaxMasY - cnty - 1);
                                ECharaMoveType eCharamovetype = CommonFunctions.GetMoveType(sSpeed);
                                string sInitialMuki = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "向き");
                                string sShowDay = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "日付");    //日付
                                string sEvent = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "曜日");    //曜日
                                string sTime = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "時間帯");    //時間帯
                                string sSeason = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "季節");    //季節
                                // The trailing true fetches every value of the script-file column
                                // as a list; GetSerihuName later returns the first non-empty one.
                                List<string> ScriptList = Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "スクリプトファイル", true);
                                CharaFieldData charadata = new CharaFieldData(sCharakeyName, sName, mas, eCharamovetype, CommonFunctions.GetMuki(sInitialMuki), sShowDay, sEvent, sTime, sSeason, ScriptList);

                                // A definition is active by default only when its "デフォルト" column
                                // is empty; any text there makes it start inactive.
                                bool isDefaultActive = string.IsNullOrEmpty(Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "デフォルト"));

                                int flagOn = CommonFunctions.IntParse(Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "フラグオン"));
                                // A flag id that parses to 0 (blank or non-numeric is assumed to
                                // parse that way) is stored as -1. For example, "" becomes 0 and
                                // is stored as -1, while "12" stays 12.
                                flagOn = flagOn == 0 ? -1 : flagOn;
                                int flagOff = CommonFunctions.IntParse(Map.GetInstance().CharaScriptDatacontent.GetData(cnt, "フラグオフ"));
                                flagOff = flagOff == 0 ? -1 : flagOff;
                                charadata.SetActiveFlg(isDefaultActive, flagOn, flagOff);

                                tmpCharaFieldData.Add(charadata);
                            }
                        });
                    }
                }
            }

            // On init, the whole list is replaced. Otherwise, definitions sharing a key with the
            // freshly loaded ones are removed and the fresh ones are appended, so entries with
            // other keys stay untouched.
            if (isInit)
            {
                //初期は表示でtrue
                m_charaFieldData = new List<CharaFieldData>();
                m_charaFieldData.AddRange(tmpCharaFieldData);
            }
            else
            {
                //すでに該当charakeyNameを含むCharaDataは削除して追加する
                //ただしキャラ名が違うが位置は同じ座標に別のキャラがいる場合は呼出中かも知れないので削除しない。
                m_charaFieldData.RemoveAll(c => tmpCharaFieldData.Any(t => t.m_keyName == c.m_keyName));
                tmpCharaFieldData.RemoveAll(t => m_charaFieldData.Any(c => c.m_keyName == t.m_keyName));
                m_charaFieldData.AddRange(tmpCharaFieldData);
            }

            //キャラデータから呼出中のヘルプ幽霊と同じ名前のデータを削除
            m_charaFieldData = m_charaFieldData.Where(c => !(Global.GetInstance().m_Savedata.YouseiHelpList
                .Any(y => y.Name == c.m_DispName && y.IsWorkingTime() && y.GetPlaceName() != this.MapName))).ToList();
        }

        /// <summary>
        /// スクリプトをロードしてCharacter_officeデータを作る
        /// </summary>
        /// <param name="isInit"></param>
        public virtual void CreateCharaObjects(bool isInit = true)
        {
            // On init, every existing object is ended and destroyed. On a refresh, only objects
            // that no longer have an active definition with their key are removed. They are
            // collected first and removed afterwards because the list cannot be modified while it
            // is being iterated.
            if (charaObject != null) //charaObjectは起動シーンにいるキャラクタのObjectデータ
            {
                List<GameObject> tmpObject = new List<GameObject>();

                foreach (var chara in charaObject)
                {
                    if (isInit || !m_charaFieldData.Any(c => c.m_keyName == chara.name && c.IsActive))
                    {
                        // Calls End before Destroy so the PersonScript can finish its work;
                        // Destroy in Unity takes effect only after the current frame.
                        chara.GetComponent<PersonScript>().End(); //中の処理を終える
                        Destroy(chara); //Destroyを自分でやる
                        tmpObject.Add(chara);
                    }
                }

                charaObject.RemoveAll(c => tmpObject.Contains(c));
            }


            if (isInit)
            {
                // On init, a fresh list replaces the old one. The earlier loop has already
                // destroyed everything it held.
                charaObject = new List<GameObject>();
            }

            //ここから設置する名前の重複を存在を持っている
            PersonManager.TmpMobPeople = new List<PersonData>();
            // On a refresh, definitions whose key already has a spawned object are skipped, so an
            // unchanged character keeps its object and state.
            var active_charalist = //アクティブかつまだcharaObjectにいないヤツのみ、もしくは初期化中
                m_charaFieldData.Where(c => c.IsActive && (isInit || (!charaObject.Any(o => o.name == c.m_keyName)))).ToList();

            //キャラデータから呼出中のヘルプ幽霊と同じ名前のデータがある場合は終了させる
            Global.GetInstance().m_Savedata.YouseiHelpList.Where(y => active_charalist.Any(c => c.m_DispName == y.Name)).ToList()
                .ForEach(y => y.End());

            foreach (var chara in active_charalist)
            {
                GameObject obj, gameObject;

                PersonData personData = PersonManager.GetPersonData(chara.m_DispName, true);
                // The E_Main move type spawns the "MainPerson" prefab and initializes the
                // MainPersonScript singleton. Every other move type spawns "BasePerson" with its
                // own PersonScript.
                if (chara.m_e_movetype == ECharaMoveType.E_Main) //十字キーで動けるやつだけ・・
                {
                    //mainPersonのロードはこっち
                    obj = ObjectManager.GetObject("MainPerson");
                    gameObject = CommonFunctions.Instantiate2(obj, chara.m_startmas.NaturalPos, Quaternion.EulerRotation(new Vector3(0, 0, 0)));
                    // Every spawned object is turned 180° about Y after instantiation.
                    gameObject.transform.Rotate(new Vector3(0, 180, 0));
                    MainPersonScript.Instance.Initialize(personData);
                    gameObject.name = chara.m_keyName;

                    //アイテムを持っているかどうかを確認しベースのキャラに切り替える
                    if (!string.IsNullOrEmpty(gameObject.GetComponent<PersonScript>().GetPersonData().StrHavingObject))
                    {
                        gameObject.GetComponent<PersonScript>().LoadHavingGameObject(gameObject.GetComponent<PersonScript>().GetPersonData().StrHavingObject);
                        gameObject.GetComponent<Renderer>().material.mainTexture = TextureManager.GetTexture("dot/幽香_持つ");
                    }
                }
                else //キャラはこっち
                {
                    obj = ObjectManager.GetObject("BasePerson");
                    gameObject = CommonFunctions.Instantiate2(obj, chara.m_startmas.NaturalPos, Quaternion.EulerRotation(new Vector3(0, 0, 0)));
                    gameObject.transform.Rotate(new Vector3(0, 180, 0));

                    //キャラデータに持っていないキャラの場合
                    if (!Global.GetInstance().m_Savedata.m_charadata.ContainsKey(chara.m_DispName)
                        || Global.GetInstance().m_Savedata.m_charadata[chara.m_DispName].IsMob)
                    {
                        personData = new PersonData(personData, chara.m_DispName);
                        PersonManager.TmpMobPeople.Add(personData);
                        gameObject.GetComponent<PersonScript>().Initialize(personData);
                        gameObject.name = chara.m_keyName;
                    }
                    else
                    {
                        gameObject.GetComponent<PersonScript>().Initialize(personData);
                        gameObject.name = chara.m_keyName;
                    }
                }

                //位置を0.5に揃える
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0.5f, gameObject.transform.position.z);
                //初期の向きを変更
                personData.m_eMuki = chara.m_eMuki;
                personData.PScript.MoveType = chara.m_e_movetype;
                charaObject.Add(gameObject);

            }
        }

        public void RemoveCharaObject(string sKeyName)
        {
            // Removes only the first object with this name; a missing name does nothing.
            if (charaObject.Any(c => c.name == sKeyName))
            {
                var obj = charaObject.First(c => c.name == sKeyName);
                Destroy(obj);
                charaObject.Remove(obj);
            }
        }

        void Start()
        {
            // The singleton is set before anything else so other code can use Instance during the
            // initialization below.
            m_gameScript = this;

            Global.Initialize();
            // SetDontDestory is called with false for both named objects here. Both must exist,
            // and Start also uses "MainPlane" and "MainPlane2", which throw if missing.
            CommonFunctions.SetDontDestory("MapTipObject", false);
            CommonFunctions.SetDontDestory("TransparentPlane", false);
            MainPlaneObj = GameObject.Find("MainPlane");
            MainPlaneRenderer = MainPlaneObj.GetComponent<Renderer>();
            MainPlaneObj2 = GameObject.Find("MainPlane2");
            MainPlaneRenderer2 = MainPlaneObj2.GetComponent<Renderer>();
            Global.GetInstance().m_Savedata.m_eState = E_STATE.m_eNormal;

            // A fresh start loads the default map, plays the prologue script only when the debug
            // level is 0, resets the ranch and places the house. Any other start restores from
            // save data through LoadGame.
            if (Global.GetInstance().IsStart)
            {
                DropItemManager.Init(false);
                //少し上に表示することを仮のプロローグ表示とする。
                InitializeMap(m_sMapName);

                if (Global.G_dwDebug == 0)
                {
                    MainScript.Instance.SetMessageScript("Scripts/プロローグ", E_STATE.m_eNormal);
                }

                // The house must be set after InitializeMap, because the map data it edits is
                // loaded there.
                Map.GetInstance().BokujouReset();
                this.SetHouseMap();
            }
            else
            { //初回以外の開始の場合
                LoadGame();
            }
        }

        //セーブデータの復元はこっち
        public void LoadGame()
        {
            // Reloads the map and then reapplies object images and visibility from the restored
            // save. DropItemManager is initialized with true here, where a new game uses false.
            InitializeMap(m_sMapName);
            Map.GetInstance().ReLoadObjectImages();

            DisplayMapObject(m_sMapName);

            DropItemManager.Init(true);
            //幻想ゲットイベント初期化
            MainScript.Instance.LoadHelpYousei();
        }

        public string MapName{ get{ return m_sMapName;}}

        /// <summary>
        /// マップオブジェクトを表示する
        /// </summary>
        public void DisplayMapObject(string sMapName)
        {
            // Shows only the children of "MapObject" named exactly sMapName or sMapName + "_作物",
            // and hides all others, including those of the previous map.
            var obj = ObjectManager.GetObject("MapObject");
            for (int cnt = 0; cnt < obj.transform.childCount; cnt++)
            {
                var child = obj.transform.GetChild(cnt);
                child.gameObject.SetActive(child.gameObject.name == sMapName || child.gameObject.name == sMapName + "_作物");
            }
        }

        public void InitializeMap(string sMapName)
        {
            DisplayMapObject(sMapName);
            m_sMapName = sMapName;

            //サウンド設定
            if (m_dataSound == null)
            {
                // The sound table is loaded once and reused on later map changes.
                m_dataSound = new DataContent("csvdata/サウンド");
            }
            // Looks up the BGM by map row and current-season column, falling back to the "デフォルト"
            // column when that cell is empty.
            string sSound = m_dataSound.GetData(MapName, Global.GetInstance().Season);
            if (string.IsNullOrEmpty(sSound))
            {
                sSound = m_dataSound.GetData(MapName, "デフォルト");
            }
            Global.GetInstance().AudioSound.PlayAsBGM(sSound, 0);

            // InitMapData must run before anything below, since MaxMasX, MaxMasY and the character
            // grid all come from the newly loaded map.
            Map.GetInstance().InitMapData("map/" + m_sMapName, m_sMapName);
            if (MainPlaneObj != null)
            {
                // Centres the plane on the grid and scales it by size/10, which makes a mesh 10
                // units across span the whole map. For example, with a MasSize of 1, a 40×30 map
                // gives centre (20, 0, 15) and scale (4, 1, 3).
                MainPlaneObj.transform.localPosition = new Vector3((Map.GetInstance().MaxMasX / 2.0f * Map.GetInstance().MasSize), 0, (Map.GetInstance().MaxMasY) / 2.0f * Map.GetInstance().MasSize);
                MainPlaneObj.transform.localScale = new Vector3(Map.GetInstance().MaxMasX / 10.0f * Map.GetInstance().MasSize, 1f, Map.GetInstance().MaxMasY / 10.0f * Map.GetInstance().MasSize);
                if (TextureMap2D != null)
                {
                    TextureMap2D = null;
                }

                //幽香の家で夜の場合
                if (m_sMapName.StartsWith("幽香の家")
                    && (Global.GetInstance().m_Savedata.m_datetime.Hour >= 19 || Global.GetInstance().m_Savedata.m_datetime.Hour < 6))
                {
                    TextureMap2D = TextureManager.GetTexture("map/" + m_sMapName + "_2D夜");
                }
                else
                {
                    TextureMap2D = TextureManager.GetTexture("map/" + m_sMapName + "_2D");
                }

                MainPlaneRenderer.material.SetTexture("_MainTex", TextureMap2D);
            }

            if (MainPlaneObj2 != null)
            {
                MainPlaneObj2.transform.localPosition = new Vector3((Map.GetInstance().MaxMasX / 2.0f * Map.GetInstance().MasSize), 1, (Map.GetInstance().MaxMasY) / 2.0f * Map.GetInstance().MasSize);
                MainPlaneObj2.transform.localScale = new Vector3(Map.GetInstance().MaxMasX / 10.0f * Map.GetInstance().MasSize, 1f, Map.GetInstance().MaxMasY / 10.0f * Map.GetInstance().MasSize);
                if (TextureMap2D2 != null)
                {
                    TextureMap2D2 = null;
                }
                // The second plane is shown only if the map has a "_2D_2" texture and is hidden
                // otherwise, so maps without an overlay show nothing stale from a previous map.
                TextureMap2D2 = TextureManager.GetTexture("map/" + m_sMapName + "_2D_2");
                if (TextureMap2D2 != null)
                {
                    MainPlaneObj2.SetActive(true);
                    MainPlaneRenderer2.material.SetTexture("_MainTex", TextureMap2D2);
                }
                else
                {
                    MainPlaneObj2.SetActive(false);
                }
            }

            // 初期化。メインキャラクタ設置
            LoadCharaData(true);
            CreateCharaObjects(true);

            CameraScript.Instance.SetCameraTarget(MainPersonScript.Instance.MasData, true);

            //地面を塗りつぶす黒平面をマップの大きさと座標に合わせる
            GameObject cube = GameObject.Find("TransparentPlane");
            if (cube != null)
            {
                // Same centre and size/10 scale as the main plane, at Y 0.05, with the texture
                // tiled once per grid cell (tiling = MaxMasX × MaxMasY).
                cube.transform.localPosition = new Vector3((Map.GetInstance().MaxMasX / 2.0f * Map.GetInstance().MasSize), 0.05f, (Map.GetInstance().MaxMasY) / 2.0f * Map.GetInstance().MasSize);
                cube.transform.localScale = new Vector3(Map.GetInstance().MaxMasX / 10.0f * Map.GetInstance().MasSize, 0f, Map.GetInstance().MaxMasY / 10.0f * Map.GetInstance().MasSize);

                Vector2 vec;
                vec.x = Map.GetInstance().MaxMasX;
                vec.y = Map.GetInstance().MaxMasY;

                cube.GetComponent<Renderer>().material.SetTextureScale("_MainTex", vec);
            }

            if (m_goUpperPlane == null)
            {
                m_goUpperPlane = GameObject.Find("UpperPlane");
            }
            if (m_goUpperPlane != null)
            {

                // Placed 50 units above the grid. It is visible only on maps where IsOutsideMap is
                // true.
                m_goUpperPlane.transform.localPosition = new Vector3((Map.GetInstance().MaxMasX / 2.0f * Map.GetInstance().MasSize), 50, (Map.GetInstance().MaxMasY) / 2.0f * Map.GetInstance().MasSize);
                m_goUpperPlane.transform.localScale = new Vector3(Map.GetInstance().MaxMasX / 10.0f * Map.GetInstance().MasSize, 0f, Map.GetInstance().MaxMasY / 10.0f * Map.GetInstance().MasSize);
                m_goUpperPlane.SetActive(this.IsOutsideMap);
            }

            var groundGameobject = ObjectManager.GetObject("groundcube");
            groundGameobject.SetActive(true);
            // A box one unit larger than the map on each axis, 10 units tall, with its centre at Y
            // -10.3, so it sits beneath the grid.
            groundGameobject.transform.localScale = new Vector3((Map.GetInstance().MaxMasX * Map.GetInstance().MasSize) + 1, 10, (Map.GetInstance().MaxMasY * Map.GetInstance().MasSize) + 1);
            groundGameobject.transform.localPosition = new Vector3((Map.GetInstance().MaxMasX / 2.0f * Map.GetInstance().MasSize), -10.3f, (Map.GetInstance().MaxMasY) / 2.0f * Map.GetInstance().MasSize);
            // The previous map's movement manager is ended before being replaced, so its
            // characters stop updating.
            if (m_charaMoveManager != null)
            {
                m_charaMoveManager.AllEnd();
            }
            m_charaMoveManager = new MapCharaMoveManager();
        }

        void Update()
        {
            if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eNormal)
            {
                // FrameAddCnt frames are added per Update. A tick happens once TenMinutsuFrameNum
                // is reached and no message is showing; in debug mode, Button3 forces a tick.
                m_frameCnt += Global.FrameAddCnt;
                if ((Global.TenMinutsuFrameNum <= m_frameCnt && !MessageDisp.IsMessage) || (Global.G_dwDebug > 0 && InputKey.IsButton3))
                {
                    m_frameCnt = 0;
                    var preTime = Global.GetInstance().m_Savedata.m_datetime;
                    // At 5:50 the clock does not go to 6:00; the day ends instead, and the
                    // heroine loses 15 HP and gains 10 fatigue for staying up.
                    if (Global.GetInstance().m_Savedata.m_datetime.Hour == 5 && Global.GetInstance().m_Savedata.m_datetime.Minute == 50)
                    {
                        var dateAdd = new DateAdd(1, false, false, null);
                        dateAdd.MoveImmedieately();
                        MainPersonScript.Instance.GetPersonData().UpHP(-15);
                        MainPersonScript.Instance.GetPersonData().Hirou += 10;
                    }
                    else
                    {
                        Global.GetInstance().m_Savedata.m_datetime = Global.GetInstance().m_Savedata.m_datetime.AddMinutes(10);
                    }
                    // Helpers are reloaded on every 10-minute tick, not only when the hour
                    // changes.
                    MainScript.Instance.LoadHelpYousei();

                    //7時から8時へ、11時から12時へ、15時から16時へ変わったときにキャラを更新
                    if ((preTime.Hour == 7 && Global.GetInstance().m_Savedata.m_datetime.Hour == 8)
                        || (preTime.Hour == 11 && Global.GetInstance().m_Savedata.m_datetime.Hour == 12)
                        || (preTime.Hour == 15 && Global.GetInstance().m_Savedata.m_datetime.Hour == 16))
                    {
                        LoadCharaData(false);
                        CreateCharaObjects(false);

                        Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(yousei =>
                        {
                            yousei.WorkDone();
                        });
                    }
                    IsTimeUpdateFrame = true;
                }

                if (Global.G_dwDebug > 0 && Input.GetKeyDown(KeyCode.Escape))
                {
                    MainScript.Instance.UpdateDaily();
                }
                // The movement manager updates only in the normal state, so characters stop moving
                // during other states, while Draw below is still called every frame.
                m_charaMoveManager.Update();
            }
            Draw();
        }

        void Draw()
        {
            // Draw is called from Update and renders immediate-style HUD elements each frame;
            // nothing is drawn outside the normal state.
            if (Global.GetInstance().m_Savedata.m_eState == E_STATE.m_eNormal)
            {
                NGUI2D.DrawUITexture("dashu", new Rect(20, 20, 200, 80), "dateborad", true, 1f, 0);
                NGUI2D.DrawUILabel("datestring1", new Rect(40, 40, 60, 30), Global.GetInstance().DayString, 22, Color.white, UIWidget.Pivot.Right, 1, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
                NGUI2D.DrawUILabel(new Rect(110, 40, 40, 30), Global.GetInstance().Date, 22);
                NGUI2D.DrawUILabel(new Rect(150, 40, 40, 30), Global.GetInstance().Season, 22);
                NGUI2D.DrawUILabel(new Rect(80, 60, 80, 30), Global.GetInstance().m_Savedata.m_datetime.ToString("HH時 mm分"), 22);
                if (Global.G_dwDebug > 0)
                {
                    CommonFunctions.DrawGUILabel(new Rect(30, 120, 50, 30), "体力", 24, Color.white, UIWidget.Pivot.Left);
                    CommonFunctions.DrawGUILabel(new Rect(90, 120, 50, 30), MainPersonScript.Instance.GetPersonData().HP + "/" + MainPersonScript.Instance.GetPersonData().MaxHp, 22, Color.yellow, UIWidget.Pivot.Left);
                    CommonFunctions.DrawGUILabel(new Rect(30, 150, 50, 30), "疲労", 24, Color.white, UIWidget.Pivot.Left);
                    CommonFunctions.DrawGUILabel(new Rect(90, 150, 50, 30), MainPersonScript.Instance.GetPersonData().Hirou + "", 22, Color.yellow, UIWidget.Pivot.Left);
                }

                // Rectangles anchored 70 pixels above the bottom edge: selection box (300 px from
                // the right), stack count box (120 px) and icon box (70 px).
                Rect itemselect = new Rect(Screen.width - 300, Screen.height - 70, 180, 50);
                Rect itemicon = new Rect(Screen.width - 70, Screen.height - 70, 50, 50);
                Rect itemstack = new Rect(Screen.width - 120, Screen.height - 70, 50, 50);
                

                NGUI2D.DrawUITexture("itemselect", itemselect, "item_select", true, 1f, 0);
                Color selectcolor = Color.yellow;

                //name_textかiconのどっちかがあるとき
                if (!string.IsNullOrEmpty(MainPersonScript.Instance.GetPersonData().EquipItemString) && MainPersonScript.Instance.GetPersonData().EquipItemString != "NO ITEM")
                {
                    NGUI2D.DrawUITexture("itemselect_tx2", itemstack, "item_select", true, 0.8f, 1);
                    NGUI2D.DrawItemIcon("itemselect_tx" + MainPersonScript.Instance.GetPersonData().EquipItemString, MainPersonScript.Instance.GetPersonData().EquipItemString, itemstack, true, 2);
                    // For seeds the count is the held quantity, and the name turns gray when
                    // planting is not possible now. For "じょうろ" the count is the remaining water;
                    // other items show no count.
                    if (MainPersonScript.Instance.GetPersonData().EquipItem.Kind == "種")
                    {
                        //種を植えられない状態では、非選択状態の色にする
                        if (!MainPersonScript.Instance.GetPersonData().EquipItem.CanTanetsuke())
                        {
                            selectcolor = Color.gray;
                        }

                        NGUI2D.DrawUITexture("itemselect_tx4", itemicon, "item_select", true, 0.8f, 1);
                        NGUI2D.DrawUILabel("itemselect_tx5", itemicon, CommonFunctions.ReplaceZenkakuNum2(MainPersonScript.Instance.GetPersonData().EquipItem.GetItemValue().m_having_cnt.ToString()), 22, Color.white, UIWidget.Pivot.Center, 1, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
                    }
                    else if (MainPersonScript.Instance.GetPersonData().EquipItemString == "じょうろ")
                    {
                        NGUI2D.DrawUITexture("itemselect_tx4", itemicon, "item_select", true, 0.8f, 1);
                        NGUI2D.DrawUILabel("itemselect_tx5", itemicon, CommonFunctions.ReplaceZenkakuNum2(Global.GetInstance().m_Savedata.WaterCnt().ToString()), 22, Color.white, UIWidget.Pivot.Center, 1, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
                    }
                }
                NGUI2D.DrawUILabel("itemselect_tx3", 
                    new Rect(itemselect.xMin + 20, itemselect.yMin, itemselect.width - 40, itemselect.height), 
                    MainPersonScript.Instance.GetPersonData().EquipItemString, 
                    22, selectcolor, UIWidget.Pivot.Center, 1, true, 0, 2, UILabel.Overflow.ResizeFreely, 2);
            }
        }
    }
}
