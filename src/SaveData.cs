/*
 * Holds the persistent game state and the rules that read and change it: field grids per map,
 * placed image objects, item counts in the basket and the house, equipment, event flags with the
 * time each was set, money with this month's income and spending, affection values, and house
 * expansion. Most methods work on a single dictionary or list. Field cells are reached through the
 * global instance's save data, so GetMasData and ResetObjImages act on that instance, not on the
 * receiver. Initialize must run once on a fresh object before flags, items or characters are used,
 * because it sizes the flag lists and seeds every item entry. Koukando stores one target's
 * affection value, and SaveLoadCommandBox is a menu box with a fixed layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Assets._PlayerScript
{
	[Serializable]
	internal class ImageObjectData
	{
		public string m_MapName;
		public string m_sObjName;
		public Mas m_mas;
		public float m_yplus;
		public bool m_isSakumotsu = false;
	}
	[Serializable]
	internal class SaveData
	{
		/// <summary>
		/// Map name to grid rows. Each grid is indexed [y][x], as GetMasData reads it.
		/// </summary>
		private  Dictionary<string, List<List<Mas>>> m_fieldMapDataDictionary = new Dictionary<string, List<List<Mas>>>();
		public int m_startMonth = 1;
		public int m_passedyear;
		private int m_dwWaterCnt = 20;
		private int m_dwMaxWaterNum = 20;
		public bool IsMainPersonInit = false;
		private List<YouseiHelp> m_vtYouseiHelp = new List<YouseiHelp>();
		private List<int> m_ayaInfoList = new List<int>();
		public int m_dwEnding = 0;
		public string m_sParterPerson;
		public DateTime m_datetime;
		public E_STATE m_eState;
		public int m_dwDayCnt;
		public int m_dwDayInfoNO = -1;
		public int m_houseScale = 0;
		private List<ImageObjectData> m_tImageObjList = new List<ImageObjectData>();
		private List<string> m_vsItemsKizai = new List<string>();
		public Dictionary<string, ItemValue> m_ItemsDataList = new Dictionary<string, ItemValue>();
		private List<Item> m_shukkaItems = new List<Item>();
		public int m_houseZouchikuLeftDays = -1;//一が終わっている状態。
		private int m_thisMonthSishutsu;
		private int m_thisMonthShuunyuu;
		private int m_houseItemCapacity = 100;
		private int m_KagoCapacity = 40;
		private int m_money = 1000;
		private Dictionary<string, int> m_sDicScriptLoad = new Dictionary<string, int>();
		private Dictionary<string, int> m_sDicPlaceMoveNum = new Dictionary<string, int>();
		public Dictionary<string, PersonData> m_charadata = new Dictionary<string, PersonData>();
		public List<string> m_currentparty = new List<string>();
		public bool IsTodayShukkaDone = false;
		List<int> m_vtEventFlg = new List<int>();
		List<DateTime> m_vtEventFlgDateTime = new List<DateTime>();
		public List<EquipItem> m_vtHavingEquipItems = new List<EquipItem>();

		public  List<string> m_vtReadDoneBooks = new List<string>();
		public SkillManager m_tSkillManager = new SkillManager();
		public DateTime m_saveDatetime;
		private List<Koukando> m_vtKoukandList = new List<Koukando>();



		/// <summary>
		/// Rebuilds the snapshot list from the children of each child of the scene object
		/// "MapObject". Each first-level child name becomes the group name of the objects under it.
		/// Run this before ResetObjImages, which replays the list.
		/// </summary>
		public void SetImageObjList()
		{
			this.m_tImageObjList = new List<ImageObjectData>();

			GameObject go = GameObject.Find("MapObject");
			for (int i = 0; i < go.transform.childCount; i++)
			{
				string _MapName = go.transform.GetChild(i).name;
				for (int j = 0; j < go.transform.GetChild(i).transform.childCount; j++)
				{
					Transform img = go.transform.GetChild(i).transform.GetChild(j);

					ImageObjectData data = new ImageObjectData();
					data.m_MapName = _MapName;
					data.m_sObjName = img.name;
					data.m_mas = Map.GetInstance().GetMas(img.transform.position);
					data.m_yplus = img.transform.position.y;
					// A group counts as crops when its name contains the "_作物" suffix.
					data.m_isSakumotsu = (_MapName.Contains("_作物")) ? true : false;
					this.m_tImageObjList.Add(data);
				}
			}
		}
		public int PassedYear
		{
			get
			{
				// 120 days make a year and counting starts at year 1. For example, day count 250
				// gives 250 / 120 = 2, plus 1, so year 3.
				return this.m_dwDayCnt / 120 + 1;
			}
		}
		public void ResetObjImages()
		{
			foreach (ImageObjectData data in this.m_tImageObjList)
			{
				// The field key is the group name up to its first '_', so the crop group "X_作物"
				// reads the grid of map "X".
				Mas mas = Global.GetInstance().m_Savedata.GetMasData(data.m_MapName.Split('_')[0], data.m_mas.m_x, data.m_mas.m_y);
				if (mas != null)
				{
					mas.ResetJustImage(data.m_yplus, data.m_MapName, data.m_isSakumotsu, data.m_sObjName, data.m_mas);
				}
				else
				{
					Debug.Log(data.m_sObjName + "," + data.m_isSakumotsu);
				}
			}
		}

		public Mas GetMasData(string mapName, int x, int y)
		{
			try
			{
				// Row y first, then column x. Any failure, such as an unknown map giving a null
				// grid or an index out of range, is caught here, logged, and returned as null.
				return Global.GetInstance().m_Savedata.GetFieldData(mapName)[y][x];
			}
			catch (Exception e)
			{
				Debug.Log(mapName + ":" + x + "," + y);
				return null;
			}
		}
		public void RemoveFieldData(string mapName)
		{
			if (m_fieldMapDataDictionary == null)
			{
				m_fieldMapDataDictionary = new Dictionary<string, List<List<Mas>>>();
			}
			if (m_fieldMapDataDictionary.ContainsKey(mapName))
			{
				m_fieldMapDataDictionary.Remove(mapName);
			}
		}
		public List<List<Mas>> GetFieldData(string mapName)
		{
			if (m_fieldMapDataDictionary == null)
			{
				m_fieldMapDataDictionary = new Dictionary<string, List<List<Mas>>>();
			}
			if (m_fieldMapDataDictionary.ContainsKey(mapName))
			{
				return m_fieldMapDataDictionary[mapName];
			}
			Debug.Log("no mas data:" + mapName);
			return null;
		}
		public void AddFieldData(string mapName, List<List<Mas>> fieldMapData)
		{
			// Dictionary.Add throws if the map name is already stored, so call RemoveFieldData
			// first when replacing a grid.
			this.m_fieldMapDataDictionary.Add(mapName, fieldMapData);
		}

		//各値を初期化して、初期値を記録する
		public void Initialize()
		{
			// The clock starts at 9:00 on the minimum date.
			this.m_datetime = new DateTime();
			this.m_datetime = DateTime.MinValue;
			this.m_datetime = this.m_datetime.AddHours(9);
			this.m_datetime = this.m_datetime.AddMinutes(0);
			DataContent charadata = new DataContent("csvdata/キャラ初期値");
			// Row 0 is skipped. Each later row becomes a character keyed by its KeyName, and a
			// duplicate key throws.
			for (int i = 1; i < charadata.MaxRow; i++)
			{
				PersonData data = new PersonData(charadata, i);
				m_charadata.Add(data.KeyName, data);
			}
			//MainPersonの初期値はdefaltでセーブに持つ
			this.m_currentparty.Add("幽香");
			foreach (string name in ItemManager.m_vtItemMaster.Keys)
			{
				Item item = ItemManager.GetItem(name);
				// Every master item gets a zeroed entry here, so calling Initialize twice on the
				// same object throws on the first repeated key.
				m_ItemsDataList.Add(name, new ItemValue(0,100,0,false));
			}

			if (m_tSkillManager == null)
			{
				m_tSkillManager = new SkillManager();
			}
			m_tSkillManager.Initialize();

			// There are 300 flags, and only the first 200 have a recorded set time. SetEventFlg
			// follows the same split.
			for (int j = 0; j < 300; j++)
			{
				m_vtEventFlg.Add(0);
			}
			for (int j = 0; j < 200; j++)
			{
				m_vtEventFlgDateTime.Add(DateTime.MaxValue);
			}


			this.m_money = 1000;
		}
		public DateTime GetEventFlgDate(int eventNum)
		{
			// Out-of-range numbers read as never set (MaxValue) instead of throwing.
			if (m_vtEventFlgDateTime.Count > eventNum)
			{
				return m_vtEventFlgDateTime[eventNum];
			}
			return DateTime.MaxValue;
		}
		//取得
		public int GetEventFlg(int eventNum)
		{
			// Out-of-range numbers read as 0, the unset value.
			if (m_vtEventFlg.Count > eventNum)
			{
				return m_vtEventFlg[eventNum];
			}
			return 0;
		}
		//設定
		public void SetEventFlg(int eventNum, int val = 1)
		{
			Debug.Log("event:" + eventNum + " -> " + val);
			// eventNum must be below the flag list's size, 300 after Initialize, or the indexer
			// throws.
			m_vtEventFlg[eventNum] = val;
			if (eventNum < 200)
			{
				// Only the value 1 stamps the current game time. Any other value, including 0,
				// resets the time to MaxValue.
				if (val == 1)
				{
					m_vtEventFlgDateTime[eventNum] = this.m_datetime;

				}
				else
				{
					m_vtEventFlgDateTime[eventNum] = DateTime.MaxValue;
				}
			}
		}

		public int MaxWaterNum
		{
			get
			{
				return this.m_dwMaxWaterNum;
			}
		}
		public void WaterDown(int cnt)
		{
			// No lower bound is applied, so the count can go negative. IsWaterExists treats
			// anything at or below 0 as empty.
			this.m_dwWaterCnt -= cnt;
		}
		public bool IsWaterExists
		{
			get
			{
				return this.m_dwWaterCnt > 0;
			}
		}
		public void WaterUpToMax()
		{
			this.m_dwWaterCnt = this.m_dwMaxWaterNum;
		}
		public int WaterCnt()
		{
			return this.m_dwWaterCnt;
		}

		public List<YouseiHelp> YouseiHelpList
		{
			get
			{
				if (this.m_vtYouseiHelp == null)
				{
					this.m_vtYouseiHelp = new List<YouseiHelp>();
				}
				return this.m_vtYouseiHelp;
			}
		}
		public List<int> AyaInfoList
		{
			get
			{
				if (this.m_ayaInfoList == null)
				{
					this.m_ayaInfoList = new List<int>();
				}
				return this.m_ayaInfoList;
			}
		}

		public bool IsHavingKizai(string sKizai)
		{
			// GetItemValue uses the dictionary indexer, so a name with no item entry throws
			// KeyNotFoundException.
			if (GetItemValue(sKizai).m_having_cnt > 0 ||
				GetItemValue(sKizai).m_home_having_cnt > 0)
			{
				return true;
			}
			
			return false;
		}
		public int GetTotalItemNum(string sKey)
		{
			if(m_ItemsDataList.ContainsKey(sKey))
			{
				return (m_ItemsDataList[sKey].m_having_cnt + m_ItemsDataList[sKey].m_home_having_cnt);
			}
			else
			{
				// Names with no item entry are treated as equipment, and each equipment copy with
				// that KeyName counts as one.
				return m_vtHavingEquipItems.Count(s => s.KeyName == sKey);
			}
		}
		public int GetHavingTotalItemNum()
		{
			return (from i in this.m_ItemsDataList select i.Value.m_having_cnt).Sum();
		}
		public int GetHavingItemNum(string sKey)
		{
			if (m_ItemsDataList.ContainsKey(sKey))
			{
				return m_ItemsDataList[sKey].m_having_cnt;
			}
			else
			{
				return m_vtHavingEquipItems.Count(s => s.KeyName == sKey);
			}
		}
		public int GetHomeTotalItemNum()
		{
			return (from i in this.m_ItemsDataList select i.Value.m_home_having_cnt).Sum();
		}
		public int GetHomeItemNum(string sKey)
		{
			if (m_ItemsDataList.ContainsKey(sKey))
			{
				return m_ItemsDataList[sKey].m_home_having_cnt;
			}
			else
			{
				return m_vtHavingEquipItems.Count(s => s.KeyName == sKey);
			}
		}
		//指定のアイテムのデータ（値は２つで、かごとおうち分）
		public ItemValue GetItemValue(string sKey)
		{
			return m_ItemsDataList[sKey];
		}
		public void AddEquipItem(string sName)
		{
			m_vtHavingEquipItems.Add(EquipManager.GetCopyItem(sName));
		}
		public void RemoveEquipItem(string sName)
		{
			// First throws when no equipment with that name is held. Only the first match is
			// removed.
			m_vtHavingEquipItems.Remove(m_vtHavingEquipItems.First(i => i.KeyName == sName));
		}
		public void AddItem(Item item)
		{
			AddItem(item.KeyName,1,-1);	
		}
		public void AddItem(string sName, int cnt, int rank = -1)
		{
			if (!this.m_ItemsDataList.ContainsKey(sName))
			{
				Item tmp = ItemManager.GetItem(sName);
				m_ItemsDataList.Add(sName, new ItemValue(0, 100, 0, false));
			}

			ItemValue tmpValue = m_ItemsDataList[sName];
			// The stored rank becomes the count-weighted average, with integer division. For
			// example, 3 items of rank 2 plus 1 of rank 6 give (6 + 6) / 4 = 3. A zero or negative
			// cnt leaves the entry unchanged apart from creating it.
			if (cnt > 0)
			{
				int maxRankSum = tmpValue.m_rank * tmpValue.m_having_cnt + cnt * rank;
				tmpValue.m_having_cnt += cnt;
				if (tmpValue.m_having_cnt > 0)
				{
					tmpValue.m_rank = maxRankSum / tmpValue.m_having_cnt;
				}
				tmpValue.KnowhowLV = 3;
			}
			m_ItemsDataList[sName] = tmpValue;
		}
		public void AddHomeItem(string sName, int cnt, int rank)
		{
			if (!this.m_ItemsDataList.ContainsKey(sName))
			{
				Item tmp = ItemManager.GetItem(sName);
				m_ItemsDataList.Add(sName, new ItemValue(0, 100, 0, false));
			}

			ItemValue tmpValue = m_ItemsDataList[sName];
			// Only the house count changes. The rank argument is not used here.
			tmpValue.m_home_having_cnt += cnt;
			m_ItemsDataList[sName] = tmpValue;
		}
		public void RemoveItem(string sName, int cnt)
		{
			ItemValue tmpValue = m_ItemsDataList[sName];
			tmpValue.m_having_cnt -= cnt;
			m_ItemsDataList[sName] = tmpValue;
			// The entry is kept when the count reaches zero or below. The main character's default
			// item is reset instead.
			if (tmpValue.m_having_cnt <= 0)
			{
				MainPersonScript.Instance.GetPersonData().SetDefaultItem();
			}
		}
		public void AddShukkaItems(Item item)
		{
			if(m_shukkaItems==null)
			{
				m_shukkaItems = new List<Item>();
			}
			m_shukkaItems.Add(item);
		}
		public void AddShukkaItems(List<Item> items)
		{
			if(m_shukkaItems==null)
			{
				m_shukkaItems = new List<Item>();
			}
			m_shukkaItems.AddRange(items);
		}
		public int GetShukkaMoney()
		{
			// Each queued item adds the sale price ItemManager gives for its KeyName, so
			// duplicates are counted once each.
			return (from i in m_shukkaItems 
					  select ItemManager.GetShukkaMoney(i.KeyName)).Sum();
		}
		public void ClearShukkaItems()
		{
			m_shukkaItems.Clear();
		}
		public bool CanHouseScaleUpByYamame()
		{
			// House scales 0, 1 and 2 need affection of at least 20, 40 or 60, or more than 10, 20
			// or 30 talks. Scale 3 and above can't grow.
			switch(m_houseScale)
			{
				case 0:
					return GetKoukand("ヤマメ") >= 20 || PersonManager.GetPersonData("ヤマメ",true).TalkNum > 10;
				case 1:
					return GetKoukand("ヤマメ") >= 40 || PersonManager.GetPersonData("ヤマメ",true).TalkNum > 20;
				case 2:
					return GetKoukand("ヤマメ") >= 60 || PersonManager.GetPersonData("ヤマメ",true).TalkNum > 30;
				default:
					return false;
			}
		}
		public int GetEnoughMoneyForHouseScaleUp()
		{
			switch(m_houseScale)
			{
				// Cost by current scale. -1 means no further expansion, and
				// GetNeededDaysForHouseUp follows the same cases.
				case 0:
					return 10000;
				case 1:
					return 50000;
				case 2:
					return 100000;
				default:
					return -1;
			}
		}
		public int GetNeededDaysForHouseUp()
		{
			switch(m_houseScale)
			{
				case 0:
					return 3;
				case 1:
					return 7;
				case 2:
					return 15;
				default:
					return -1;
			}
		}
		public void StartHouseKaizou()
		{
			//足りてる状態にCheck後。お金を減らす。
			this.Money -= GetEnoughMoneyForHouseScaleUp();
			// Starts the countdown. The caller must already have checked money and the scale-up
			// condition.
			m_houseZouchikuLeftDays = GetNeededDaysForHouseUp();
		}
		public int HouseItemCapacity
		{
			get
			{
				if(ItemManager.GetItem("整理棚").GetItemValue().m_home_having_cnt>0)
				{
					// Base 100 plus 100 per house scale, plus 300 while the storage shelf is at
					// home. For example, scale 2 with the shelf gives 100 + 200 + 300 = 600.
					return m_houseItemCapacity + 100 * m_houseScale + 300;
				}
				else
				{
					return m_houseItemCapacity + 100 * m_houseScale;
				}
			}
		}
		public int KagoCapacity
		{
			get
			{
				// Checked from largest container down, so only the best basket or bag held in the
				// basket adds to the base 40: 80, 60, 40 or 20.
				if(ItemManager.GetItem("大きいリュック").GetItemValue().m_having_cnt>0)
				{
					return m_KagoCapacity + 80;
				}
				if(ItemManager.GetItem("リュック").GetItemValue().m_having_cnt > 0)
				{
					return m_KagoCapacity + 60;
				}
				else if(ItemManager.GetItem("大きめのかご").GetItemValue().m_having_cnt>0)
				{
					return m_KagoCapacity + 40;
				}
				else if(ItemManager.GetItem("かご").GetItemValue().m_having_cnt > 0)
				{
					return m_KagoCapacity + 20;
				}
				else
				{
					return m_KagoCapacity;
				}
			}
		}
		public void ClearThisMonthSHushi()
		{
			m_thisMonthSishutsu = 0;
			m_thisMonthShuunyuu = 0;
		}
		
		public int ThisMonthSishutsu
		{
			get{return m_thisMonthSishutsu;}
		}
		public int ThisMonthShuunyuu
		{
			get{return m_thisMonthShuunyuu;}
		}
		public int Money
		{
			get
			{
				return this.m_money;
			}
			set
			{
				// The change is booked before storing. Setting 1000 to 700 gives val = -300, so
				// 300 is added to spending. A change of zero adds nothing to either total.
				int val = value - m_money;
				if(val > 0)
				{
					m_thisMonthShuunyuu += val;
				}
				else
				{
					m_thisMonthSishutsu -= val;
				}
				this.m_money = value;

				if(m_money < 0)
				{
					Debug.Log("money minus:" + m_money);
				}
				CommonFunctions.NumUp(ref m_money,0,0, m_money);
			}
		}
		public void AddScriptLoad(string sFileName, int num)
		{
			// Only the file name without folder or extension is the key, so "dir/a.txt" and "a"
			// share one counter.
			sFileName = System.IO.Path.GetFileNameWithoutExtension(sFileName);
			if (!this.m_sDicScriptLoad.ContainsKey(sFileName))
			{
				this.m_sDicScriptLoad.Add(sFileName, 0);
			}
			this.m_sDicScriptLoad[sFileName] += num;
		}
		public int GetScriptLoadNum(string sFileName)
		{
            sFileName = System.IO.Path.GetFileNameWithoutExtension(sFileName);
			if (this.m_sDicScriptLoad.ContainsKey(sFileName))
			{
				return this.m_sDicScriptLoad[sFileName];
			}
			// Reading an unknown name also stores it with count 0.
			this.m_sDicScriptLoad.Add(sFileName, 0);
			return 0; 
		}
		public void AddPlaceNum(string sPlace, int num)
		{
			sPlace = System.IO.Path.GetFileNameWithoutExtension(sPlace);
			if (!this.m_sDicPlaceMoveNum.ContainsKey(sPlace))
			{
				this.m_sDicPlaceMoveNum.Add(sPlace, 0);
			}
			this.m_sDicPlaceMoveNum[sPlace] += num;
		}
		public int GetPlaceNum(string sPlace)
		{
            sPlace = System.IO.Path.GetFileNameWithoutExtension(sPlace);
			if (this.m_sDicPlaceMoveNum.ContainsKey(sPlace))
			{
				return this.m_sDicPlaceMoveNum[sPlace];
			}
			this.m_sDicPlaceMoveNum.Add(sPlace, 0);
			return 0;
		}

		public void AddKoukando(string name,int val)
		{
			// A missing target is created at 0 first. Then every entry with that name gets val
			// added through NumUp with a 0 to int.MaxValue range.
			if(!m_vtKoukandList.Any(s => s.TargetName == name))
			{
				m_vtKoukandList.Add(new Koukando(name));
			}
			foreach(Koukando data in m_vtKoukandList)
			{
				if(data.TargetName==name)
				{
					int tmp = data.KoukandoNum;
					CommonFunctions.NumUp(ref tmp,val,0,int.MaxValue);
					data.KoukandoNum = tmp;
				}
			}

		}
		public string GetKoukandStr(string name)
		{
			int val = GetKoukand(name);
			// 100 and above gives the high label, 50 to 99 the middle one, and anything lower the
			// low one.
			if(val >= 100)
			{
				return "好感度高";
			}
			else if(val >= 50)
			{
				return "普通";
			}
			else
			{
				return "好感度底";
			}
		}
		public int GetKoukand(string name)
		{
			// Reading also creates a missing target, so a name never seen before returns 0 and is
			// then stored.
			if(!m_vtKoukandList.Any(s => s.TargetName == name))
			{
				m_vtKoukandList.Add(new Koukando(name));
			}
			foreach(Koukando data in m_vtKoukandList)
			{
				if(data.TargetName==name)
				{
					return data.KoukandoNum;
				}
			}
			return -1;
		}
	}
	[Serializable]
	public class Koukando
	{
		private int m_dwKoukando;
		private string m_sTargetName;
		public Koukando(string sTargetName)
		{
			m_sTargetName = sTargetName;
			// Affection starts at 0 for every new target.
			m_dwKoukando = 0;
		}
		public int KoukandoNum
		{
			get
			{
				return m_dwKoukando ;
			}
			set
			{
				m_dwKoukando = value;
			}
		}
		public string TargetName
		{
			get
			{
				return m_sTargetName;
			}
		}

	}

	//セーブロード用のコマンドボックス
	class SaveLoadCommandBox:CommandBox
	{
		public SaveLoadCommandBox(List<CommandItem> vtItem)
			:base(vtItem, 1)
		{
			// Fixed box at x 80, y 30, 300 wide and 525 tall, with rows 50 units high aligned to
			// the left.
			m_rect = new Rect(80,30,300,525);
			this.PivotAlign = UIWidget.Pivot.Left;
	        this.yHeight = 50f;
		}
		/// <summary>
		/// The override is empty, so this box draws no skin of its own.
		/// </summary>
		protected override void DrawSkin(bool isTmpDisp)
		{
		}
	}
}
