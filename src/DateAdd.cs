/*
 * Advances the saved game clock by whole days behind a black screen with an optional message. Move
 * counts frames up to m_dwCntMax. Each time the count fills, it runs GoNextDay for one day and
 * restarts the count, until m_dwDayCnt reaches m_dwDayMax. GoNextDay updates helpers, HP, day
 * counters, shipping and character data in Global's save data. It then calls SetNextDay, which
 * moves the clock to 6:00 and turns sleep length into HP and Hirou changes. When the saved day
 * count hits a multiple of 30, GoNextSeason jumps to the next season's first day, or sets the
 * ending flag from year 4 on.
 */
using System;

namespace Assets._PlayerScript
{
    /// <summary>
    /// 寝る処理
    /// </summary>
    public class DateAdd
    {
        /// <summary>
        /// Frames since the last day step; after the final day it stays at or above m_dwCntMax,
        /// which IsEnd requires.
        /// </summary>
        int m_dwCnt;
        int m_dwCntMax = 30;
        /// <summary>
        /// m_dwDayMax is the number of days to advance; m_dwDayCnt is how many Move has already
        /// run.
        /// </summary>
        int m_dwDayMax;
        int m_dwDayCnt;

        /// <summary>
        /// Chooses the nightly HP gain in GoNextDay: 20 when true, 2 when false.
        /// </summary>
        bool m_isKaihuku = true;
        /// <summary>
        /// When false, Draw renders neither the black background nor the message.
        /// </summary>
        bool m_isDisp = true;
        protected MessageDisp m_tMessage;


        public DateAdd(int days, bool isDisplayNissuu, bool isKaihuku,string message = "お休み中･･････\r\n*END")
        {
            this.m_dwDayMax = days;
            this.m_isDisp = isDisplayNissuu;
            this.m_isKaihuku = isKaihuku;
            // A null or empty message creates no MessageDisp; Move, Draw and IsEnd then skip it.
            if (!string.IsNullOrEmpty(message))
            {
                this.m_tMessage = new MessageDisp(false);
                this.m_tMessage.SetScript(message, 0);
            }
        }
        public virtual void Move()
        {
            // Example with 2 days: at count 30 on day 0, day 1 runs and the count resets. After
            // day 2 the count stays full and nothing more happens.
            if (this.m_dwCnt >= m_dwCntMax)
            {
				if (this.m_dwDayCnt < m_dwDayMax)
				{
					this.m_dwDayCnt++;
					GoNextDay();
					this.m_dwCnt = 0;
				}
            }
            else
            {
                m_dwCnt++;
                if (InputKey.IsButton1)
                {
                    // Holding Button1 adds 3 per frame instead of 1, so a day takes 10 frames
                    // instead of 30.
                    m_dwCnt += 2;
                }
            }

            if (m_tMessage != null)
			{
				m_tMessage.Move(true);
			}
        }
		/// <summary>
		/// 直接一日進める
		/// </summary>
		public void MoveImmedieately()
		{
			// Runs the days Move has not run yet; for example, with 3 days and 1 already done, two
			// more GoNextDay calls follow.
			for (var ii = 0 ;ii < m_dwDayMax - m_dwDayCnt;ii++ )
			{
				GoNextDay();
			}

			if (m_tMessage != null)
			{
				// Moves and draws the message with no frame wait until it reports its end.
				while (true)
				{
					m_tMessage.Move(true);
					m_tMessage.Draw();

					if (m_tMessage.IsEnd())
					{
						break;
					}
				}
			}

		}

