/*
 * Places random rocks, weeds and items on walkable tiles of a fixed list of maps, skipping tiles
 * with an event or character data. Per eligible tile, ResetMap flips a coin to try trees or rocks
 * first. Each kind is gated by a per-map, per-season probability read from the table. An item is
 * picked from a weighted pool, where each entry appears as often as its table count. Pools are
 * cached per kind, map and season. Table columns are named map_season; rows hold probability names
 * and item names.
 */
using System.Collections.Generic;
using Assets._PlayerScript;
using System;
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// マップ歩いてたらアイテムが出現する
    /// 資源とか　金銀
    /// 木の実とか　野草
    /// 土とか
    /// 廃材とか
    /// かな
    /// </summary>
    public class DropItemManager
    {
        /// <summary>
        /// Table whose columns are "map_season" keys and whose rows are probability and item names.
        /// </summary>
        DataContent m_dataContent;

		/// <summary>
		/// Set by Init and replaced on every call.
		/// </summary>
		public static DropItemManager Instance;

        /// <summary>
        /// Weighted pools filled once per key and kept for this object's lifetime.
        /// </summary>
        Dictionary<string, List<string>> m_dicItems = new Dictionary<string, List<string>>();


        public DropItemManager()
        {
            this.m_dataContent = new DataContent("csvdata/鉱石採掘一覧");
        }

        public static void Init(bool isLoad)
        {
            Instance = new DropItemManager();

            // When isLoad is true, ResetMap is skipped and the field data in the save stays as it
            // is.
            if (!isLoad)
			    Instance.ResetMap();
        }

        public List<string> MapList
        {
            get
            {
                var vt = new List<string>();
                vt.Add("魔法の森");
                vt.Add("霧の湖");
                vt.Add("墓場");
                vt.Add("香霖堂");
                vt.Add("白玉楼");
                vt.Add("妖怪の山");
                vt.Add("守矢神社");
                vt.Add("天界");
                vt.Add("地霊殿");
                vt.Add("マヨヒガ");
                return vt;
            }
        }
		public void ResetMap()
		{
		    foreach (var map_name in this.MapList)
		    {
			    Map m = new Map();
			    // A fresh Map per name supplies the character layer checked below.
			    m.InitMapData("map/" + map_name, map_name);


			    var dic = Global.GetInstance().m_Savedata.GetFieldData(map_name);
			    foreach (var v in dic)
			    {
				    foreach (var tr in v)
				    {
					    //移動可能で、
					    if (
						    tr.IsMovable() &&					    										//移動できて、
						    string.IsNullOrEmpty(tr.GetEventName()) &&		    									//イベントがなくて
						    string.IsNullOrEmpty(m.CharaDatacontent.GetData(m.MaxMasY - tr.m_y - 1,tr.m_x))		//キャラデータがなければ
					    )
					    {
						    var item = string.Empty;
						    //資源
						    if (CommonFunctions.IsKakuritsu100(50))
						    {
							    if (IsGetTreeItem(map_name))
							    {
								    // The tile becomes a weed even if the separate item roll in
								    // GetTreeItem then gives nothing.
								    tr.SetNewData("雑草", "雑草", 0.1f, map_name, false, false, true, null);
								    item = GetTreeItem(map_name);
							    }
							    else if (IsGetRockItem(map_name))
							    {
								    tr.SetNewData("岩", "岩", 0.1f, map_name, false, false, true, null);
								    item = GetRockItem(map_name);
							    }
						    }
						    else
						    {

							    //鉱石
							    if (IsGetRockItem(map_name))
							    {
								    tr.SetNewData("岩", "岩", 0.1f, map_name, false, false, true, null);
								    item = GetRockItem(map_name);
							    }
							    else if (IsGetTreeItem(map_name))
							    {
								    tr.SetNewData("雑草", "雑草", 0.1f, map_name, false, false, true, null);
								    item = GetTreeItem(map_name);
							    }
						    }
						    // Only tiles whose item roll succeeded get an item.
						    if (!string.IsNullOrEmpty(item))
							    tr.SetItem(item);
					    }
				    }
			    }
		    }
		}

        //ランダム要素のみは共通、固定物の出どころファイルが同じ。
        //ExcelのでけるCSVで作業する。

        //ファイル操作。
        public bool IsGetRockItem(string mapName)
        {
            var key = mapName + "_" + Global.GetInstance().Season;
            // An unknown map_season column gives false without rolling.
            if (this.m_dataContent.IsHeaderExist(key))
            {
                // The cell's parsed value is used as a percent chance.
                return CommonFunctions.IsKakuritsu100(CommonFunctions.IntParse(this.m_dataContent.GetData("岩確率", key)));
            }
            return false;
        }

        //ファイル操作。
        protected bool IsGetItem(string mapName)
        {
            var key = mapName + "_" + Global.GetInstance().Season;
            if (this.m_dataContent.IsHeaderExist(key))
            {
                // A second roll that rock and tree items share, read from the item-probability
                // row.
                return CommonFunctions.IsKakuritsu100(CommonFunctions.IntParse(this.m_dataContent.GetData("アイテム確率", key)));
            }
            return false;
        }


        //鉱石
        protected List<string> KousekiItemList
        {
            get
            {
                var ret = new List<string>();

                ret.Add("アクアマリン");
                ret.Add("アメジスト");
                ret.Add("ウラニウム");
                ret.Add("エメラルド");
                ret.Add("オパール");
                ret.Add("オリハルコン");
                ret.Add("クズ鉱石");
                ret.Add("クリスタル");
                ret.Add("サファイア");
                ret.Add("ダイヤモンド");
                ret.Add("トパーズ");
                ret.Add("ヒヒイロカネ");
                ret.Add("プラチナ鉱石");
                ret.Add("ボーキサイト");
                ret.Add("ミスリル");
                ret.Add("ルビー");
                ret.Add("銀鉱石");
                ret.Add("黒曜石");
                ret.Add("大理石");
                ret.Add("鉄鉱石");
                ret.Add("銅鉱石");
                ret.Add("猫目石");

                return ret;
            }
        }


        //木の実
        protected List<string> KinomiItemList
        {
            get
            {
                var ret = new List<string>();

                ret.Add("黄色い木の実");
                ret.Add("元気の木の実");
                ret.Add("黒い木の実");
                ret.Add("紫色の木の実");
                ret.Add("青い木の実");
                ret.Add("赤い木の実");
                ret.Add("大きな木の実");
                ret.Add("白い木の実");
                ret.Add("薬草");
                ret.Add("力の木の実");
                ret.Add("緑色の木の実");

                return ret;
            }
        }

        protected string GetRockItem(string mapName)
        {
            var vt = new List<string>();
            //もしキャッシュになければいれる
            var key = mapName + "_" + Global.GetInstance().Season;
            var cacheKey = "岩_" + key;

            //キャッシュ確認
            if (this.m_dicItems.ContainsKey(cacheKey))
            {
                vt = this.m_dicItems[cacheKey];
            }
            else
            {

                // Each ore is added as many times as its count, so counts act as weights: counts 3
                // and 1 give a 3-in-4 and a 1-in-4 pick.
                foreach (var sh in this.KousekiItemList)
                {
                    int num = CommonFunctions.IntParse(m_dataContent.GetData(sh, key));
                    for (var ii = 0; ii < num; ii++)
                        vt.Add(sh);
                }
                //キャッシュに入れておく
                this.m_dicItems.Add(cacheKey, vt);
            }

            //出るかどうか判定
            if (this.IsGetItem(mapName) && vt.Count > 0)
            {
                // The int overload of Random.Range excludes its maximum, so the index lies in 0 to
                // Count-1.
                return vt[UnityEngine.Random.Range(0, vt.Count)];
            }
            return string.Empty;
        }


        public bool IsGetTreeItem(string mapName)
        {
            var key = mapName + "_" + Global.GetInstance().Season;
            if (this.m_dataContent.IsHeaderExist(key))
            {
                return CommonFunctions.IsKakuritsu100(CommonFunctions.IntParse(this.m_dataContent.GetData("木確率", key)));
            }
            return false;
        }

        protected string GetTreeItem(string mapName)
        {
            var vt = new List<string>();
            //もしキャッシュになければいれる
            var key = mapName + "_" + Global.GetInstance().Season;
            var cacheKey = "木_" + key;

            //キャッシュ確認
            if (this.m_dicItems.ContainsKey(cacheKey))
            {
                vt = this.m_dicItems[cacheKey];
            }
            else
            {
                foreach (var sh in this.KinomiItemList)
                {
                    // Same weighting as the ore pool, using the nut list.
                    int num = CommonFunctions.IntParse(m_dataContent.GetData(sh, key));
                    for (var ii = 0; ii < num; ii++)
                        vt.Add(sh);
                }
                //キャッシュに入れておく
                this.m_dicItems.Add(cacheKey, vt);
            }

            //出るかどうか判定
            if (this.IsGetItem(mapName) && vt.Count > 0)
            {
                return vt[UnityEngine.Random.Range(0, vt.Count)];
            }
            return string.Empty;
        }
    }
}
