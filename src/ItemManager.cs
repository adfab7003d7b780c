/*
 * Loads the item table from "Item/アイテムデータ" into a static map from key name to Item, and answers
 * lookups against that map, the raw table and the save data's per-item counts. Initialize must run
 * before any other member, since every method reads m_vtItemMaster or m_datacontent. Check also
 * needs the save data to be loaded. It removes save entries that have no master row and logs crop
 * items whose stage textures are missing. Column getters read m_datacontent by row key and column
 * header. Inventory queries combine the save's m_ItemsDataList counts with Items from the map, and
 * can sort them by command order and wrap them as CommandItemItem menu entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{

    [System.Serializable]
    public class ItemManager
    {
        /// <summary>
        /// Initialize fills this map, keyed by KeyName. When two rows share a key, the first one is
        /// kept and the later ones are only logged.
        /// </summary>
        public static Dictionary<string, Item> m_vtItemMaster;

        [System.NonSerializedAttribute]
        public static DataContent m_datacontent;

        public static string GetExplanation(string sKey)
        {
            return m_datacontent.GetData(sKey, "テキスト");
        }

        public static int GetOrderNum(string sKind)
        {
            // Gives the position of the string among the command strings of
            // CommonFunctions.GetZokuseiStrList, or -1 when it is not there. As a descending sort
            // key, this puts unlisted names after all listed ones.
            int ret = CommonFunctions.GetZokuseiStrList().Select(s => s.CommandStr).ToList().IndexOf(sKind);
            return ret;
        }

        public static void Check()
        {
            // The keys are copied to a list first, because removing entries from the dictionary
            // while enumerating it directly would throw.
            List<string> lstSrc = Global.GetInstance().m_Savedata.m_ItemsDataList.Keys.ToList();
            foreach (string s in lstSrc)
            {
                // Save entries whose key has no master Item are deleted, so every remaining save
                // key resolves through GetItem.
                if(GetItem(s) == null)
                {
                    Debug.Log("no key " + s);
                    Global.GetInstance().m_Savedata.m_ItemsDataList.Remove(s);
                }
            }
            foreach (Item d in m_vtItemMaster.Values)
            {
                if(d.Kind == "作物")
                {
                    // A crop with an empty "形態1" value is only reported, and none of its stages
                    // are checked.
                    string tmp = SakumotsuMaster.Instance.GetNextKeitaiValue(d.KeyName, "形態1");
                    if (string.IsNullOrEmpty(tmp))
                    {
                        Debug.Log("item data name ng " + d.KeyName );
                    }
                    else
                    {
                        List<string> lstCheck = new List<string>() { "形態1", "形態2", "形態3", "形態4", "形態5", "形態6" };
                        foreach (string s in lstCheck)
                        {
                            string v  = SakumotsuMaster.Instance.GetNextKeitaiValue(d.KeyName, s);
                            if (!string.IsNullOrEmpty(v))
                            {
                                // The path has the form 作物/<key>/<key>_<stage value>. For key "K"
                                // and stage value "2" it is "作物/K/K_2". A missing texture only
                                // produces a log line.
                                if (TextureManager.GetTexture( "作物/" + d.KeyName + "/" + d.KeyName + "_" + v) == null)
                                {
                                    Debug.Log("no sakumotsu image:" + d.KeyName + "/" + d.KeyName + "_" + v + ":" + s);
                                }
                            }
                        }
                    }
                }
            }
        }


        public static void Initialize()
        {
            m_vtItemMaster = new Dictionary<string, Item>();
            m_datacontent = new DataContent("Item/アイテムデータ");
            // Row 0 is skipped. A later row is turned into an Item only if it has more than one
            // column and a non-empty first cell.
            for (int i = 1; i < m_datacontent.MaxRow; i++)
            {
                if (m_datacontent.ColNum(i) > 1)
                {
                    string s = m_datacontent.GetData(i,0);
                    if (!string.IsNullOrEmpty(s))
                    {
                        Item ans = null;
                        // A row that throws while being parsed is logged and skipped, so the rest
                        // of the table still loads.
                        try
                        {
                            ans = new Item(m_datacontent, i);
                            if(m_vtItemMaster.ContainsKey(ans.KeyName))
                            {
                                Debug.Log("key exists:" + ans.KeyName + ":" + i);
                            }
                            else
                            {
                                m_vtItemMaster.Add(ans.KeyName, ans);
                            }
                           
                        }
                        catch (Exception e)
                        {
                            // ans is still null when the Item constructor itself threw, so the row
                            // index is logged in place of the key.
                            if(ans != null)
                            {
                                Debug.Log(ans.KeyName + ":" + e.Message);
                            }
                            else
                            {
                                Debug.Log(i + ":" + e.Message);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("no name:" + i);

                    }
                }
                else
                {
                    Debug.Log("not enough colnum:" + i + ":" + m_datacontent.ColNum(i));
                }
            }
        }

        /// <summary>
        /// Matches a recipe by ingredient set. Every needed item must be present as many times as
        /// the recipe lists it and the counts must be equal, so the order of the ingredients does
        /// not matter. If nothing matches, the fallback is the "失敗作" entry, which must exist in
        /// the table or the indexer throws.
        /// </summary>
        public static Item GetItemFromItemList(List<Item> items)
        {
            // Example: items [A, A, B] match a recipe listing [B, A, A], because A counts 2 = 2, B
            // counts 1 = 1 and both lengths are 3. Items [A, B] do not match it. A recipe with an
            // empty list matches only an empty items list. Items are compared with ==, and the
            // first match in dictionary order is returned.
            if( m_vtItemMaster.Any(s=> s.Value.NeededItemList.All(i=>items.Count(t => t == i) == s.Value.NeededItemList.Count(t => t == i)) && items.Count == s.Value.NeededItemList.Count) )
            {
                return m_vtItemMaster.Values.First(s => s.NeededItemList.All(i => items.Count(t => t == i) == s.NeededItemList.Count(t => t == i)) && items.Count == s.NeededItemList.Count);
            }
            return m_vtItemMaster["失敗作"];
        }

        public static List<Item> GetNeededItemListForCook(string sKeyName)
        {
            // Names in the "材料" list that have no master entry are dropped.
            return m_datacontent.GetData(sKeyName, "材料",true).Select(s=> GetItem(s)).Where(s => s!=null).ToList();
        }

        public static List<Item> GetNeededKizaiListForCook(string sKeyName)
        {
            // Here unknown names stay in the list as null entries, so the list has one entry per
            // listed name.
            return m_datacontent.GetData(sKeyName, "必要アイテム", true).Select(s => GetItem(s)).ToList();
        }

        public static int GetBasicSuccesRate(string sKeyName)
        {
            return CommonFunctions.IntParse(m_datacontent.GetData(sKeyName, "基本成功率"));
        }

        public static bool IsChougouItem(string sKeyName)
        {
            // Only the exact cell value "○" gives true. Any other value, including an empty one,
            // gives false.
            return m_datacontent.GetData(sKeyName, "料理") == "○";
        }

        public static bool CanUsableOnMap(string sKeyName)
        {
            // True when either recovery column has any text, even text that would parse to zero.
            return !string.IsNullOrEmpty(m_datacontent.GetData(sKeyName, "HP回復")) ||
                !string.IsNullOrEmpty(m_datacontent.GetData(sKeyName, "疲労回復"));
        }

        public static int GetItemHpUp(string sKeyName)
        {
            return CommonFunctions.IntParse(m_datacontent.GetData(sKeyName, "HP回復"));
        }

        public static int GetItemHiroukaihuku(string sKeyName)
        {
            return CommonFunctions.IntParse(m_datacontent.GetData(sKeyName, "疲労回復"));
        }

        public static int GetItemLV(string sKeyName)
        {
            return CommonFunctions.IntParse(m_datacontent.GetData(sKeyName, "LV"));
        }

        public static int GetHavingItemCnt()
        {
            // Sums carried counts over the entries of GetHavingItemCommandList, whose source list
            // already excludes items with a zero carried count.
            return GetHavingItemCommandList().Sum(s => Global.GetInstance().m_Savedata.m_ItemsDataList[s.CommandStr].m_having_cnt);
        }

        public static int GetHomeItemCnt()
        {
            // Iterates over the items stored at home, whether or not the player also carries them.
            return GetAzukeItemCommandList().Sum(s => Global.GetInstance().m_Savedata.m_ItemsDataList[s.CommandStr].m_home_having_cnt);
        }

        public static int GetShukkaMoney(string skey)
        {
            return CommonFunctions.IntParse(m_datacontent.GetData(skey, "出荷額"));
        }

        public static string GetTaneName(string skey)
        {
            return m_datacontent.GetData(skey, "作物名");
        }

        public static bool CanTanetsuke(string skey)
        {
            // The Trim lets a kind cell with surrounding spaces still match "種".
            return m_datacontent.GetData(skey, "種類").Trim() == "種";
        }

        public static bool IsSeasonOK(string skey)
        {
            // Items that are not seeds always pass. Seeds defer to SakumotsuMaster, using their
            // "作物名" column.
            if (!CanTanetsuke(skey))
            {
                return true;
            }
            return SakumotsuMaster.Instance.IsSeasonOK(m_datacontent.GetData(skey, "作物名"));
        }

        public static Item GetItem(string sKey)
        {
            // Null, empty or unknown keys return null instead of throwing.
            if (!string.IsNullOrEmpty(sKey) && m_vtItemMaster.ContainsKey(sKey))
            {
                return m_vtItemMaster[sKey];
            }
            return null;
        }

        //// all 所持アイテム
        public static List<Item> HavingAllItems()
        {
            List<Item> l = new List<Item>();
            // Counts are expanded into repeated entries: an item carried 3 times appears 3 times.
            // This is the shape that GetItemFromItemList compares against recipe lists.
            List<Item> vt = HavingDisctinctAllItems(true, new List<string>());
            foreach (Item v in vt)
            {
                int cnt = Global.GetInstance().m_Savedata.m_ItemsDataList[v.KeyName].m_having_cnt;
                for (int i = 0; i < cnt;i++)
                {
                    l.Add(v);
                }
            }
            return l;
        }

        public static List<Item> HavingDisctinctAllItems(bool isAll,List<string> vsKind)
        {
            // Keeps keys with a positive carried count and a master entry. When isAll is false, it
            // also requires the item's Kind to be in vsKind.
            return Global.GetInstance().m_Savedata.m_ItemsDataList
                .Where(i => i.Value.m_having_cnt > 0)
                .Select(s => GetItem(s.Key))
                .Where(s => s != null && (isAll ||vsKind.Any(s2 => s2 ==  s.Kind)))
                .OrderByDescending(s => GetOrderNum(s.KeyName))
                .OrderByDescending(s => GetOrderNum(s.Kind)).ToList();
        }

        public static List<CommandItem> GetHavingItemCommandList()
        {
            List<CommandItem> vtItem = new List<CommandItem>();
            HavingDisctinctAllItems(true, new List<string>()).ForEach(delegate (Item sItem)
            {
                if (Global.GetInstance().m_Savedata.GetHavingItemNum(sItem.KeyName) > 0)
                {
                    vtItem.Add(new CommandItemItem(sItem.KeyName, Global.GetInstance().m_Savedata.GetHavingItemNum(sItem.KeyName)));
                }
            }
            );
            return vtItem;
        }

        public static List<CommandItem> GetBokujouItemCommandList()
        {
            List<CommandItem> vtItem = new List<CommandItem>();
            Global.GetInstance().m_Savedata.m_ItemsDataList.Keys.ToList().ForEach(delegate (string sItem)
            {
                // Unlike the carried list, this one uses GetTotalItemNum and filters by Kind
                // "牧場道具". Entries keep the save dictionary order, with no sorting.
                if (Global.GetInstance().m_Savedata.GetTotalItemNum(sItem) > 0 && ItemManager.GetItem(sItem).Kind == "牧場道具" )
                {
                    vtItem.Add(new CommandItemItem(sItem, Global.GetInstance().m_Savedata.GetTotalItemNum(sItem)));
                }
            }
            );
            return vtItem;
        }

        public static List<CommandItem> GetHouseItemCommandList()
        {
            List<CommandItem> vtItem = new List<CommandItem>();
            Global.GetInstance().m_Savedata.m_ItemsDataList.Keys.ToList().ForEach(delegate (string sItem)
            {
                // Same as the ranch list, but for Kind "家道具".
                if (Global.GetInstance().m_Savedata.GetTotalItemNum(sItem) > 0 && ItemManager.GetItem(sItem).Kind == "家道具")
                {
                    vtItem.Add(new CommandItemItem(sItem, Global.GetInstance().m_Savedata.GetTotalItemNum(sItem)));
                }
            }
            );
            return vtItem;
        }

        public static List<CommandItem> GetAzukeItemCommandList()
        {
            List<CommandItem> vtItem = new List<CommandItem>();
            Global.GetInstance().m_Savedata.m_ItemsDataList.Keys.ToList().ForEach(delegate (string sItem)
            {
                // Lists each save entry with a positive home count, in save dictionary order.
                if (Global.GetInstance().m_Savedata.m_ItemsDataList[sItem].m_home_having_cnt > 0)
                {
                    vtItem.Add(new CommandItemItem(sItem, Global.GetInstance().m_Savedata.m_ItemsDataList[sItem].m_home_having_cnt));
                }
            }
            );
            return vtItem;
        }

        public static Item GetSanhai(Item item)
        {
            if(item != null)
            {
                switch (item.Kind)
                {
                    default:
                        break;
                }
            }
            // Every input, including null, ends here. The result is the "失敗作" item, or null if
            // that key is absent.
            return GetItem("失敗作");
        }
    }
}