        protected void SetNextDay()
        {
            bool isNextDay = false;

			// DateTime is a value type, so oldDateTime keeps the pre-sleep time after m_datetime
			// is replaced.
			var oldDateTime = Global.GetInstance().m_Savedata.m_datetime;

            // From 6:00 on, sleep lasts until 6:00 the next day; before 6:00 it ends at 6:00 the
            // same day. For example, 23:00 gives 7 hours and 3:00 gives 3.
            if (Global.GetInstance().m_Savedata.m_datetime.Hour >= 6)
            {
                isNextDay = true;
            }

            Global.GetInstance().m_Savedata.m_datetime = new DateTime(Global.GetInstance().m_Savedata.m_datetime.Year, Global.GetInstance().m_Savedata.m_datetime.Month, Global.GetInstance().m_Savedata.m_datetime.Day, 6, 0, 0);
            if (isNextDay)
            {
                Global.GetInstance().m_Savedata.m_datetime = Global.GetInstance().m_Savedata.m_datetime.AddDays(1);
            }

            //1日1出荷
            Global.GetInstance().m_Savedata.IsTodayShukkaDone = false;

		    var time_diff = (Global.GetInstance().m_Savedata.m_datetime - oldDateTime);
		    int down_hirou = 0;
		    // Sleep length sets HP and Hirou. At 8 or more hours, Hirou drops by half the
		    // pre-refill HP and HP rises by MaxHp. At 5 to 7 hours, HP rises by 18, 22 or 25, and
		    // Hirou drops by half the overflow past MaxHp. Example: HP 50, MaxHp 100, 7 hours
		    // gives (50+25-100)/2 = -12, so Hirou rises by 12.
		    if (time_diff.TotalHours >= 8)
		    {
				down_hirou = MainPersonScript.Instance.GetPersonData().HP/2;
                MainPersonScript.Instance.GetPersonData().UpHP(MainPersonScript.Instance.GetPersonData().MaxHp);
			}
		    else if (time_diff.TotalHours >= 7)
		    {
				down_hirou = (MainPersonScript.Instance.GetPersonData().HP + 25 - MainPersonScript.Instance.GetPersonData().MaxHp) / 2; 
                MainPersonScript.Instance.GetPersonData().UpHP(25);
			}
			else if (time_diff.TotalHours >= 6)
			{
				down_hirou = (MainPersonScript.Instance.GetPersonData().HP + 22 - MainPersonScript.Instance.GetPersonData().MaxHp) / 2;
		        MainPersonScript.Instance.GetPersonData().UpHP(22);
		    }
		    else if (time_diff.TotalHours >= 5)
			{
				down_hirou = (MainPersonScript.Instance.GetPersonData().HP + 18 - MainPersonScript.Instance.GetPersonData().MaxHp) / 2; 
                MainPersonScript.Instance.GetPersonData().UpHP(18);
		    }
		    else
		    {
				// Under 5 hours, only HP changes, by 3 less per missing whole hour: 3 hours gives
				// 18-2*3 = 12, and 0 hours gives 3.
				MainPersonScript.Instance.GetPersonData().UpHP(18 - (5 - time_diff.Hours)*3);
            }

            MainPersonScript.Instance.GetPersonData().Hirou -= down_hirou;
        }

        //日を進める時に実行。
        protected void GoNextDay()
        {
            int n = 0;

            // An earlier clock means more helper work passes: before 8 three passes, before 12
            // two, before 16 one, and none from 16 on.
            if(Global.GetInstance().m_Savedata.m_datetime.Hour <8)
            {
                n = 3;
            }
            else if (Global.GetInstance().m_Savedata.m_datetime.Hour < 12)
            {
                n = 2;
            }
            else if (Global.GetInstance().m_Savedata.m_datetime.Hour < 16)
            {
                n = 1;
            }

            for (int ii = 0; ii < n; ii++)
            {
                Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(yousei => {yousei.WorkDone();});
            }

			//手伝い実行
			MainPersonScript.Instance.GetPersonData().DayHelpClear();
			//慧音に眠らされたので回復なし
			if (m_isKaihuku)
			{
				// This gain comes before SetNextDay's sleep recovery, so both apply on the same
				// day.
				MainPersonScript.Instance.GetPersonData().HP += 20;
			}
			else
			{
				MainPersonScript.Instance.GetPersonData().HP += 2;
			}

            //文章など
            Global.GetInstance().m_Savedata.m_dwDayCnt++;
            Global.GetInstance().m_Savedata.m_dwDayInfoNO = -1;//更新のためリセット
            MainScript.Instance.UpdateDaily();

            SkillManager.GetInstance().DayUpdate();

            //増築日数カウント
            if (Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays > 0)
                Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays--;

            //推移をとらないと出荷ものが消えてしまう
            int nextMonth = Global.GetInstance().m_Savedata.m_datetime.Month;
            Global.GetInstance().Shukka();
            SetNextDay();


            // m_dwDayCnt was incremented above, so the season changes on every 30th counted day.
            if(Global.GetInstance().m_Savedata.m_dwDayCnt % 30 == 0)
            {
                GoNextSeason(GetNextMonth(nextMonth));
            }
            // Helpers step after any season change; those reporting IsEndDay are then removed.
            Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(y => { y.GoNextDay(); });
            Global.GetInstance().m_Savedata.YouseiHelpList.RemoveAll(y => { return y.IsEndDay(); });

            foreach (string key in Global.GetInstance().m_Savedata.m_charadata.Keys)
            {
                Global.GetInstance().m_Savedata.m_charadata[key].GoNextDay();
            }
        }

