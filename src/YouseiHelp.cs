/*
 * Models a hired helper that spends a fixed number of days on one kind of field work, together
 * with two command boxes used to list helpers and to pick a blend item for one. YouseiHelp draws a
 * random set of work tiles from saved field data, and the constructor and each GoNextDay call roll
 * that set again. WorkDone then works off up to 20 of those tiles per call and records the results
 * on the helper's PersonData. Update spawns a map object for the helper when the player is on its
 * place, and End destroys it again. The Disp methods draw NGUI panels from the same counters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
	[Serializable]
	public class YouseiHelp
	{
		/// <summary>
		/// Work kind fixed at construction, and it selects the tile set, the per-day counters and
		/// the display text.
		/// </summary>
		protected EYouseiWork m_eWork;
		protected string m_sPlace;
		/// <summary>
		/// m_neededDay is the contract length in days, and m_dwDayCnt counts days already served.
		/// </summary>
		protected int m_neededDay;
		protected int m_dwDayCnt;
		/// <summary>
		/// Static, so every helper shares one lookup of the "HelpYousei" parent object.
		/// </summary>
		static protected GameObject m_parent;
		/// <summary>
		/// Set only when Update spawned the object itself, so End destroys only objects this helper
		/// created and never one found on the map.
		/// </summary>
		bool m_isCharaObjDestory;
		[NonSerialized]
		GameObject m_gameTodayObject;
		protected string m_sName;
		int m_dwLevel;
		int m_dwExp;

		/// <summary>
		/// m_workMasList is the tile pool for the current day, and m_thistimeWorkMasList holds
		/// tiles already worked, which GetTodaysTarget excludes.
		/// </summary>
		public List<Mas> m_workMasList = new List<Mas>();
		public List<Mas> m_thistimeWorkMasList = new List<Mas>();

		//コンストラクタ
		public YouseiHelp(string sName,EYouseiWork eWork, int dwDay, string sContent = "太陽の畑")
		{
			m_sName = sName;
			m_eWork = eWork;
			m_neededDay = dwDay;
			m_sPlace = sContent;
			m_dwDayCnt = 0;
			// Called last because the saikutsu branch reads the place, and GetPlaceName needs
			// m_sPlace to be set first.
			SetTodaysWorkMasSet(m_eWork,GetPlaceName());
		}
		//職の名前から作業を取得
		public static EYouseiWork GetEWork(string s)
		{
			switch(s)
			{
				case "収穫":
					return EYouseiWork.E_SHUUKAKU;
				case "水やり":
					return EYouseiWork.E_WATER;
				case "採掘":
					return EYouseiWork.E_SAIKUTSU;
				default:
					return EYouseiWork.E_DAYOFF;
			}
		}
		//作業時間かどうか
		public virtual bool IsWorkingTime()
		{
			// True for hours 8 through 19 inclusive, so 19:59 still counts as working time and
			// 20:00 does not.
			return Global.GetInstance().m_Savedata.m_datetime.Hour >= 8 && Global.GetInstance().m_Savedata.m_datetime.Hour <= 19;
		}
		public virtual bool IsKeizoku()
		{
			return true;
		}
		protected virtual float WorkRate()
		{
			return YouseiHelpManager.GetInstance().WorkRate(m_sName,m_eWork);
		}
		public virtual string GetPlaceName()
		{
			return this.m_sPlace;
		}
		/// <summary>
		/// Picks up to num distinct random tiles from the work pool, skipping ones already worked.
		/// The candidate list is rebuilt every pass so earlier picks drop out, and the loop stops
		/// early once the list is empty. With a pool of 25 and 10 already worked, a request for 20
		/// returns 15.
		/// </summary>
		protected List<Mas> GetTodaysTarget(int num)
		{
			var targetMasList = new List<Mas>();
			for(int i = 0;i < num;i++)
			{
				var searchMasList = m_workMasList.Where(m => !m_thistimeWorkMasList.Contains(m) && !targetMasList.Contains(m)).ToList();
				if(searchMasList.Count > 0)
				{
					var targetMas = searchMasList[UnityEngine.Random.Range(0, searchMasList.Count)];
					targetMasList.Add(targetMas);
				}
				else
				{
					break;
				}
			}
			return targetMasList;
		}
		public void WorkDone()
		{
			// Each call handles at most 20 tiles whatever the pool size, and each branch adds the
			// handled tiles to the worked list so the next call moves on to fresh ones.
			int num = 20;
			if(m_eWork == EYouseiWork.E_WATER)
			{
				var workMasList = GetTodaysTarget(num);
				workMasList.ForEach(m =>
				{
					if(m.GetMasName() == "耕地")
					{
						// Only tiles still named "耕地" are changed, yet every picked tile counts
						// toward the ADDMizuyari total.
						m.SetNewData("耕地", "水あげ", 0.1f, "太陽の畑", true, false);
					}
				});
				m_thistimeWorkMasList.AddRange(workMasList);
				GetPersonData().ADDMizuyari(workMasList.Count);
			}
			else if(m_eWork == EYouseiWork.E_SHUUKAKU)
			{
				var workMasList = GetTodaysTarget(num);
				workMasList.ForEach(m =>
				{
					var item = m.GetItem();
					// Tiles with no item are still counted as harvested.
					if(item != null)
					{
						Global.GetInstance().m_Savedata.AddItem(item);
					}
				});
				m_thistimeWorkMasList.AddRange(workMasList);
				GetPersonData().ADDShuukaku(workMasList.Count);
			}
			else if(m_eWork == EYouseiWork.E_SAIKUTSU)
			{
				var workMasList = GetTodaysTarget(num);
				workMasList.ForEach(m =>
				{
					string s = m.GetKousekiItem();
					if(!string.IsNullOrEmpty(s))
					{
						Global.GetInstance().m_Savedata.AddItem(s,1);
						GetPersonData().AddHelpItem(s);
					}
					// Every picked tile is reverted, whether or not it gave an item.
					m.RevertToOriginal(false);
				});
				m_thistimeWorkMasList.AddRange(workMasList);
				GetPersonData().AddSeichiNum(workMasList.Count);
			}
		}
		public GameObject GetObject()
		{
			return m_gameTodayObject;
		}
		public void Update()
		{
			// The parent is looked up lazily, and again whenever it is missing.
			if(m_parent == null)
				m_parent = GameObject.Find("HelpYousei");
			// Acts only while the player's current map is the helper's place. It first reuses a
			// character with the helper's name, and spawns a new one only when none exists.
			if(m_gameTodayObject == null && GetPlaceName() == FieldBehaviourScript.Instance.MapName)
			{
				m_gameTodayObject = FieldBehaviourScript.Instance.GetCharaObject(Name);
				if(m_gameTodayObject == null)
				{
					this.m_isCharaObjDestory = true;
					var personData = PersonManager.GetPersonData(Name);
					var personObj = ObjectManager.GetObject("BasePerson");

					var masRandom = GetCharaMas();
					var personObjClone = CommonFunctions.Instantiate2(personObj, masRandom.NaturalPos, Quaternion.EulerRotation(new Vector3(0, 0, 0)));
					personObjClone.transform.Rotate(new Vector3(0,180,0));

					// A helper with no character data, or one marked IsMob, gets a fresh
					// PersonData registered in TmpMobPeople. Any other helper reuses its existing
					// data.
					if(Global.GetInstance().m_Savedata.m_charadata.ContainsKey(this.Name) == false
					   || Global.GetInstance().m_Savedata.m_charadata[Name].IsMob)
					{
						personData = new PersonData(personData,this.Name);
						PersonManager.TmpMobPeople.Add(personData);
						personObjClone.GetComponent<PersonScript>().Initialize (personData);
						personObjClone.name = this.Name;
					}
					else
					{
						personObjClone.GetComponent<PersonScript>().Initialize(personData);
						personObjClone.name = Name;
					}
					// Height is forced to 0.5 after the spawn, keeping x and z from the chosen
					// tile.
					personObjClone.transform.position = new Vector3(personObjClone.transform.position.x, 0.5f, personObjClone.transform.position.z);
					this.m_gameTodayObject = personObjClone;
					m_gameTodayObject.transform.parent = m_parent.transform;
					m_gameTodayObject.GetComponent<PersonScript>().MoveType = ECharaMoveType.E_Help;
				}
			}
		}
		/// <summary>
		/// Picks a spawn tile among "草" tiles at the place, falling back to "平地" tiles. When work
		/// tiles exist, it picks a random work tile and then a random one of the candidates closest
		/// to it by GetKyori, so the helper appears next to its work.
		/// </summary>
		protected virtual Mas GetCharaMas()
		{
			List<Mas> masList = Map.GetInstance().GetMasListForBokujou("草",GetPlaceName());
			if(masList.Count == 0)
				masList = Map.GetInstance().GetMasListForBokujou("平地",GetPlaceName());
			Mas masRandom = masList[UnityEngine.Random.Range(0,masList.Count)];
			if(m_workMasList.Count > 0)
			{
				masRandom = m_workMasList[UnityEngine.Random.Range(0,m_workMasList.Count)];
				var minMas = masList.Min(m => CommonFunctions.GetKyori(m, masRandom));
				masList = masList.Where(m => CommonFunctions.GetKyori(m, masRandom) == minMas).ToList();
				masRandom = masList[UnityEngine.Random.Range(0,masList.Count)];
			}
			return masRandom;
		}
		public void End()
		{
			if(m_isCharaObjDestory == true && m_gameTodayObject != null)
			{
				this.m_isCharaObjDestory = false;
				GameObject.Destroy(m_gameTodayObject);
				m_gameTodayObject = null;
			}
		}
		/// <summary>
		/// Branches on the stored m_eWork, not on the eWork argument. Only the saikutsu branch uses
		/// sContent, and it also stores it as the helper's place.
		/// </summary>
		protected void SetTodaysWorkMasSet(EYouseiWork eWork,string sContent = "")
		{
			if(m_eWork == EYouseiWork.E_WATER)
			{
				var waterMasList = GetAllWaterMas();
				SetMasByRandom(waterMasList, GetWaterMasNum());
			}
			else if(m_eWork == EYouseiWork.E_SHUUKAKU)
			{
				var shuukakuMasList = GetAllShuukakuMas();
				SetMasByRandom(shuukakuMasList, GetShuukakuMasNum());
			}
			else if(m_eWork == EYouseiWork.E_SAIKUTSU)
			{
				m_sPlace = sContent;
				var saikutsuMasList = GetAllSaikutsuMas(sContent);
				SetMasByRandom(saikutsuMasList, GetSaikutsuMasNum());
			}
		}
		/// <summary>
		/// Replaces the pool with up to selectNum distinct random tiles. If only 5 tiles qualify
		/// and 20 are asked for, all 5 are taken and the loop ends.
		/// </summary>
		protected void SetMasByRandom(List<Mas> allMasList,int selectNum)
		{
			m_workMasList = new List<Mas>();
			for(int i = 0;i < selectNum;i++)
			{
				allMasList = allMasList.Where(m => !m_workMasList.Contains(m)).ToList();
				if(allMasList.Count == 0)
					break;
				m_workMasList.Add(allMasList[UnityEngine.Random.Range(0, allMasList.Count)]);
			}
		}
		/// <summary>
		/// Harvest and watering candidates always come from the "太陽の畑" field, whatever the helper's
		/// place is.
		/// </summary>
		protected List<Mas> GetAllShuukakuMas()
		{
			List<Mas> masList = new List<Mas>();
			List<List<Mas>> allMasList = Global.GetInstance().m_Savedata.GetFieldData("太陽の畑");

			foreach(List<Mas> lm in allMasList)
			{
				foreach(Mas m in lm)
				{
					if(m.CanShuukaku == true)
					{
						masList.Add(m);
					}
				}
			}
			return masList;
		}
		protected List<Mas> GetAllWaterMas()
		{
			List<Mas> masList = new List<Mas>();
			List<List<Mas>> allMasList = Global.GetInstance().m_Savedata.GetFieldData("太陽の畑");
			
			foreach (List<Mas> lm in allMasList) 
			{
				foreach (Mas m in lm) 
				{
					if(m.GetMasName() == "耕地")
					{
						masList.Add(m);
					}
				}
			}
			return masList;
		}
		protected List<Mas> GetAllSaikutsuMas(string sContent)
		{
			List<Mas> masList = new List<Mas>();
			List<List<Mas>> allMasList = Global.GetInstance().m_Savedata.GetFieldData(sContent);
			
			foreach (List<Mas> lm in allMasList) 
			{
				foreach (Mas m in lm) 
				{
					// A tile qualifies if any one of the four checks passes.
					if (m.CanHammer || m.IsTagayasu () || m.CanCut || m.CanPullUp) 
					{
						masList.Add (m);
					}
				}
			}
			return masList;
		}
		public bool IsEndDay()
		{
			// True once the days served reach the contract length, and at once when the length is
			// zero or less.
			return m_dwDayCnt >= m_neededDay;
		}
		public PersonData GetPersonData()
		{
			return PersonManager.GetPersonData(this.Name);
		}
		/// <summary>
		/// While days remain, it resets the daily help data, counts a help day, rolls a new tile
		/// pool and advances the day count. The per-work day counter below is raised on every call,
		/// even after the contract has ended.
		/// </summary>
		public virtual void GoNextDay()
		{
			if(m_dwDayCnt < m_neededDay)
			{
				GetPersonData().DayHelpClear();
				GetPersonData().HelpDayCnt++;
				SetTodaysWorkMasSet(m_eWork,GetPlaceName());
				++m_dwDayCnt;
			}
			switch(m_eWork)
			{
				case EYouseiWork.E_WATER:
					GetPersonData().MizuyariDayCnt++;
					break;
				case EYouseiWork.E_SHUUKAKU:
					GetPersonData().ShuukakuDayCnt++;
					break;
				case EYouseiWork.E_SAIKUTSU:
					GetPersonData().SaikutuDayCnt++;
					break;
			}
		}
		protected string GetWorkContents()
		{
			switch(m_eWork)
			{
				case EYouseiWork.E_WATER:
					return "水やり作業";
				case EYouseiWork.E_SHUUKAKU:
					return "収穫作業";
				case EYouseiWork.E_SAIKUTSU:
					return m_sPlace + "へ採掘に";
				case EYouseiWork.E_HOUSEWORK:
					return "お家で作業";
				default:
					return "何もしていない";
			}
		}
		protected void UpSaishuExp()
		{
			// A level 2 helper gets 5 - 2 = 3 experience, so higher levels gain less.
			int dwExp = 5 - this.Level;
			CommonFunctions.NumUp(ref dwExp,0,0,dwExp);
			UpExp(dwExp);
		}
		//アイテム取得周り
		protected void GetItemsFromSaishu()
		{
		}
		/// <summary>
		/// Clears the monthly help data and always returns false.
		/// </summary>
		public bool GoNextSeason()
		{
			GetPersonData().MonthHelpClear();
			return false;
		}
		/// <summary>
		/// Removes this helper from the saved helper list.
		/// </summary>
		public void Kaiko()
		{
			Global.GetInstance().m_Savedata.YouseiHelpList.Remove(this);
		}
		/// <summary>
		/// Tile counts grow by one for every 5 points of GetKoukand. At 37, integer division gives
		/// 7, so mining gets 17 tiles, watering 27 and harvesting 22.
		/// </summary>
		public int GetSaikutsuMasNum()
		{
			return (Global.GetInstance().m_Savedata.GetKoukand(m_sName) / 5) + 10;
		}
		public int GetWaterMasNum()
		{
			return (Global.GetInstance().m_Savedata.GetKoukand(m_sName) / 5) + 20;
		}
		public int GetShuukakuMasNum()
		{
			return (Global.GetInstance().m_Savedata.GetKoukand(m_sName) / 5) + 15;
		}
		public string Name{get{return m_sName;}}
		public int Level{get{return m_dwLevel;}}
		/// <summary>
		/// Levels stop rising at 6. Each 100 experience adds one level and keeps the remainder, so
		/// 95 + 10 leaves 5 at the next level. A single call raises the level by at most one.
		/// </summary>
		public void UpExp(int val)
		{
			if(m_dwLevel < 6)
			{
				m_dwExp += val;
				if(m_dwExp >= 100)
				{
					m_dwExp -= 100;
					m_dwLevel++;
				}
			}
		}
		public virtual void DispInfo(Rect rect)
		{
			// The width is fixed at 270, and only x, y and height come from the caller.
			rect = new Rect(rect.x,rect.y,270,rect.height);
			NGUI2D.DrawUITexture(m_sName,rect,"panel");
			Rect rectLabel = new Rect(rect.x + 15.0f,rect.y + 7.5f,rect.width - 30.0f,rect.height - 15.0f);
			NGUI2D.DrawUILabel(m_sName + "_2",rectLabel,m_sName,22,Color.black,UIWidget.Pivot.TopLeft);
			// Remaining days are m_neededDay - m_dwDayCnt, so a 7-day contract after 3 days shows
			// 4.
			NGUI2D.DrawUILabel(m_sName + "_3",rectLabel,"残り" + CommonFunctions.ReplaceZenkakuNum2((m_neededDay - m_dwDayCnt).ToString()) + "日",22,Color.black,UIWidget.Pivot.TopRight);
			// Drops the second line near the vertical middle of the label area for the work text.
			rectLabel.y += rectLabel.height / 2.0f - 10.0f;
			NGUI2D.DrawUILabel(m_sName + "_5",rectLabel,GetWorkContents(),22,Color.black,UIWidget.Pivot.Right);
		}
		public void DispInfo2(Rect rect)
		{
			NGUI2D.DrawUITexture(m_sName + "_6",rect,"panel");
			Rect rectLabel = new Rect(rect.x + 10.0f,rect.y + 10.0f,rect.width - 20.0f,rect.height - 40.0f);
			NGUI2D.DrawUILabel(m_sName + "_7",rectLabel,GetExplanation(),22,Color.black,UIWidget.Pivot.Center,true,0,UILabel.Overflow.ShrinkContent);
		}
		
		public void DispWork(Rect rect)//GetPersonDataを参照してください
		{
			// Every widget key starts with the helper's name, and all figures are read from
			// PersonData at draw time.
			string key = m_sName + "info3";
			NGUI2D.DrawUITexture(key,rect,"panel");
			Rect rect_label = new Rect(rect.x + 30.0f,rect.y + 20.0f,rect.width - 60.0f,rect.height - 40.0f);

			NGUI2D.DrawUILabel(key + "_2",rect_label,m_sName,22,Color.black,UIWidget.Pivot.TopLeft);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_11",rect_label,"今日の成果",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_12",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().DaySagyouNum.ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 40.0f;
			NGUI2D.DrawUILabel(key + "_13",rect_label,"いままでの成果",22,Color.black,UIWidget.Pivot.TopLeft);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_14",rect_label,"水やり",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_15",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().MizuyariNum.ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_16",rect_label,"収穫",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_17",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().ShuukakuNum.ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_18",rect_label,"採掘",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_19",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().SeichiNum.ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_20",rect_label,"アイテム取得",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_21",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().GetItemList.Sum(k => k.Value).ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 40.0f;
			NGUI2D.DrawUILabel(key + "_4",rect_label,"作業累計",22,Color.black,UIWidget.Pivot.TopLeft);
			NGUI2D.DrawUILabel(key + "_5",rect_label,CommonFunctions.ReplaceZenkakuNum2(GetPersonData().TotalNum.ToString()) + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			rect_label.y += 30.0f;
			NGUI2D.DrawUILabel(key + "_22",rect_label,"１日平均",22,Color.black,UIWidget.Pivot.TopLeft);
			string s = "--";
			// The daily average is TotalNum / HelpDayCnt rounded, so 95 over 4 days shows 24. It
			// shows "--" until the first help day is counted.
			if(GetPersonData().HelpDayCnt > 0)
				s = CommonFunctions.ReplaceZenkakuNum2(Mathf.RoundToInt((float)GetPersonData().TotalNum / (float)GetPersonData().HelpDayCnt).ToString());
			NGUI2D.DrawUILabel(key + "_23",rect_label,s + "マス",22,Color.black,UIWidget.Pivot.TopRight);
			GetPersonData().DrawTatieImage("help" + Name,new Rect(Screen.width / 2 - 100,400.0f,600.0f,0.0f),-5,false,false,1.0f,0,true);
		}
		protected string GetExplanation()
		{
			switch(m_eWork)
			{
				case EYouseiWork.E_WATER:
					return "";
				case EYouseiWork.E_SHUUKAKU:
					return "";
				case EYouseiWork.E_SAIKUTSU:
					return "";
				case EYouseiWork.E_DAYOFF:
					return "";
				default:
					return "";
			}
		}
	}
	/// <summary>
	/// A scrolling list of helper command items that draws a work panel for the highlighted entry.
	/// </summary>
	public class YouseiItemScrollCommandBox : ItemScrollCommandBox
	{
		/// <summary>
		/// Items are upcast for the base class and cast back by CommandList. yHeight is tripled
		/// before the height is cut, so the cut removes one tripled row.
		/// </summary>
		public YouseiItemScrollCommandBox(List<YouseiCommandItem> vtItem) : base(vtItem.Select(v => (CommandItem)v).ToList(),1)
		{
			m_rect.y = 100;
			yHeight *= 3.0f;
			m_sKey = "Guild";
			m_layer = 3;
			m_rect.height -= yHeight * 1.0f;
			m_maxrow = 6;
		}
		private List<YouseiCommandItem> CommandList
		{
			get
			{
				return m_tCommandList.Select(c => (YouseiCommandItem)c).ToList();
			}
		}
		protected override void DrawStringLabel(Rect rect,string str,Color color1,Color color2,int cnt)
		{
			// By default the text uses color2 and the second color is color1, and the highlighted
			// row swaps the second color to color2.
			Color col = color2;
			Color col2 = color1;
			if(cnt == ItemCnt)
			{
				if(IsActive == 1 || IsActive == 3)
				{
					col2 = color2;
					Rect rect2 = new Rect(rect);
					rect2.height /= 3;
					DrawArrow(rect2,ref col);
					// The work panel is drawn only when the selected item's helper is in the saved
					// helper list.
					if(Global.GetInstance().m_Savedata.YouseiHelpList.Any(y => y == ((YouseiCommandItem)GetSelectedItem()).Yousei))
						((YouseiCommandItem)GetSelectedItem()).DrawYouseiWork(new Rect(Screen.width / 2,92,300,400));
				}
			}
			((YouseiCommandItem)m_tCommandList[cnt]).DrawYouseiItem(rect);
		}
	}
	/// <summary>
	/// An item picker limited to blend items a given helper can handle, with a yes/no confirmation
	/// before it closes.
	/// </summary>
	public class ChougouItemYouseiCommandBox : ChougouItemCommandBox
	{
		Confirm m_tConfirm;
		YouseiHelp m_yousei;
		bool m_is_cancel = false;
		/// <summary>
		/// Starts at 99 because field initializers run before the base constructor. Any filtering
		/// done during base construction therefore allows every item level, until SetItemLevel
		/// narrows it to the helper's level.
		/// </summary>
		int m_dwLevel = 99;
		public ChougouItemYouseiCommandBox(List<CommandItem> vtList, YouseiHelp yousei) : base(vtList)
		{
			m_yousei = yousei;
			SetItemLevel(m_yousei.Level);
		}
		/// <summary>
		/// The page is rebuilt after the level changes so the filter uses the new level.
		/// </summary>
		protected void SetItemLevel(int dwLevel)
		{
			m_dwLevel = dwLevel;
			UpdateItemPage();
		}
		public bool IsCancel()
		{
			return m_is_cancel;
		}
		/// <summary>
		/// An item passes only if it is a blend item at or below the helper's level, has KnowhowLV
		/// of at least 3, is not "失敗作" and has a positive m_chougou_cnt.
		/// </summary>
		protected override bool IsItemJoukenOK(string key)
		{
			return ItemManager.GetItem(key).IsChougouItem == true 
				&& ItemManager.GetItem(key).ItemLV <= m_dwLevel
				&& Global.GetInstance().m_Savedata.m_ItemsDataList[key].KnowhowLV >= 3 
				&& key != "失敗作" 
				&& ItemManager.GetItem(key).GetItemValue().m_chougou_cnt > 0;
		}
		/// <summary>
		/// Left and right input goes to the base Move. Other input goes to the current item box,
		/// whose result is returned. Button 1 cancels and ends the box, and button 0 opens the
		/// confirmation.
		/// </summary>
		public override string Move()
		{
			string key = string.Empty;
			if(m_tConfirm == null)
			{
				if(InputKey.IsLeftDown || InputKey.IsRightDown)
					return base.Move();
				key = m_itemboxes[GetSelectedCnt()].Move();
				if(InputKey.IsButton1Down)
				{
					Global.GetInstance().AudioSound.PlayAsSE("キャンセル2");
					m_is_cancel = true;
					m_isEnd = true;
				}
				else if(InputKey.IsButton0Down)
				{
					Global.GetInstance().AudioSound.PlayAsSE("決定");
					if(m_tConfirm == null)
						m_tConfirm = new Confirm(CurrentItem.KeyName + "でいいかなあ？","はい","いいえ",string.Empty);
				}
			}
			else
			{
				// Once the confirmation ends, the box ends too, whatever the answer. Until then
				// the confirmation draws itself here, and an empty key is returned.
				m_tConfirm.Move();
				if(m_tConfirm.IsEnd == true)
				{
					if(m_tConfirm.IsNo == 0)
					{
					}
					m_tConfirm = null;
					m_isEnd = true;
				}
				else
					m_tConfirm.Draw();
			}
			return key;
		}
		public override void Draw ()
		{
			// The list is hidden while a confirmation is open, since Move draws the confirmation.
			if(m_tConfirm == null)
				base.Draw();
		}
	}
}
