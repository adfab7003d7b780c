/*
 * Keeps a grid of Mas tiles per named map in save data, converts between world positions and tile
 * indices, and drives scheduled characters across that grid. Map is one shared instance, and
 * InitMapData must run first: it sets the size fields that lookups bound against and the tables
 * that MapCharaMoveManager reads. MapCharaMoveManager builds one CharaMove per schedule row, and
 * its Update is passed on to each of them. Each CharaMove compares the game clock with its
 * schedule, finds a breadth-first path with SetRouteToTarget and steps a spawned PersonScript
 * along it. MapMaster answers whether a tile name is tillable or walkable from its own table.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Assets._PlayerScript;

using UnityEngine;
using UnityEngine.UI;

namespace Assets._PlayerScript
{
    /// <summary>
    /// Grid reads always go to save data through Global, so this object itself holds only the map
    /// size and the three data tables from the last InitMapData call.
    /// </summary>
    class Map
    {
        /// <summary>
        /// World units per tile side. The conversions below use its integer half, 16 with the
        /// default, as the offset to the tile centre.
        /// </summary>
        public int MasSize = 32;

        /// <summary>
        /// World extents set by InitMapData. The -1 start value keeps IsInitialized false and makes
        /// MaxMasX and MaxMasY compute 0 until then.
        /// </summary>
        public int NaturalMaxX = -1;
        public int NaturalMaxY = -1;

        /// <summary>
        /// The three tables are replaced on every InitMapData call, even when the grid itself is
        /// kept from save data.
        /// </summary>
        DataContent charaScriptDatacontent;
        public DataContent CharaScriptDatacontent { get { return this.charaScriptDatacontent; } }
        DataContent charaDatacontent;
        public DataContent CharaDatacontent { get { return this.charaDatacontent; } }
        DataContent charaMoveDatacontent;
        public DataContent CharaMoveDatacontent { get { return this.charaMoveDatacontent; } }


        /// <summary>
        /// get mas instance by position
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Mas GetMas(Vector3 pos)
        {
            // Removes the half-tile centre offset and divides by the tile size, the inverse of
            // GetPos: x 112 gives (112 - 16) / 32 = 3.
            Mas m = new Mas((pos.x - this.MasSize / 2) / this.MasSize, (pos.z - this.MasSize / 2) / this.MasSize);
            m = GetMas(m.m_x, m.m_y);

            return GetMas(m.m_x, m.m_y);
        }


        /// <summary>
        /// get mas instance by mas number
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Mas GetMas(int x, int y)
        {
            // Both indices go through CommonFunctions.NumUp with 0 and the last valid index as
            // bounds before indexing; SearchMas passes neighbour indices one step past the grid
            // edge into this method.
            CommonFunctions.NumUp(ref x, 0, 0, Map.GetInstance().MaxMasX - 1);
            CommonFunctions.NumUp(ref y, 0, 0, Map.GetInstance().MaxMasY - 1);

            // Reads the map currently named by FieldBehaviourScript, indexing row first by y and
            // then column by x, so the grid is a list of rows.
            return Global.GetInstance().m_Savedata.GetFieldData(FieldBehaviourScript.Instance.MapName)[y][x];
        }

        /// <summary>
        /// get position by mas
        /// </summary>
        /// <param name="mas"></param>
        /// <returns></returns>
        public Vector3 GetPos(Mas mas)
        {
            // Returns the tile centre at ground height: tile (3, 5) with size 32 gives (3 * 32 +
            // 16, 0, 5 * 32 + 16) = (112, 0, 176).
            Vector3 res = new Vector3(mas.m_x * this.MasSize + this.MasSize / 2, 0, mas.m_y * this.MasSize + this.MasSize / 2);
            return res;
        }

        /// <summary>
        /// update daily
        /// maintain sakumotsu status
        /// </summary>
        public void UpdateDaily()
        {
            // Only the hard-coded field map is advanced, whatever map is current; each of its
            // tiles gets UpdateSakumotu once per call.
            Global.GetInstance().m_Savedata.GetFieldData("太陽の畑").ForEach(line => line.ForEach(mas => mas.UpdateSakumotu()));
        }

        /// <summary>
        /// get mas declarated event name
        /// </summary>
        /// <param name="sEventName">event name</param>
        /// <returns></returns>
        public Mas GetEventMas(string sEventName)
        {
            // Stays null when no tile carries the name; when several do, the scan keeps
            // overwriting, so the last match in row order is returned.
            Mas res = null;
            Global.GetInstance().m_Savedata.GetFieldData(FieldBehaviourScript.Instance.MapName).ForEach(s => s.ForEach(a =>
                {
                    if (a.GetEventName() == sEventName)
                    {
                        res = a;
                    }
                })
                );
            return res;
        }

        /// <summary>
        /// initialize mas
        /// </summary>
        /// <param name="pathname"></param>
        /// <param name="mapName"></param>
        public void InitMapData(string pathname, string mapName)
        {
            List<DataContent> dc = new List<DataContent>();
            // Tries the numbered layer files 1 to 4 and keeps only those that exist, so the list
            // is packed: if file 2 is missing, file 3 lands at index 1 and file 4 at index 2.
            for (int i = 1; i < 5; i++)
            {
                DataContent d = new DataContent(pathname + i.ToString());
                if (d.IsFileExists) dc.Add(d);
            }
            // The other overload reads index 2, so at least three of the four layer files must
            // exist.
            InitMapData(dc, new DataContent(pathname + "_data"), mapName);
        }

        /// <summary>
        /// initialize mas
        /// </summary>
        /// <param name="datacontent">mas data list</param>
        /// <param name="script_data">event data</param>
        public void InitMapData(List<DataContent> datacontent, DataContent script_data, string mapName)
        {
            // Indexes 0 and 1 are the tile layers fed to each Mas, index 2 is the character table
            // and an optional index 3 is the movement schedule; without index 3,
            // CharaMoveDatacontent gets a new empty DataContent.
            charaDatacontent = datacontent[2];
            charaScriptDatacontent = script_data;
            if (datacontent.Count > 3)
            {
                charaMoveDatacontent = datacontent[3];
            }
            else
            {
                charaMoveDatacontent = new DataContent();
            }

            // Size comes from layer 0 alone, and the row count loses one: a table of 20 columns
            // and 16 rows gives NaturalMaxX 640, NaturalMaxY 480, MaxMasX 20 and MaxMasY 15.
            NaturalMaxX = datacontent[0].MaxCol * this.MasSize;
            NaturalMaxY = (datacontent[0].MaxRow - 1) * this.MasSize;

            // A grid already in save data is kept as it is, so tile changes survive a reload; only
            // the size fields and tables above are refreshed.
            if (Global.GetInstance().m_Savedata.GetFieldData(mapName) == null)
            {
                // The first pass fills every slot with a plain Mas, so the second pass can assign
                // by index and any cell whose data fails to load still holds a tile.
                List<List<Mas>> maplist = new List<List<Mas>>();
                for (int y = 0; y < MaxMasY; y++)
                {
                    //temp list
                    List<Mas> maslist = new List<Mas>();
                    for (int x = 0; x < MaxMasX; x++)
                    {
                        //add base mas
                        maslist.Add(new Mas(x, y));
                    }

                    //add temp list to base list
                    maplist.Add(maslist);
                }

                // The second pass flips rows: data row y goes to list row MaxMasY - 1 - y, so with
                // MaxMasY 15, data row 0 becomes row 14, the far end in world z.
                for (int y = 0; y < MaxMasY; y++)
                {
                    for (int x = 0; x < MaxMasX; x++)
                    {
                        try
                        {
                            //copy base mas to real mas
                            maplist[MaxMasY - 1 - y][x] = new Mas(x, MaxMasY - 1 - y, datacontent[0].GetData(y, x), datacontent[1].GetData(y, x));
                        }
                        catch (Exception)
                        {
                            // A failed cell logs its column and data row and keeps the plain tile
                            // from the first pass.
                            Debug.Log(x + "," + y);
                        }
                    }
                }

                //add mas to save data
                Global.GetInstance().m_Savedata.AddFieldData(mapName, maplist);
            }
        }


        /// <summary>
        /// the flg initialized mas
        /// </summary>
        public bool IsInitialized { get { return NaturalMaxX > 0 && NaturalMaxY > 0; } }

        //Max Mas
        public int MaxMasX { get { return NaturalMaxX / this.MasSize; } }
        /// <summary>
        /// Tile counts derived from the world extents; they bound the loops in InitMapData and are
        /// the upper bounds GetMas passes to NumUp.
        /// </summary>
        public int MaxMasY { get { return NaturalMaxY / this.MasSize; } }

        /// <summary>
        /// set mas data without call mapmaster
        /// </summary>
        /// <param name="x">mas x number</param>
        /// <param name="y">mas y number</param>
        /// <param name="s">masname</param>
        /// <param name="s2">objname</param>
        public void SetMasData(int x, int y, string s, string s2)
        {
            // The tile is looked up in the map currently named by FieldBehaviourScript; no map
            // name is taken here.
            Mas mas = Map.GetInstance().GetMas(x, y);
            mas.SetJustNewData(s, s2);
        }

        /// <summary>
        /// A tile with a ParentMas is redirected to that parent, recursively; at the parent, the
        /// same data is written to it and to each of its ChildMas, so all tiles of the object
        /// change together. The lookup uses the current map, while mapName only goes to SetNewData.
        /// </summary>
        public void SetMasDataAndImage(int x, int y, string s, string s2, float yplus, string mapName, bool isReplaceMas = true, bool isReplaceSakumotu = false)
        {
            Mas mas = Map.GetInstance().GetMas(x, y);
            if (mas.ParentMas != null)
            {
                SetMasDataAndImage(mas.ParentMas.m_x, mas.ParentMas.m_y, s, s2, yplus, mapName, isReplaceMas, isReplaceSakumotu);
            }
            else
            {
                mas.SetNewData(s, s2, yplus, mapName, isReplaceMas, isReplaceSakumotu);
                mas.ChildMas.ForEach(m => m.SetNewData(s, s2, yplus, mapName, isReplaceMas, isReplaceSakumotu));
            }
        }

        /// <summary>
        /// set mas data without call mapmaster for bokujou
        /// </summary>
        /// <param name="s">masname</param>
        /// <param name="s2">objname</param>
        public void SetMasDataAndImageForBokujou(string s, string s2, float yplus, string mapName, bool isReplaceMas = true, bool isReplaceSakumotsu = false)
        {
            // Matches tiles by the name s but writes s2 as both arguments of SetNewData, in every
            // matching tile of the default field map.
            GetMasListForBokujou(s).ForEach(mas => mas.SetNewData(s2, s2, yplus, mapName, isReplaceMas, isReplaceSakumotsu));
        }

        /// <summary>
        /// Collects, row by row, every tile of the named map whose GetMasName equals sMasName; an
        /// empty list means no match.
        /// </summary>
        public List<Mas> GetMasListForBokujou(string sMasName, string sMapName = "太陽の畑")
        {
            List<Mas> masList = new List<Mas>();

            Global.GetInstance().m_Savedata.GetFieldData(sMapName).ForEach(row =>
                masList.AddRange(row.Where(mas => mas.GetMasName() == sMasName).ToList())
                );

            return masList;
        }

        /// <summary>
        /// InitMapData builds a new grid only when save data has none for this name, so the
        /// obstacle scatter below is applied on top of whatever grid save data holds.
        /// </summary>
        public void BokujouReset()
        {
            //initialize mas
            GetInstance().InitMapData("map/太陽の畑", "太陽の畑");

            //initialize fields
            List<List<Mas>> masList = Global.GetInstance().m_Savedata.GetFieldData("太陽の畑");

            foreach (List<Mas> masRow in masList)
            {
                foreach (Mas mas in masRow)
                {
                    // Later checks in this pass see the tile as earlier steps of the same pass
                    // left it.
                    if (mas.IsTagayasu())
                    {
                        //place weed, rock or tree at random
                        if (CommonFunctions.IsKakuritsu100(15))
                        {
                            // At most one single-tile object per tile: IsKakuritsu100 is called
                            // with 15 first, and only if that returns false with 10 for rock, then
                            // with 10 for tree.
                            mas.SetNewData("雑草", "雑草", 0.1f, "太陽の畑", false, false);
                        }
                        else if (CommonFunctions.IsKakuritsu100(10))
                        {
                            mas.SetNewData("岩", "岩", 0.1f, "太陽の畑", false, false);
                        }
                        else if (CommonFunctions.IsKakuritsu100(10))
                        {
                            mas.SetNewData("木", "木", 0.1f, "太陽の畑", false, false);
                        }


                        //place two mas big stone
                        if (mas.IsTagayasu(0, 0, 0, 1) && CommonFunctions.IsKakuritsu100(3))
                        {
                            // The two-tile and four-tile rocks exclude each other. The same
                            // offsets go to IsTagayasu and SetNewDataForMasList, so an object is
                            // written only over the area that passed the check.
                            mas.SetNewDataForMasList("岩2", "岩2", 0.1f, "太陽の畑", false, false, 0, 0, 0, 1);
                        }
                        //place four mas bigger stone
                        else if (mas.IsTagayasu(0, 0, 1, 1) && CommonFunctions.IsKakuritsu100(1))
                        {
                            mas.SetNewDataForMasList("岩3", "岩3", 0.1f, "太陽の畑", false, false, 0, 0, 1, 1);
                        }

                        //place four mas big tree
                        if (mas.IsTagayasu(0, 0, 1, 1) && CommonFunctions.IsKakuritsu100(2))
                        {
                            // The big tree roll does not depend on the rock choice above, so a
                            // tree can be written over an area the rock step just used, as long as
                            // the area check still passes.
                            mas.SetNewDataForMasList("木3", "木3", 0.1f, "太陽の畑", false, false, 0, 0, 1, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// get MasData
        /// </summary>
        /// <param name="startx">start x place</param>
        /// <param name="starty">start y place</param>
        /// <param name="rangeX">target x number</param>
        /// <param name="rangeY">target y number</param>
        /// <returns></returns>
        public List<Mas> GetMasDataList(int startx, int starty, int rangeX, int rangeY, string sMapName)
        {
            // Bounds are inclusive at both ends, so rangeX 2 from startx 3 takes columns 3, 4 and
            // 5; the whole grid is scanned, and tiles come back in row order.
            List<Mas> listMas = new List<Mas>();
            Global.GetInstance().m_Savedata.GetFieldData(sMapName).ForEach(mlist => mlist.ForEach(m =>
            {
                if ((m.m_x >= startx && m.m_x <= startx + rangeX) && (m.m_y >= starty && m.m_y <= starty + rangeY))
                {
                    listMas.Add(m);
                }
            }));
            return listMas;
        }

        /// <summary>
        /// reload image
        /// </summary>
        public void ReLoadObjectImages()
        {
            // Removes the grandchildren of MapObject and keeps its direct children as containers.
            // Object.Destroy waits until the end of the frame, so childCount stays steady while
            // the loops index into it.
            GameObject go = GameObject.Find("MapObject");
            for (int i = 0; i < go.transform.childCount; i++)
            {
                for (int j = 0; j < go.transform.GetChild(i).transform.childCount; j++)
                {
                    GameObject.Destroy(go.transform.GetChild(i).transform.GetChild(j).gameObject);
                }
            }
            Global.GetInstance().m_Savedata.ResetObjImages();
        }

        #region static

        /// <summary>
        /// Created once when the type loads; every caller, including code in this file, shares this
        /// instance.
        /// </summary>
        static Map g_mapInstance = new Map();

        public static Map GetInstance() { return g_mapInstance; }

        #endregion

    }

    /// <summary>
    /// One node of the breadth-first search: the tile, the node that reached it, the facing used to
    /// enter it and its step count from the start; m_dateTime is filled in later with the planned
    /// arrival time.
    /// </summary>
    [Serializable]
    public class MasMove
    {
        public MasMove m_beforeMas;
        public E_Muki m_eMuki;
        public Mas m_mas;
        public DateTime m_dateTime = new DateTime();
        public int m_depth;

        public MasMove(MasMove beforeMas, E_Muki muki, Mas mas, int depth)
        {
            m_beforeMas = beforeMas;
            m_eMuki = muki;
            m_mas = mas;
            m_depth = depth;
        }
    }

    /// <summary>
    /// Drives one scheduled character through three phases by time of day: walking from start to
    /// target, waiting at the target, and walking to the exit tile. With start 9:00, target 10:00,
    /// wait 30 and end 11:00, the character walks at 9:30, waits at 10:15 and fires the arrival
    /// script once, walks out at 10:45, and is removed after 11:00.
    /// </summary>
    [Serializable]
    public class CharaMove
    {
        string m_sKeyName;
        Mas m_startMas;
        Mas m_targetMas;
        Mas m_endMas;

        DateTime m_startTime;
        DateTime m_targetTime;
        DateTime m_endTime;

        DateTime m_currentime;

        /// <summary>
        /// Paths from SetRouteToTarget, start tile first; entries are removed from the front as the
        /// character reaches them.
        /// </summary>
        List<MasMove> m_routeMasToTarget = new List<MasMove>();
        /// <summary>
        /// Per-frame movement for each leg, set together with its route.
        /// </summary>
        double m_dwStartSpeed = 0f;
        List<MasMove> m_routeMasToEnd = new List<MasMove>();
        double m_dwEndSpeed = 0f;

        double m_taikiTime = 0;

        string m_sTargetScript;
        string m_sTalkScript;

        /// <summary>
        /// キャラオブジェクト
        /// </summary>
        GameObject m_charaObject;
        PersonScript m_personScript;

        /// <summary>
        /// Each leg is routed only once per appearance; SetEnd clears both flags so the next
        /// appearance routes again.
        /// </summary>
        bool m_isStartRouteSet;
        bool m_isEndRouteSet;

        /// <summary>
        /// Keeps the arrival script from firing on every frame of the wait.
        /// </summary>
        bool m_isSetTaikiEvent;

        public CharaMove(DataContent data, string sKeyName)
        {
            this.m_sKeyName = sKeyName;
            this.m_startMas = CommonFunctions.MasParse(data.GetData(sKeyName, "初期座標"));
            this.m_targetMas = CommonFunctions.MasParse(data.GetData(sKeyName, "目的座標"));
            this.m_endMas = CommonFunctions.MasParse(data.GetData(sKeyName, "退出座標"));
            this.m_startTime = CommonFunctions.DateParse(data.GetData(sKeyName, "初期時刻"));
            this.m_targetTime = CommonFunctions.DateParse(data.GetData(sKeyName, "目的時刻"));
            this.m_endTime = CommonFunctions.DateParse(data.GetData(sKeyName, "退出時刻"));

            // Every time is cut to hour and minute on day 1 of year 1, so comparisons ignore the
            // date; the seconds are dropped, so the phase checks move in whole minutes.
            m_currentime = new DateTime(1, 1, 1, Global.GetInstance().m_Savedata.m_datetime.Hour, Global.GetInstance().m_Savedata.m_datetime.Minute, 0);
            m_startTime = new DateTime(1, 1, 1, m_startTime.Hour, m_startTime.Minute, 0);
            m_targetTime = new DateTime(1, 1, 1, m_targetTime.Hour, m_targetTime.Minute, 0);
            m_endTime = new DateTime(1, 1, 1, m_endTime.Hour, m_endTime.Minute, 0);


            // Wait length in minutes, added to the target time by the phase checks.
            this.m_taikiTime = CommonFunctions.FloatParse(data.GetData(sKeyName, "待機時間"));
            m_sTargetScript = data.GetData(sKeyName, "到着イベント");
            this.m_sTalkScript = data.GetData(sKeyName, "会話イベント");

            // if within time, initialize
            if (WithInTime())
            {
                SetRoute();
                UpdateChara();
            }
        }

        public string KeyName { get { return this.m_sKeyName; } }

        public string TalkScript { get { return this.m_sTalkScript; } }

        public bool WithInTime()
        {
            // Both bounds are inclusive, so at exactly the end minute the character is still
            // active.
            return this.m_currentime >= this.m_startTime && this.m_currentime <= this.m_endTime;
        }

        /// <summary>
        /// set route
        /// </summary>
        protected void SetRoute()
        {
            // now, command is not taiki
            if (!IsTaikiTime())
            {
                // Outside the wait, the outbound leg is routed inside the window from start up to
                // target, and the return leg once the wait has passed.
                if (!m_isStartRouteSet && IsMoveToTargetTime())
                {
                    m_isStartRouteSet = true;
                    SetRouteToTarget(m_startMas, m_targetMas, m_startTime, m_targetTime, ref m_routeMasToTarget, ref m_dwStartSpeed);
                }
                else if (!m_isEndRouteSet && IsTargetToEndTime())
                {
                    m_isEndRouteSet = true;
                    SetRouteToTarget(m_targetMas, m_endMas, m_targetTime, m_endTime, ref m_routeMasToEnd, ref m_dwEndSpeed);
                }
            }
        }

        private DateTime GetHourTime(DateTime datetime)
        {
            // Keeps the seconds, unlike the minute-only times built elsewhere; used to compare
            // route timestamps with the live game clock.
            return new DateTime(1, 1, 1, datetime.Hour, datetime.Minute, datetime.Second);
        }


        /// <summary>
        /// update chara
        /// </summary>
        protected void UpdateChara()
        {
            // Runs on every call and drops any entry of this name that FieldBehaviourScript still
            // lists.
            if (FieldBehaviourScript.Instance.CharaObject.Any(s => s.name == m_sKeyName))
            {
                FieldBehaviourScript.Instance.RemoveCharaObject(m_sKeyName);
            }

            if (m_charaObject == null)
            {
                // Defaults to the target tile, which is where a character spawned during the wait
                // appears.
                Mas m_current = m_targetMas;
                if (IsMoveToTargetTime())
                {
                    // Spawning mid-leg uses the route entry planned nearest the game clock, and
                    // earlier entries are dropped: at 9:21, with entries at 9:15, 9:20 and 9:25,
                    // the 9:20 entry is chosen and the 9:15 one is removed. Every kept entry lies
                    // at or after the nearest one, so sorting by distance still leaves the list in
                    // path order.
                    m_routeMasToTarget = m_routeMasToTarget.OrderBy(m => Math.Abs((GetHourTime(m.m_dateTime) - GetHourTime(Global.GetInstance().m_Savedata.m_datetime)).TotalMilliseconds)).ToList();
                    MasMove currentMove = m_routeMasToTarget[0];
                    m_routeMasToTarget.RemoveAll(m => m.m_dateTime < currentMove.m_dateTime);

                    m_current = currentMove.m_mas;
                }
                else if (IsTargetToEndTime())
                {
                    // The return leg picks its spawn tile the same way, but its list keeps its
                    // original order because OrderBy here only feeds First.
                    MasMove currentMove = m_routeMasToEnd.OrderBy(m => Math.Abs((GetHourTime(m.m_dateTime) - GetHourTime(Global.GetInstance().m_Savedata.m_datetime)).TotalMilliseconds)).First();

                    m_routeMasToEnd.RemoveAll(m => m.m_dateTime < currentMove.m_dateTime);

                    m_current = currentMove.m_mas;
                }

                PersonData pd = PersonManager.GetPersonData(m_sKeyName, true);
                GameObject personObj = ObjectManager.GetObject("BasePerson");

                // Spawned from the BasePerson object at the chosen tile, turned 180 degrees about
                // y, named with the key and lifted to height 0.5.
                GameObject person = CommonFunctions.Instantiate2(personObj, m_current.NaturalPos, Quaternion.EulerRotation(new Vector3(0, 0, 0)));
                this.m_charaObject = person;

                person.transform.Rotate(new Vector3(0, 180.0f, 0));

                this.m_personScript = person.GetComponent<PersonScript>();
                this.m_personScript.Initialize(pd);


                person.name = m_sKeyName;

                this.m_charaObject.transform.position = new Vector3(person.transform.position.x, 0.5f, person.transform.position.z);

                // After the spawn step, the first remaining entry is the spawn tile itself, so the
                // first target is the current tile, and UpdateMove advances once PersonScript
                // reports it reached.
                if (this.m_routeMasToTarget.Count > 0)
                {
                    this.m_personScript.SetTargetMas(this.m_routeMasToTarget.First().m_mas.m_x, this.m_routeMasToTarget.First().m_mas.m_y, false);
                    this.m_personScript.GetPersonData().m_eMuki = this.m_routeMasToTarget.First().m_eMuki;
                }
            }
            // update move
            else
            {
                UpdateMove();
            }
        }

        private bool IsMoveToTargetTime()
        {
            // The outbound window includes the start minute and excludes the target minute, so at
            // the target minute the wait begins.
            return m_currentime < m_targetTime && m_currentime >= m_startTime;
        }

        private bool IsTargetToEndTime()
        {
            // The return window opens once the wait minutes after the target time have passed and
            // runs to the end time inclusive.
            return m_currentime >= m_targetTime.AddMinutes(this.m_taikiTime) && m_currentime <= m_endTime;
        }

        private bool IsTaikiTime()
        {
            // True from the target time until target plus wait minutes; with a wait of 0 this
            // window is empty and the character turns straight to the return leg.
            return !IsMoveToTargetTime() && m_currentime < m_targetTime.AddMinutes(this.m_taikiTime);
        }

        protected void UpdateMove()
        {
            // if command is taiki, stop at target mas
            if (this.IsTaikiTime())
            {
                // During the wait the character is held on the target tile and the outbound route
                // is dropped.
                if (m_personScript.TargetMas != m_targetMas)
                {
                    this.m_personScript.SetTargetMas(this.m_targetMas.m_x, this.m_targetMas.m_y, false);
                }

                // set start route null
                this.m_routeMasToTarget.Clear();

                if (!this.m_isSetTaikiEvent)
                {
                    // The arrival script is handed to MainScript only on the first waiting call;
                    // SetEnd clears the flag again.
                    MainScript.Instance.SetMessageScriptFile(m_sTargetScript);
                }
                this.m_isSetTaikiEvent = true;
            }

            // only update to target
            else if (this.IsMoveToTargetTime())
            {
                // Speed is set on every call, so a change of leg takes effect at once.
                this.m_personScript.SetSpeed(m_dwStartSpeed);

                // go to next point
                if (m_personScript.TargetMas == m_personScript.MasData && this.m_routeMasToTarget.Count > 0)
                {
                    // remove past mas
                    m_routeMasToTarget.Remove(this.m_routeMasToTarget.First());


                    // if number 0, haven't reached goal
                    if (this.m_routeMasToTarget.Count > 0)
                    {
                        // set move point
                        this.m_personScript.SetTargetMas(m_routeMasToTarget.First().m_mas.m_x, m_routeMasToTarget.First().m_mas.m_y, false);
                        // Facing follows the direction stored for the tile being entered.
                        this.m_personScript.GetPersonData().m_eMuki = m_routeMasToTarget.First().m_eMuki;
                    }
                }
            }
            
            // only update to end
            else if (IsTargetToEndTime())
            {
                this.m_personScript.SetSpeed(m_dwEndSpeed);

                // if reach
                if (m_personScript.TargetMas == m_personScript.MasData)
                {
                    // On reaching a tile, the next one becomes the target; emptying the route ends
                    // the appearance through SetEnd, which destroys the object.
                    if (m_routeMasToEnd.Count() > 0)
                    {
                        // remove past mas
                        m_routeMasToEnd.Remove(this.m_routeMasToEnd.First());

                        // if number 0, haven't reached goal
                        if (this.m_routeMasToEnd.Count > 0)
                        {
                            this.m_personScript.SetTargetMas(m_routeMasToEnd.First().m_mas.m_x, m_routeMasToEnd.First().m_mas.m_y, false);
                        }
                        else
                        {
                            this.SetEnd();
                        }
                    }
                }
                else if (this.m_personScript.TargetMas != m_routeMasToEnd.First().m_mas)
                {
                    // Not yet at the target: if the character is aimed at another tile, such as
                    // the target tile left over from the wait, it is turned toward the first
                    // return tile.
                    this.m_personScript.SetTargetMas(this.m_routeMasToEnd.First().m_mas.m_x, this.m_routeMasToEnd.First().m_mas.m_y, false);
                }
            }
            else
            {
                this.SetEnd();
            }
        }

        public void SetEnd()
        {
            // Clears routes and flags so the next appearance starts fresh. m_charaObject stays
            // assigned, but UnityEngine.Object's == reports a destroyed object as null, and that
            // is what UpdateChara and Update test.
            m_routeMasToEnd.Clear();
            m_routeMasToTarget.Clear();

            UnityEngine.Object.Destroy(m_charaObject);

            this.m_personScript = null;

            this.m_isStartRouteSet = false;
            this.m_isEndRouteSet = false;

            this.m_isSetTaikiEvent = false;
        }

        /// <summary>
        /// Breadth-first search on the tile grid: routeList is both the queue, read forward through
        /// n, and the visited set, so each tile enters once, and the target is first dequeued at
        /// its fewest steps.
        /// </summary>
        public static void SetRouteToTarget(Mas start, Mas target, ref List<MasMove> routeList, bool isIgnoreObj = false)
        {
            int n = 0;
            routeList = new List<MasMove>();

            // The start entry has no predecessor, depth 0 and facing SHITA.
            routeList.Add(new MasMove(null, E_Muki.SHITA, start, 0));

            MasMove tempMove;
            do
            {
                tempMove = routeList[n++];

                //find
                if (tempMove.m_mas == target) break;

                //up
                SearchMas(tempMove, new Mas(tempMove.m_mas.m_x, tempMove.m_mas.m_y + 1), E_Muki.UE, tempMove.m_depth + 1, routeList, isIgnoreObj);
                //down
                SearchMas(tempMove, new Mas(tempMove.m_mas.m_x, tempMove.m_mas.m_y - 1), E_Muki.SHITA, tempMove.m_depth + 1, routeList, isIgnoreObj);
                //right
                SearchMas(tempMove, new Mas(tempMove.m_mas.m_x + 1, tempMove.m_mas.m_y), E_Muki.MIGI, tempMove.m_depth + 1, routeList, isIgnoreObj);
                //left
                SearchMas(tempMove, new Mas(tempMove.m_mas.m_x - 1, tempMove.m_mas.m_y), E_Muki.HIDARI, tempMove.m_depth + 1, routeList, isIgnoreObj);
            }
            while (n < routeList.Count);

            // When the target was never reached, the search runs once more with isIgnoreObj true;
            // if that also fails, the error is logged and routeList keeps every explored entry.
            if (tempMove.m_mas != target)
            {
                if (!isIgnoreObj)
                {
                    routeList.Clear();
                    SetRouteToTarget(start, target, ref routeList, true);
                }
                else
                {
                    Debug.Log("error no route:" + start + " to " + target);
                }
            }
            else
            {
                // Walks the predecessors back to the start and reverses them, so each entry's
                // depth equals its index: a target three tiles to the right gives four entries at
                // depths 0 to 3, and start equal to target gives one entry.
                routeList = new List<MasMove>();
                while (tempMove != null)
                {
                    routeList.Add(tempMove);
                    tempMove = tempMove.m_beforeMas;
                }

                routeList.Reverse();
            }
        }

        public static void SetRouteToTarget(Mas start, Mas target, DateTime startTime, DateTime endTime, ref List<MasMove> routeList, ref double speed, bool isIgnoreObj = false)
        {
            // Finds the path, then turns the leg's duration into a per-frame speed and a planned
            // arrival time for each tile.
            SetRouteToTarget(start, target, ref routeList, isIgnoreObj);

            // calculate time per mas
            TimeSpan t = endTime - startTime;
            // Arrival time per tile is the leg's duration split over the steps of the path, where
            // the step count is Count - 1 because the first entry is the start tile itself.
            // Example: a 60 minute leg over 13 entries gives 3,600,000 / 12 = 300,000 ms per tile.
            // When start equals target the list holds one entry and the leg counts as one step.
            double dw = (t.TotalMilliseconds / Math.Max(routeList.Count - 1, 1));

            // calculate speed per frame
            double speedTime = dw / Global.MillisecondsPerFrame;
            // Tile size over frames per tile gives distance per frame, that is 32 *
            // MillisecondsPerFrame / dw; the literal equals the default MasSize.
            speed = 32 / speedTime;

            // Each tile is due at start plus dw times its depth; with dw 300,000 ms, the tile at
            // depth 4 is due 20 minutes after the start.
            foreach (MasMove m in routeList)
            {
                //set arrive time per mas
                m.m_dateTime = startTime.AddMilliseconds(dw * m.m_depth);
            }
        }

        protected static void SearchMas(MasMove currentMas, Mas nextMas, E_Muki emuki, int depth, List<MasMove> routeMas, bool isIgnoreObj)
        {
            // Neighbour indices may be -1 or one past the last tile and are bounded inside GetMas;
            // a tile already in the list, at any depth, is skipped.
            Mas m = Map.GetInstance().GetMas(nextMas.m_x, nextMas.m_y);
            if (!routeMas.Any(m2 => m2.m_mas == m) && m.IsFeasible())
            {
                // IsMovable applies only to the first search; the retry from SetRouteToTarget sets
                // isIgnoreObj, and then only IsFeasible limits the search.
                if (isIgnoreObj || m.IsMovable())
                {
                    routeMas.Add(new MasMove(currentMas, emuki, m, depth));
                }
            }
        }

        public void Update()
        {
            // Refreshes the minute-level clock from save data before any phase check; outside the
            // window, an existing character is removed.
            m_currentime = new DateTime(1, 1, 1, Global.GetInstance().m_Savedata.m_datetime.Hour, Global.GetInstance().m_Savedata.m_datetime.Minute, 0);

            // if within time, initialize
            if (WithInTime())
            {
                SetRoute();

                UpdateChara();
            }
            else if (this.m_charaObject != null)
            {
                this.SetEnd();
            }
        }

        protected bool IsArriveGoal
        {
            get
            {
                return false;
            }
        }
    }

    [Serializable]
    public class MapCharaMoveManager
    {
        /// <summary>
        /// One entry per usable schedule row; Update, AllEnd and GetCharaSerihu all go through this
        /// list.
        /// </summary>
        private List<CharaMove> m_charaMoveList = new List<CharaMove>();

        public MapCharaMoveManager()
        {
            Init();
        }

        public void Init()
        {
            // Reads the movement table from the latest InitMapData: row 0 is not read, rows with
            // two or fewer columns are skipped, and column 0 is the key. Init appends without
            // clearing, so calling it again after construction adds a second entry per row.
            for (int i = 1; i < Map.GetInstance().CharaMoveDatacontent.MaxRow; i++)
            {
                if (Map.GetInstance().CharaMoveDatacontent.ColNum(i) > 2)
                {
                    CharaMove charaMove = new CharaMove(Map.GetInstance().CharaMoveDatacontent, Map.GetInstance().CharaMoveDatacontent.GetData(i, 0));
                    m_charaMoveList.Add(charaMove);
                }
            }
        }

        public void Update()
        {
            // Each CharaMove decides from the game clock whether to spawn, move or remove its
            // character.
            this.m_charaMoveList.ForEach(c => c.Update());
        }
        public void AllEnd()
        {
            // Removes each character object and resets route state; the entries stay in the list
            // and can reappear on the next Update inside their window.
            this.m_charaMoveList.ForEach(c => c.SetEnd());
        }

        public string GetCharaSerihu(string sKey)
        {
            // Returns the talk script of the first entry that is inside its time window, has this
            // key and has a non-empty script; otherwise it returns an empty string.
            foreach (CharaMove charaMove in this.m_charaMoveList)
            {
                if (charaMove.WithInTime())
                {
                    if (charaMove.KeyName == sKey)
                    {
                        if (!string.IsNullOrEmpty(charaMove.TalkScript))
                        {
                            return charaMove.TalkScript;
                        }
                    }
                }
            }

            return string.Empty;
        }
    }

    class MapMaster
    {
        DataContent m_datacontent;
        /// <summary>
        /// Shared instance; its table is loaded once, when the class is first used.
        /// </summary>
        public static MapMaster Instance = new MapMaster();


        public MapMaster()
        {
            m_datacontent = new DataContent("Map/MapMaster");
        }

        public bool IsTagayasu(string sName)
        {
            // A null or empty name is looked up as the fixed fallback name. Names starting with
            // C_, E_ or O_ never count as tillable, and any other name counts only when its row
            // holds the circle mark in the column read here.
            if (string.IsNullOrEmpty(sName)) sName = "移動不可";

            if (sName.StartsWith("C_") || sName.StartsWith("E_") || sName.StartsWith("O_")) return false;

            string s = this.m_datacontent.GetData(sName, "耕作");
            return (s == "○");
        }

        public bool IsMovable(string sName)
        {
            if (string.IsNullOrEmpty(sName)) sName = "移動不可";
            // The same prefixes work the other way here: C_, E_ and O_ names always count as
            // walkable, and other names only when their row holds the circle mark in the column
            // read here.
            if (sName.StartsWith("C_") || sName.StartsWith("E_") || sName.StartsWith("O_")) return true;

            string s = this.m_datacontent.GetData(sName, "移動");
            return (s == "○");
        }
    }
}