        /// <summary>
        /// Maps a season's first month to the next season's: 1→4, 4 or 5→7, 7→10, 10→1. Any other
        /// month is returned unchanged.
        /// </summary>
        private int GetNextMonth(int month)
        {
            switch(month)
            {
                case 1:
                    return 4;
                case 4:
                case 5:
                    return 7;
                case 7:
                    return 10;
                case 10:
                    return 1;
                default:
                    return month;
            }
        }
        //次の季節になったときの設定
        protected void GoNextSeason(int month)
        {
			//手伝い実行
			MainPersonScript.Instance.GetPersonData().MonthHelpClear();

            Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(y => { y.GoNextSeason(); });
            Global.GetInstance().m_Savedata.ClearThisMonthSHushi();

            int day = 1;
            // The date becomes day 1 of the new month at 6:00, with the year taken from PassedYear
            // rather than the current date.
            Global.GetInstance().m_Savedata.m_datetime = new DateTime(Global.GetInstance().m_Savedata.PassedYear, month, day, 6, 0, 0);


            if (IsEndStart())
            {
                // With the ending flag set, the season screen and the field resets below are
                // skipped.
                Global.GetInstance().m_Savedata.m_dwEnding = 1;
                return;
            }
            else
            {
                MainScript.Instance.SetSeasonProgress();
                SetNextSeason();
            }
        }


        protected bool IsEndStart()
        {
            // True once PassedYear is 4 or more.
            return Global.GetInstance().m_Savedata.PassedYear >= 4;//引退
        }

        protected void SetNextSeason()
        {
            //まだ夏雪代などが入っていないためこの先の処理
            var vtYousei = new System.Collections.Generic.List<YouseiHelp>();
            // Non-continuing helpers are gathered first and removed in one RemoveAll, so the list
            // is not changed during the foreach.
            foreach (YouseiHelp yo in Global.GetInstance().m_Savedata.YouseiHelpList)
            {
                if (!yo.IsKeizoku())
                    vtYousei.Add((YouseiHelp)yo);
            }

            Global.GetInstance().m_Savedata.YouseiHelpList.RemoveAll(y => vtYousei.Contains(y));

            //野良ものが出荷されていたら消す
            var dic = Global.GetInstance().m_Savedata.GetFieldData("太陽の畑");
            foreach (var v in dic)
            {
                foreach (var tr in v)
                {
                    // A tile with no crop, or with a crop whose base name is out of season, is
                    // reverted.
                    if (!tr.IsSakumotuExist || !SakumotsuMaster.Instance.IsSeasonOK(tr.GetSakumotsuBaseName()))
                    {
                        tr.RevertToOriginal(false);
                    }
                }
            }

            //畑リセット
            Map.GetInstance().BokujouReset();
            FieldBehaviourScript.Instance.SetHouseMap();

            //ドロップリセット
            DropItemManager.Instance.ResetMap();
        }

        /// <summary>
        /// Runs the same steps as GoNextSeason, without the date jump or the ending check.
        /// </summary>
        protected void GoNextYear(int year, int month)
        {
            //手伝い実行
            MainPersonScript.Instance.GetPersonData().MonthHelpClear();

            Global.GetInstance().m_Savedata.YouseiHelpList.ForEach(y => { y.GoNextSeason(); });

            MainScript.Instance.SetSeasonProgress();
            SetNextSeason();
        }
        public virtual void Draw()
        {
            if (m_isDisp)
            {
                // Full black background drawn behind the message.
                NGUI2D.DrawUITextureAsBackground("黒", "黒", true, 1f, -2, 0);

                if (this.m_tMessage != null)
                    this.m_tMessage.Draw();
            }

        }

        public virtual bool IsEnd()
        {
            // Ends only when all days are done, the frame count is full, and the message is absent
            // or finished; with 0 days it still waits for the count to fill.
            return ( m_dwDayCnt >= m_dwDayMax && m_dwCnt >= m_dwCntMax && (m_tMessage == null || m_tMessage.IsEnd())); 
        }
    }
}
