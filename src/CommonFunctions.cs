/*
 * Static helpers for a Unity game, plus a yes/no style dialog built on them. The helpers step
 * numbers with clamping or wraparound, move cursor indexes from InputKey presses with a sound, and
 * turn map cells (Mas) into world and screen positions. They keep objects across scene loads while
 * registering their children with ObjectManager, parse strings leniently, roll probabilities,
 * compute fade alphas and full-width digits, draw NGUI money and item cards, spend items from the
 * save data, and search outward for a free cell. Confirm wraps a CommandBox and a MessageDisp, and
 * is driven by calling Move then Draw each frame until IsEnd is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    class CommonFunctions
    {
        static Dictionary<string, int> m_numMap;
        static Dictionary<string, int> m_numMap2;
        static Dictionary<string, int> m_numMap3;
        static Dictionary<string, int> m_numMap4;

        /// <summary>
        /// Ping-pong step meant for one call per frame: moves num by speed toward maxNum while
        /// isUp, else toward minNum, and flips isUp only once num has reached the bound. Example:
        /// max 1, speed 0.2, num 0.9 going up becomes 1.1 and is clamped to 1; the next call sees
        /// max &lt;= num, turns isUp off and gives 0.8.
        /// </summary>
        public static void UpDownFloat(ref float num, float maxNum, float minNum, float speed, ref bool isUp)
        {
            if (isUp)
            {
                if (maxNum <= num)
                {
                    isUp = false;
                    num -= speed;
                }
                else
                {
                    num += speed;

                    // Clamping here keeps num exactly on the bound, so the next call's <= / >=
                    // test is what reverses direction.
                    if (num > maxNum)
                    {
                        num = maxNum;
                    }
                }
            }
            else
            {
                if (minNum >= num)
                {
                    isUp = true;
                    num += speed;
                }
                else
                {
                    num -= speed;

                    if (num < minNum)
                    {
                        num = minNum;
                    }
                }
            }
        }

        /// <summary>
        /// Adds v, then clamps to [min, max]; callers pass v = 0 to use it as a plain clamp.
        /// </summary>
        public static void NumUpF(ref float num, float v, float min, float max)
        {
            num += v;
            if (min > num)
            {
                num = (float)min;
            }
            else if (max < num)
            {
                num = (float)max;
            }
        }

        public static void NumUp(ref int num, int v, int min, int max)
        {
            NumUp(ref num, v, min, max, false);
        }

        /// <summary>
        /// With isLoop, any overshoot jumps to the opposite bound, however far past it went, and
        /// both bounds are inclusive: num 9, v +1, range 0..9 gives 10, which wraps to 0. Without
        /// isLoop the result is clamped.
        /// </summary>
        public static void NumUp(ref int num, int v, int min, int max, bool isLoop)
        {
            num += v;
            if (isLoop)
            {
                if (min > num)
                {
                    num = (int)max;
                }
                else if (max < num)
                {
                    num = (int)min;
                }
            }
            else
            {

                if (min > num)
                {
                    num = (int)min;
                }
                else if (max < num)
                {
                    num = (int)max;
                }
            }
        }

        /// <summary>
        /// Cursor index in 0..numMax-1 that wraps at both ends. isTate picks the down/up keys,
        /// otherwise right/left. Down or right is tested first, so at most one step happens per
        /// call, and each step plays the cursor sound. numMax is a count, unlike the inclusive max
        /// of NumUp.
        /// </summary>
        public static void NumUpLoop(ref int num, int numMax, bool isTate = true)
        {
            if (isTate)
            {
                if (InputKey.IsDownDown)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                    num++;
                    // Equality is enough because num only grows by one from a value below numMax.
                    if (num == numMax)
                    {
                        num = 0;
                    }
                }
                else if (InputKey.IsUpDown)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                    num--;
                    if (num < 0)
                    {
                        num = numMax - 1;
                    }
                }
            }
            else
            {
                if (InputKey.IsRightDown)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                    num++;
                    if (num == numMax)
                    {
                        num = 0;
                    }
                }
                else if (InputKey.IsLeftDown)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("カーソル", true);
                    num--;
                    if (num < 0)
                    {
                        num = numMax - 1;
                    }
                }
            }
        }

        /// <summary>
        /// マップ上の座標からワールド座標に変換する
        /// </summary>
        public static void SetPosition(ref Vector3 vec3, Mas mas)
        {
            // Places vec3 at the centre of the cell: with MasSize 2 and m_x 3, x = 3*2 + 1 = 7.
            // The map's m_y goes into world z, and vec3.y is left unchanged.
            vec3.x = mas.m_x * Map.GetInstance().MasSize + (Map.GetInstance().MasSize/2);
            vec3.z = mas.m_y * Map.GetInstance().MasSize + (Map.GetInstance().MasSize / 2);
        }

        /// <summary>
        /// シーンを跨いで有効にするオブジェクトを設定
        /// </summary>
        public static void SetDontDestory(UnityEngine.Object obj)
        {
            UnityEngine.Object.DontDestroyOnLoad(obj);
        }

        /// <summary>
        /// シーンを跨いで有効にするオブジェクトを設定
        /// </summary>
        /// <param name="sName"></param>
        public static void SetDontDestory(string sName)
        {
            // A name that ObjectManager cannot find does nothing. Otherwise the object survives
            // scene loads and every descendant is registered by its own name so it can be looked
            // up later.
            GameObject game = ObjectManager.GetObject(sName);
            if (game != null)
            {
                SetDontDestory(game);
                SetActiveObject(game.transform);
            }
        }

        /// <summary>
        /// シーンを跨いで有効にするオブジェクトを設定
        /// </summary>
        public static void SetActiveObject(Transform trans)
        {
            // Depth-first walk that registers each descendant of trans with ObjectManager but not
            // trans itself, and changes no active state.
            if (trans != null)
            {
                int num = trans.childCount;
                for (int i = 0; i < num; i++)
                {
                    Transform child = trans.GetChild(i);
                    ObjectManager.AddObject(child.gameObject.name, child.gameObject);
                    SetActiveObject(child);
                }
            }
        }

        /// <summary>
        /// シーンを跨いで有効にするオブジェクトを設定
        /// </summary>
        /// <param name="sName"></param>
        public static void SetDontDestory(string sName, bool isActive)
        {
            // The active state is pushed down through the hierarchy before the root itself is set.
            GameObject game = ObjectManager.GetObject(sName);
            if (game != null)
            {
                SetDontDestory(game);
                SetActiveObject(game.transform, isActive);
                game.SetActive(isActive);
            }
        }

        /// <summary>
        /// シーンを跨いで有効にするオブジェクトを設定(アクティブ状態設定あり)
        /// </summary>
        public static void SetActiveObject(Transform trans, bool isActive)
        {
            // Each child's subtree is handled before the child is set, and trans itself is set
            // last, so the whole hierarchy ends in the state isActive.
            if (trans != null)
            {
                int num = trans.childCount;
                for (int i = 0; i < num; i++)
                {
                    Transform child = trans.GetChild(i);
                    ObjectManager.AddObject(child.gameObject.name, child.gameObject);
                    SetActiveObject(child, isActive);
                    child.gameObject.SetActive(isActive);
                }
                trans.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Instantiate時にアクティブ状態にする方法2
        /// </summary>
        /// <param name="go"></param>
        /// <param name="vec3"></param>
        /// <param name="quaternion"></param>
        /// <returns></returns>
        public static GameObject Instantiate2(UnityEngine.Object go, Vector3 vec3, Quaternion quaternion)
        {
            // The cast throws InvalidCastException unless go is a GameObject, because Instantiate
            // returns a clone of the same type as its argument.
            GameObject game =
                (GameObject)UnityEngine.Object.Instantiate(go, vec3, quaternion);
            // Activates the clone and all of its children, whatever the prefab's saved state.
            game.SetActiveRecursively(true);
            return game;
        }

        public static void DrawGUILabel(Rect rect, string sTitle, int size, Color color, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
        {
            // Fixed NGUI label settings so callers give only the rect, text, size, colour and
            // pivot.
            NGUI2D.DrawUILabel(rect, sTitle, size, color, pivot, true, UILabel.Overflow.ResizeFreely);
        }

        /// <summary>
        /// Int型にパース
        /// </summary>
        /// <returns></returns>
        public static int IntParse(string s)
        {
            int w;
            // Null, empty or non-numeric input gives 0, so a real "0" and a failure look the same
            // to callers.
            if (int.TryParse(s, out w))
            {
                return w;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Float型にパース
        /// </summary>
        /// <returns></returns>
        public static float FloatParse(string s)
        {
            float w;
            // float.TryParse reads the text using the current culture's number format; on failure
            // the result is 0.
            if (float.TryParse(s, out w))
            {
                return w;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// マップの位置を返却
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Mas MasParse(string s)
        {
            // Expects "x:y", for example "3:5" becomes Mas(3, 5). A part that is not a number
            // becomes 0, parts after the second are ignored, and a string with no ':' throws on
            // vecX[1].
            var vecX = s.Split(new char[] { ':' }).ToList();
            var mas = new Mas(IntParse(vecX[0]), IntParse(vecX[1]));
            return mas;
        }

        /// <summary>
        /// 曜日(DayOfWeek型)にパース
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static DayOfWeek DayofWeekParse(string s)
        {
            // Takes the single-character weekday names; any other input falls back to Sunday, the
            // same result as the Sunday case.
            switch (s)
            {
                case "日":
                    return System.DayOfWeek.Sunday;

                case "月":
                    return System.DayOfWeek.Monday;

                case "火":
                    return System.DayOfWeek.Tuesday;

                case "水":
                    return System.DayOfWeek.Wednesday;

                case "木":
                    return System.DayOfWeek.Thursday;

                case "金":
                    return System.DayOfWeek.Friday;

                case "土":
                    return System.DayOfWeek.Saturday;
            }

            return System.DayOfWeek.Sunday;
        }

        /// <summary>
        /// datetimeにパース
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static System.DateTime DateParse(string s)
        {
            System.DateTime cdt;
            // On failure it logs the text and returns DateTime.MaxValue, which is later than any
            // real date in comparisons.
            if (System.DateTime.TryParse(s, out cdt))
            {
                return cdt;
            }
            UnityEngine.Debug.Log("cannot parse as datetime(" + s + ")");
            return System.DateTime.MaxValue;
        }

        /// <summary>
        /// 確率、、指定した値/100で計算。
        /// </summary>
        /// <returns></returns>
        public static bool IsKakuritsu100(float dwRate)
        {
            // Math.Round rounds halves to even, so 12.5 counts as 12 percent and 13.5 as 14.
            return IsKakuritsu((int)Math.Round(dwRate), 100);
        }

        public static bool IsKakuritsu100(int dwRate)
        {
            return IsKakuritsu(dwRate, 100);
        }

        public static bool IsKakuritsu(int dwRate, int dwMaxNum)
        {
            // Random.Range with ints excludes the upper bound, so the roll is 0..dwMaxNum-1 and
            // true comes with chance dwRate/dwMaxNum: rate 30 of 100 is true for rolls 0..29. A
            // rate of 0 or less is never true, and a rate of dwMaxNum or more is always true.
            return UnityEngine.Random.Range(0, dwMaxNum) < dwRate;
        }

        public static float GetAlphaNum(int dwCnt, int maxNum, int dwTaiki)
        {
            return GetAlphaNum(dwCnt, maxNum, dwTaiki, 0);            
        }

        /// <summary>
        /// Triangle fade: fCnt counts up from the start until the midpoint, then down toward the
        /// end. Dividing by half of (maxNum - dwTaiki) makes it reach 1 early, and the clamp holds
        /// a full-alpha plateau about dwTaiki frames long. Example: maxNum 60, dwTaiki 20 gives a
        /// divisor of 20, so count 10 is 0.5, count 25 is 1.25 clamped to 1, and count 50 is 0.5.
        /// baseNum is added before clamping.
        /// </summary>
        public static float GetAlphaNum(int dwCnt, int maxNum, int dwTaiki, float baseNum)
        {
            float fCnt;
            // maxNum / 2 is integer division, so for 61 the turn happens at 30.
            if (dwCnt < (maxNum / 2))
            {
                fCnt = dwCnt;
            }
            else
            {
                fCnt = Math.Abs(maxNum - dwCnt);
            }

            float f = fCnt / ((maxNum - dwTaiki) / 2f) + baseNum;
            // With v = 0 this only clamps the result to [0, 1].
            CommonFunctions.NumUpF(ref f, 0, 0, 1);

            return f;
        }

        public static string ReplaceZenkakuNum2(string s)
        {
            // Swaps each ASCII digit for its full-width form, one digit at a time; signs and other
            // characters stay as they are.
            for (int i = 0; i < 10; i++)
            {
                switch (i)
                {
                    case 0:
                        s = s.Replace(i.ToString(), "０");
                        break;
                    case 1:
                        s = s.Replace(i.ToString(), "１");
                        break;
                    case 2:
                        s = s.Replace(i.ToString(), "２");
                        break;
                    case 3:
                        s = s.Replace(i.ToString(), "３");
                        break;
                    case 4:
                        s = s.Replace(i.ToString(), "４");
                        break;
                    case 5:
                        s = s.Replace(i.ToString(), "５");
                        break;
                    case 6:
                        s = s.Replace(i.ToString(), "６");
                        break;
                    case 7:
                        s = s.Replace(i.ToString(), "７");
                        break;
                    case 8:
                        s = s.Replace(i.ToString(), "８");
                        break;
                    case 9:
                        s = s.Replace(i.ToString(), "９");
                        break;
                }
            }
            // Half-width spaces become full-width spaces, so padding added by ReplaceZenkakuNum
            // keeps the same width as the digits.
            return s.Replace(" ", "　");
        }

        public static string ReplaceZenkakuNum(string s)
        {
            // int.Parse throws on text that is not an integer, so s must be a plain number.
            int num = int.Parse(s);
            
            // Values 0..99 are left-padded to three characters before conversion: "5" becomes "
            // 5" and then three full-width characters. Negative values and values of 100 or more
            // are not padded.
            if (num >= 0 && num < 100)
            {
                if (num < 10)
                {
                    s = "  " + s;
                }
                else
                {
                    s = " " + s;
                }
            }

            return ReplaceZenkakuNum2(s);
        }

        public static Vector2 WorldToScreenPoint(Mas mas)
        {
            return WorldToScreenPoint(mas.NaturalPos);
        }

        public static Vector2 WorldToScreenPoint(Vector3 naturalpos)
        {
            // Uses the Camera on CameraScript.Instance; the depth in z is dropped from the result.
            Vector3 kasokumasdata = CameraScript.Instance.GetComponent<Camera>().WorldToScreenPoint(naturalpos);
            // Unity screen space starts at the bottom-left, so flipping y gives the top-left
            // origin that GUI rects use.
            kasokumasdata.y = Screen.height - kasokumasdata.y;

            return new Vector2(kasokumasdata.x, kasokumasdata.y);
        }

        /// <summary>
        /// Any text other than the three known ones gives E_Random.
        /// </summary>
        public static ECharaMoveType GetMoveType(string sMoveType)
        {
            switch (sMoveType)
            {
                case "操作":
                    return ECharaMoveType.E_Main;
                case "ランダム":
                    return ECharaMoveType.E_Random;
                case "固定":
                    return ECharaMoveType.E_Kotei;
            }

            return ECharaMoveType.E_Random;
        }

        public static E_Muki GetMuki(string sMuki)
        {
            switch (sMuki)
            {
                case "上":
                    return E_Muki.UE;
                case "下":
                    return E_Muki.SHITA;
                case "左":
                    return E_Muki.HIDARI;
                case "右":
                    return E_Muki.MIGI;
                case "ランダム":
                default:
                    // Both the explicit random word and any unknown text end here, casting a roll
                    // of 0..3 to E_Muki.
                    return (E_Muki)UnityEngine.Random.Range(0, 4);
            }
        }

        public static void DrawHavingMoney()
        {
            // Default box in the top-right corner: 240 wide, 10 pixels in from the right and top
            // edges.
            DrawHavingMoney(new Rect(Screen.width - 250, 10, 240, 45), 0);
        }

        public static void DrawHavingMoney(Rect rect, int layer)
        {
            NGUI2D.DrawUITexture("money_0", rect, "panel", true, 0.8f, layer);
            // The inner rect is inset 10 pixels on each side and 5 top and bottom. The caption is
            // pinned left and the amount right inside the same rect.
            Rect rect2 = new Rect(rect.xMin + 10, rect.yMin + 5, rect.width - 20, rect.height - 10);
            NGUI2D.DrawUILabel("money_1", rect2, "所持金", 22, Color.white, UIWidget.Pivot.Left, true, 0, UILabel.Overflow.ResizeFreely);
            NGUI2D.DrawUILabel("money_2", rect2, Global.GetInstance().m_Savedata.Money.ToString() + "円", 22, Color.white, UIWidget.Pivot.Right, true, 0, UILabel.Overflow.ResizeFreely);
        }

        /// <summary>
        /// One unit is removed from the save data for every kind. Only the consumable kind also
        /// raises HP and lowers fatigue on use_ppl.
        /// </summary>
        public static void UseItem(Item item, PersonData use_ppl, bool isOnMap = true)
        {
            // データベースから減らす
            Global.GetInstance().m_Savedata.RemoveItem(item.KeyName, 1);

            switch (item.Kind)
            {
                case "消耗品":
                    use_ppl.UpHP(item.HpUp);
                    use_ppl.Hirou -= item.HirouKaihuku;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 錬金時の必要アイテム表示
        /// </summary>
        /// <param name="neededItemList"></param>
        /// <param name="dwX"></param>
        /// <param name="dwY"></param>
        public static bool DrawChougouCards(List<Item> neededItemList, float dwX, float dwY, int chougoucnt, bool isDraw = true)
        {
            // Lays out one card per needed item, with the need/have count on a panel below each
            // card. Returns false if any item is owned in a smaller number than chougoucnt. With
            // isDraw false it only runs that check and draws nothing.
            bool isChougou = true;

            // カード状に表示
            for (int i = 0; i < neededItemList.Count(); i++)
            {
                // Cards are 120 wide and centred on dwX: for 3 items the left edges are dwX-180,
                // dwX-60 and dwX+60, so the row spans dwX-180..dwX+180.
                Rect rect = new Rect(dwX - (neededItemList.Count - i * 2) * 60, dwY, 120, 120);
                if (isDraw)
                {
                    Item editItem = ItemManager.GetItem(neededItemList[i].KeyName);
                    if (editItem != null)
                    {
                        editItem.DrawItemCard(rect, 1, true);
                    }
                    else
                    {
                        // Fallback when ItemManager has no item for the key: the key text is drawn
                        // in place of the card.
                        NGUI2D.DrawUILabel("chougou5" + i.ToString(), rect, neededItemList[i].KeyName, 24, Color.white, UIWidget.Pivot.Center, 1, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);
                    }
                }

                // The rect moves below the card and shrinks to a 40-high strip for the panel and
                // count label.
                rect.y += rect.height;
                rect.height = 40;
                if (isDraw)
                {
                    NGUI2D.DrawUITexture("chougou3"+ i.ToString(), rect, "panel", true, 0.8f, 0);
                }

                // Each ingredient is needed once per batch, so the need equals chougoucnt.
                int dwNeedCnt = 1 * chougoucnt;
                Color color = Color.black;

                if (dwNeedCnt > Global.GetInstance().m_Savedata.m_ItemsDataList[neededItemList[i].KeyName].m_having_cnt)
                {
                    // 所持数が連金に必要な数を満たしていない
                    isChougou = false;
                    color = Color.red;
                }

                if (isDraw)
                {
                    // Shows "need/have" in red when short. The label ids include i so each card's
                    // widgets stay separate.
                    NGUI2D.DrawUILabel("chougou2" + i.ToString(), rect, dwNeedCnt.ToString() + "/" + Global.GetInstance().m_Savedata.m_ItemsDataList[neededItemList[i].KeyName].m_having_cnt.ToString(), 24, color, UIWidget.Pivot.Center, 1, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);
                }
            }

            return isChougou;
        }

        public static List<CommandItem> GetZokuseiStrList()
        {
            // Builds a new list on each call; the order here is the order the categories are
            // listed in.
            List<CommandItem> vtComItem = new List<CommandItem>();
            vtComItem.Add(new CommandItem("消耗品"));
            vtComItem.Add(new CommandItem("作物"));
            vtComItem.Add(new CommandItem("種"));
            vtComItem.Add(new CommandItem("牧場道具"));
            vtComItem.Add(new CommandItem("家道具"));
            vtComItem.Add(new CommandItem("鉱石"));
            vtComItem.Add(new CommandItem("その他"));

            return vtComItem;
        }

        public static List<CommandItem> GetRyouriZokuseiStrList()
        {
            List<CommandItem> vtComItem = new List<CommandItem>();
            vtComItem.Add(new CommandItem("消耗品"));
            vtComItem.Add(new CommandItem("作物"));
            vtComItem.Add(new CommandItem("その他"));

            return vtComItem;
        }

        /// <summary>
        /// Widget ids are derived from sKizaiName, so several cards can be drawn at once without
        /// sharing widgets.
        /// </summary>
        public static void DrawKizaiItemCard(string sKizaiName, Rect rect)
        {
            NGUI2D.DrawUITexture("kizai" + sKizaiName + "item", rect, "panel", true, 0.8f, 0);
            NGUI2D.DrawUILabel("kizai" + sKizaiName + "item2", new Rect(rect.xMin + 10, rect.yMin + 10,
                rect.width - 20, rect.height - 20), sKizaiName,
                24, Color.black, UIWidget.Pivot.Top, 1, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);

            // 持っているか
            if (Global.GetInstance().m_Savedata.IsHavingKizai(sKizaiName))
            {
                // Owned: the icon is drawn over the card. Not owned: a red label is drawn at the
                // bottom instead.
                NGUI2D.DrawItemIcon("kizai" + sKizaiName + "itemicon", sKizaiName,
                    new Rect(rect.xMin + 10, rect.yMin + 10,
                 rect.width - 20, rect.height - 20), true, 1);
            }
            else
            {
                // もっていないとき
                NGUI2D.DrawUILabel("kizai" + sKizaiName + "item4", new Rect(rect.xMin + 10, rect.yMin + 10,
                rect.width - 20, rect.height - 20), "持ってない",
                18, Color.red, UIWidget.Pivot.Bottom, 1, true, 1, 2, UILabel.Overflow.ResizeFreely, 2);
            }
        }

        public static int GetKyori(Mas mas1, Mas mas2)
        {
            // Manhattan distance in cells: (1,2) to (4,0) gives 3 + 2 = 5.
            return Math.Abs(mas1.m_x - mas2.m_x) + Math.Abs(mas1.m_y - mas2.m_y);
        }

        /// <summary>
        /// 人気によるレート計算
        /// </summary>
        public static float NinkiRate()
        {
            // Popularity is clamped to [-100, 70] before the rate is taken.
            float dwNinki = PersonManager.MainPerson.Ninki;
            NumUpF(ref dwNinki, 0, -100, 70);
            // Gives a multiplier from 0.3 up to 2.0: popularity 70 or more gives 0.3, 0 gives 1,
            // and -100 or less gives 2.
            return (100 - dwNinki) / 100;
        }

        /// <summary>
        /// Applies the item to the main person whatever its kind, then removes one unit. sItem must
        /// be found by ItemManager.GetItem, because the result is used without a null check.
        /// </summary>
        public static void UseItem(string sItem)
        {
            Item itemData = ItemManager.GetItem(sItem);

            // 主人公にステータスを反映
            MainPersonScript.Instance.GetPersonData().UpHP(itemData.HpUp);
            MainPersonScript.Instance.GetPersonData().Hirou -= itemData.HirouKaihuku;

            // ステータス制限を開放
            if (sItem == "元気の木の実")
            {
                // The two named fruits also raise a maximum by 10, on top of the HP and fatigue
                // change made above.
                MainPersonScript.Instance.GetPersonData().MaxHirou += 10;
            }
            else if (sItem == "力の木の実")
            {
                MainPersonScript.Instance.GetPersonData().MaxHp += 10;
            }
            // アイテムを消費
            Global.GetInstance().m_Savedata.RemoveItem(sItem, 1);
        }

        /// <summary>
        /// Queues a cell only if it is feasible, movable and not already listed, so the list also
        /// acts as the visited set.
        /// </summary>
        protected static void AddMasForSeachingEmpty(Mas mas, PersonScript pTarget,  ref List<Mas> vtList)
        {
            if (mas.IsFeasible() && mas.IsMovable() && !vtList.Contains(mas))
            {
                vtList.Add(mas);
            }
        }

        /// <summary>
        /// 周囲の空いているマスを返します
        /// </summary>
        /// <param name="baseMas"></param>
        /// <param name="pTarget"></param>
        public static Mas GetArroundEmptyMas(Mas baseMas, PersonScript pTarget)
        {
            // Breadth-first search that uses vtList as a queue read through the index i. The base
            // cell is always tested first, even if it cannot be moved onto. The result is the
            // nearest movable cell with nobody on it, or with only pTarget's own data on it. Cells
            // that fail the checks are never queued, so the search spreads only through passable
            // cells. Returns null once the reachable area is used up.
            List<Mas> vtList = new List<Mas>();
            vtList.Add(baseMas);
            int i = 0;
            while (vtList.Count > i)
            {
                var mas = vtList[i++];
                if (mas.IsFeasible() && mas.IsMovable()) 
                {
                    var vt = PersonManager.GetPeopleData(mas);
                    // All() is true on an empty list, but the Count test comes first. With a
                    // target, a cell already holding only that person counts as empty.
                    if (vt.Count == 0 || (pTarget != null && vt.All(pp => pp == pTarget.GetPersonData())))
                    {
                        return mas;
                    }
                }
                var vtMas = new List<Mas>();
                vtMas.Add(Map.GetInstance().GetMas(mas.m_x + 1, mas.m_y));
                vtMas.Add(Map.GetInstance().GetMas(mas.m_x - 1, mas.m_y));
                vtMas.Add(Map.GetInstance().GetMas(mas.m_x, mas.m_y - 1));
                vtMas.Add(Map.GetInstance().GetMas(mas.m_x, mas.m_y + 1));

                if (pTarget != null)
                {
                    // Puts the four neighbours farthest from pTarget's cell first, so among cells
                    // at the same depth, those away from the target are tried first.
                    vtMas = vtMas.OrderByDescending(m => CommonFunctions.GetKyori(pTarget.MasData, m)).ToList();
                }

                foreach (var m in vtMas)
                {
                    AddMasForSeachingEmpty(m, pTarget, ref vtList);
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Choice dialog. m_dwNo stays -1 until a choice is made and then holds the chosen index. Each
    /// constructor ends in SetDefaultRect, so the CommandBox exists as soon as the object is built.
    /// </summary>
    public class Confirm
    {
        protected int m_dwPanel;
        protected Rect m_rect;
        protected string m_sHito;
        CommandBox m_tCommandBox;
        MessageDisp m_tMessage;
        /// <summary>
        /// The default prompt, shown in a MessageDisp above the choices. An empty message skips the
        /// message window.
        /// </summary>
        protected string m_sMessage = "よろしいですか？";
        protected List<string> m_vtStr = new List<string>();
        protected int m_dwNo = -1;
        /// <summary>
        /// Base of the CommandBox key; MakeCommandBox and SetKey append a fixed suffix to it.
        /// </summary>
        protected string m_sKey = "確認";
        /// <summary>
        /// Passed straight to the CommandBox constructor. Changing it through SetXCount rebuilds
        /// the box.
        /// </summary>
        protected int m_xcnt = 1;
        private UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;

        public Confirm()
        {
            m_vtStr.Add("はい");
            m_vtStr.Add("いいえ");

            SetDefaultRect();
        }

        // メッセージ付き確認
        public Confirm(string sMessage, string sHito = "")
        {
            m_sMessage = sMessage;
            m_vtStr.Add("はい");
            m_vtStr.Add("いいえ");
            m_sHito = sHito;

            SetDefaultRect();
        }

        public Confirm(string sMessage, string sYes, string sNo, string sHito = "")
        {
            m_sMessage = sMessage;
            m_vtStr.Add(sYes);
            m_vtStr.Add(sNo);
            m_sHito = sHito;

            SetDefaultRect();
        }

        /// <summary>
        /// The list must contain at least one choice, because SetDefaultRect calls Max over the
        /// choice texts and Max throws on an empty list.
        /// </summary>
        public Confirm(string sMessage, List<string> strList, string sHito = "")
        {
            m_sMessage = sMessage;
            m_vtStr.AddRange(strList);
            m_sHito = sHito;

            SetDefaultRect();
        }

        public UIWidget.Pivot PivotAlign
        {
            get
            {
                return m_pivot;
            }

            set
            {
                m_pivot = value;
                // Forwards to the current box; MakeCommandBox applies m_pivot again when it
                // rebuilds the box.
                m_tCommandBox.PivotAlign = m_pivot;
            }
        }

        public int IsNo
        {
            get
            {
                return m_dwNo;
            }
        }

        public virtual bool IsEnd
        {
            get
            {
                return m_dwNo != -1;
            }
        }

        protected void SetDefaultRect()
        {
            // Height is 25 per choice plus 25, and width is 25 per character of the longest choice
            // plus 25. Yes/No with a longest choice of 3 characters gives 100x75, centred across
            // the screen with its top 100 pixels above the centre.
            int x = m_vtStr.Count + 1;
            float y = m_vtStr.Max(s => s.Length) * 25 + 25;
            m_rect = new Rect(Screen.width / 2 - y / 2, Screen.height / 2 - 100, y, 25 * x);

            MakeCommandBox();
        }

        public void SetRect(float x, float y)
        {
            // Moves the box while keeping its current size.
            m_rect = new Rect(x, y, m_rect.width, m_rect.height);
            m_tCommandBox.DispRect = m_rect;
        }

        public void SetRect(Rect rect)
        {
            m_rect = rect;
            m_tCommandBox.DispRect = m_rect;
        }

        public void SetXCount(int xcnt)
        {
            m_xcnt = xcnt;
            // Rebuilding resets the box's layer, because MakeCommandBox does not copy it, so call
            // SetLayer after SetXCount.
            MakeCommandBox();
        }

        public void SetKey(string sKey)
        {
            m_sKey = sKey;

            // キーを使う人は、ダイアログ初期化後にキーをセットし直して下さい。
            if (m_tCommandBox == null)
            {
                MakeCommandBox();
            }
            else
            {
                // The box normally exists already here, since every constructor builds it, so only
                // its key is updated.
                m_tCommandBox.SetKey(m_sKey + "コマンド");
            }
        }

        public void SetLayer(int layer)
        {
            // Needs a built box, which every constructor provides.
            m_tCommandBox.Layer = layer;
        }

        public void SetPanel(int dwPanel)
        {
            m_dwPanel = dwPanel;

            // ダイアログ初期化後にパネルセットしたらバグるのでパネルリセットで作り直す
            if (m_tCommandBox == null)
            {
                MakeCommandBox();
            }
        }

        // コマンドボックスの情報設定たち
        protected void MakeCommandBox()
        {
            var vtComItems = new List<CommandItem>();
            // One CommandItem per text. Move maps the returned text back to an index with IndexOf.
            m_vtStr.ForEach(s => vtComItems.Add(new CommandItem(s)));

            m_tCommandBox = new CommandBox(vtComItems, m_xcnt, m_sKey);
            m_tCommandBox.DispRect = m_rect;
            m_tCommandBox.SetKey(m_sKey + "コマンド");
            m_tCommandBox.PivotAlign = m_pivot;
        }

        public virtual void Move()
        {
            if (m_tCommandBox == null)
            {
                MakeCommandBox();
            }

            // Call once per frame. The box returns the chosen text, or null or empty while nothing
            // is chosen.
            string ret = m_tCommandBox.Move();

            // Button1 counts as an answer only for two-choice dialogs, where it always picks index
            // 1, the second choice.
            if (!string.IsNullOrEmpty(ret) || (InputKey.IsButton1Down && m_vtStr.Count == 2))
            {
                if (InputKey.IsButton1Down && m_vtStr.Count == 2)
                {
                    m_dwNo = 1;
                }
                else
                {
                    // IndexOf returns the first match, so duplicate texts resolve to the earlier
                    // index.
                    m_dwNo = m_vtStr.IndexOf(ret);
                }

                Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                // Clears the static message flag once the dialog has been answered.
                MessageDisp.IsMessage = false;
            }
        }

        public virtual void Draw()
        {
            Draw(true);
        }

        public void Draw(bool isTmp)
        {
            // The message window is built on the first Draw only. At that point the box is moved
            // to sit 35 pixels above the window frame and aligned with its left edge, which
            // overrides any position set earlier with SetRect.
            if (!string.IsNullOrEmpty(m_sMessage))
            {
                if (m_tMessage == null)
                {
                    m_tMessage = new MessageDisp(true);
                    if (!string.IsNullOrEmpty(m_sHito))
                    {
                        // With a speaker name, the script gets the marker and name on their own
                        // line ahead of the message.
                        m_tMessage.SetScript("*RHT " + m_sHito + "\r\n" + m_sMessage, 0);
                    }
                    else
                    {
                        m_tMessage.SetScript(m_sMessage, 0);
                    }

                    Rect rect = m_tCommandBox.DispRect;
                    rect.x = m_tMessage.RectMessageWaku().xMin;
                    rect.y = m_tMessage.RectMessageWaku().yMin - rect.height - 35;
                    m_tCommandBox.DispRect = rect;
                }
                m_tMessage.Move(true);
                m_tMessage.Draw();
            }

            if (m_tCommandBox != null)
            {
                m_tCommandBox.Draw(true);
            }
        }
    }

    /// <summary>
    /// Two-choice dialog with no speaker name. It also keeps a left and a right label, which are
    /// exposed only through the getters below.
    /// </summary>
    public class Sentakushi : Confirm
    {
        string m_sLabelLeft;
        string m_sLabelRight;
        public Sentakushi(string sMessage, string sLeft, string sRight, string sLeftLabel, string sRightLabel)
            :
            base(sMessage, sLeft, sRight)
        {
            m_sLabelLeft = sLeftLabel;
            m_sLabelRight = sRightLabel;
        }

        public string LabelLeft
        {
            get
            {
                return m_sLabelLeft;
            }
        }

        public string LabelRight
        {
            get
            {
                return m_sLabelRight;
            }
        }
    }
}
