/*
 * Process-wide singleton that Initialize creates once and GetInstance returns, null until then.
 * Its constructor starts the BGM audio object and loads the map places. Its members expose the
 * save data, turn the saved date into season, weekday and day strings, pay out shipping once per
 * day, and read text resources. G_dwDebug decides whether resources come from loose files under
 * Assets/Resources or from Resources.Load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;

namespace Assets._PlayerScript
{
	class Global
	{
		public static Setting3 setting3 = new Setting3();

		public static int G_dwDebug = 0;
		public bool IsNGUIObjSet = false;
		public bool IsStart = true;

		public SaveData m_Savedata = new SaveData();

		Audio m_audio;

		protected List<PlaceInfo> m_vtPlaceFlg = new List<PlaceInfo> ();
		public List<PlaceInfo> GetMovablePlaceList()
		{
			return this.m_vtPlaceFlg.Where(p => p.CanFoundPlace()).ToList();
		}

		public PlaceInfo GetPlaceFromDisp(string dispName)
		{
			// First throws InvalidOperationException when no place has that display name.
			return this.m_vtPlaceFlg.First (p => p.MapDispName == dispName);
		}

		public Global()
		{
			// A Release.dat in the working directory forces the disk-reading debug path off.
			if (File.Exists ("Release.dat")) {
				G_dwDebug = 0;
			}
			this.m_audio = new Audio ();
			this.m_audio.CreateObject("BGM");
			// The volume setting is divided by 300, so a setting of 150 gives 0.5.
			this.m_audio.SetBGMVolumn (setting3.BGMVolumn / 300.0f);

			DataContent data = new DataContent ("csvdata/のうかりんマップ情報");
			// Row 0 of the map table is skipped; places start at row 1.
			for (int i = 1; i < data.MaxRow; i++) {
				var placeInfo = new PlaceInfo(data, i);
				m_vtPlaceFlg.Add(placeInfo);
			}
		}

		public Audio AudioSound
		{
			get{
				return m_audio;
			}
		}

		//--のうかりんさんに表示するデータ

		public string Season
		{
			get{
				// Months 12, 1 and 2 give winter, 3 to 5 spring, 6 to 8 summer, 9 to 11 autumn.
				switch (m_Savedata.m_datetime.Month) {
				case  1:
				case  2:
				case 12:
					return "冬";
				case 3:
				case 4:
				case 5:
					return "春";
				case 6:
				case 7:
				case 8:
					return "夏";
				case 9:
				case 10:
				case 11:
					return "秋";
				default:
					return "不明";
				}
			}
		}

		public string Date
		{
			get{
				switch (m_Savedata.m_datetime.DayOfWeek) {
				case DayOfWeek.Monday:
					return "(月)";
				case DayOfWeek.Tuesday:
					return "(火)";
				case DayOfWeek.Wednesday:
					return "(水)";
				case DayOfWeek.Thursday:
					return "(木)";
				case DayOfWeek.Friday:
					return "(金)";
				case DayOfWeek.Saturday:
					return "(土)";
				case DayOfWeek.Sunday:
					return "(日)";
				default:
					return "(不明)";
				}
			}
		}
		public string DayString
		{
			get{
				// The day counter wraps every 30 days: count 0 gives day 1, 29 gives day 30, and
				// 30 gives day 1 again.
				return CommonFunctions.ReplaceZenkakuNum2((m_Savedata.m_dwDayCnt%30+1).ToString())+"日目";
			}
		}

		public void Shukka()
		{
			// The saved flag makes shipping pay out at most once until that flag is reset; the
			// money is added before the shipped items are cleared.
			if (!m_Savedata.IsTodayShukkaDone) {
				int sabun = GetInstance().m_Savedata.GetShukkaMoney();
				GetInstance().m_Savedata.Money += sabun;
				GetInstance().m_Savedata.ClearShukkaItems();
				m_Savedata.IsTodayShukkaDone = true;
			}
		}

		public bool IsTodayShukkaDone = false;

		public string ReadTextFile(string sPath)
		{
			if( File.Exists( sPath ) )
			{
				// FileShare.ReadWrite lets the file be read while another handle has it open for
				// writing; a missing file logs and yields an empty string.
				using( FileStream fileStream = new FileStream( sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
				{
					using( StreamReader streamReader = new StreamReader( fileStream ) )
					{
						return streamReader.ReadToEnd ();
					}
				}
			}else{
				Debug.Log ("error read file("+sPath+")");
				return string.Empty;
			}
		}



		public bool IsExistResource(string sPath)
		{
			if (G_dwDebug >= 1) {
				return File.Exists ("Assets/Resources/" + sPath + ".txt");
			} else {
				var asset = (TextAsset)Resources.Load(sPath);
				return asset != null;
			}
		}

		public string ReadResource(string sPath)
		{
			if (G_dwDebug >= 1) {
				return this.ReadTextFile ("Assets/Resources/" + sPath + ".txt");
			}
			else {
				TextAsset asset = (TextAsset)Resources.Load (sPath);
				if (asset != null) {
					return asset.text;
				} else {
					Debug.Log ("no resource:" + sPath);
					return string.Empty;
				}
			}
		}

		public static string DebugDataPath
		{
			get{
				return "Assets/Resources/";
			}
		}

        public static int TenMinutsuFrameNum
		{
			get{
				return 300;
			}
		}

        public static int FrameAddCnt
        {
            get {
                return 2;
            }
        }

        public static double MillisecondsPerFrame
		{
			get{
				// Integer math: 300 / 2 = 150 frames, and 600000 / 150 = 4000 before conversion to
				// double.
				return 600000 / (TenMinutsuFrameNum / FrameAddCnt);
			}
		}

		static Global m_singletondata;

		public string DateString()
		{
			string date = this.m_Savedata.m_datetime.Year.ToString() +"年目\n"
				+ this.m_Savedata.m_datetime.Month.ToString() +"月"
					+ this.m_Savedata.m_datetime.Day.ToString() +"日";
			return date;
		}

		public string DateString(DateTime datetime)
		{
			string date = datetime.Year.ToString() +"年目\n"
				+ datetime.Month.ToString() +"月"
					+ datetime.Day.ToString() +"日";
			return date;
		}

		public static void Initialize()
		{
			// Only the first call builds the instance; later calls keep it.
			if (m_singletondata == null) {
				m_singletondata = new Global ();
			}
		}

		public static Global GetInstance()
		{
			return m_singletondata;
		}
	}
}
