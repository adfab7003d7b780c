/*
 * Scrollable item menus built on CommandBox. ItemScrollCommandBox shows a window of at most
 * m_maxrow entries starting at m_startrow, each with an icon, a name and the carried count from
 * the save data, and Move keeps that window on the cursor. ItemHomeScrollCommandBox draws and
 * totals home counts instead. EquipItemScrollCommandBox lists EquipItemCommandItem entries as kind
 * and name, and grays them once SetSelectedPerson has stored a name. Arrows above and below the
 * box mark entries that lie outside the window.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets._PlayerScript
{
    /// <summary>
    /// A command entry that keeps the EquipItem together with the key name, which the base command
    /// uses as its text.
    /// </summary>
    public class EquipItemCommandItem : CommandItem
    {
        private EquipItem m_equip;

        public EquipItemCommandItem(EquipItem equipItem)
            : base(equipItem.KeyName)
        {
            m_equip = equipItem;
        }
        public EquipItem EquipItemItem { get { return m_equip; } }
    }

    public class EquipItemScrollCommandBox : ItemScrollCommandBox
    {
        /// <summary>
        /// Entries are upcast for the base box. DrawStringLabel casts them back, which relies on
        /// the list holding only the entries given to this constructor.
        /// </summary>
        public EquipItemScrollCommandBox(List<EquipItemCommandItem> vtList, int xnum)
            : base(vtList.Select(v => (CommandItem)v).ToList(), xnum)
        {

        }

        protected override void DrawStringLabel(UnityEngine.Rect rect, string str, UnityEngine.Color color1, UnityEngine.Color color2, int cnt)
        {
            UnityEngine.Color color_old = color2;
            UnityEngine.Color color = color1;
            // Only the cursor row is highlighted, and only while IsActive is 1 or 3.
            if (cnt == ItemCnt)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    color = color2;
                    DrawArrow(rect, ref color_old);
                }
            }

            // The kind takes a fixed 50-pixel column. The name is right-aligned in the box width
            // less those 50 pixels, measured from the same x.
            float xWidth = m_rect.width;
            rect.width = 50f;
            EquipItemCommandItem i = (EquipItemCommandItem)m_tCommandList[cnt];
            // Once a person name is set, every row is drawn gray, overriding the highlight color.
            if( !string.IsNullOrEmpty(m_sPplname))
            {
                color = UnityEngine.Color.gray;
            }
            string sKind = i.EquipItemItem.Kind;
            // Label keys include the index cnt, so rows with the same kind text get distinct keys.
            NGUI2D.DrawUILabel(m_sKey + sKind + cnt, rect, sKind, m_dwFontSize, color, UIWidget.Pivot.Left, 1.0f, true, 0, 2, UILabel.Overflow.ResizeFreely,m_layer);
            rect.width = xWidth - 50f;
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr + cnt, rect, m_tCommandList[cnt].CommandStr, m_dwFontSize, color, UIWidget.Pivot.Right, 1.0f, true, 0, 2, UILabel.Overflow.ResizeFreely, m_layer);
        }

    }

    public class ItemHomeScrollCommandBox : ItemScrollCommandBox
    {
        public ItemHomeScrollCommandBox(List<CommandItem> vtList, int xnum) : base(vtList, xnum)
        { 
        }
        protected override void DrawStringLabel(UnityEngine.Rect rect, string str, UnityEngine.Color color1, UnityEngine.Color color2, int cnt)
        {
            UnityEngine.Color color_old = color2;
            UnityEngine.Color color = color1;
            if (cnt == ItemCnt)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    color = color2;
                    DrawArrow(rect, ref color_old);
                }
            }

            // The icon is a square whose side is the row height plus 10, shifted 5 pixels up and
            // left. With yHeight 20 it is 30 by 30, and the name starts 30 pixels further right.
            UnityEngine.Rect r2 = new UnityEngine.Rect(rect.x - 5, rect.y-5, rect.height+10, rect.height+10 );
            NGUI2D.DrawItemIcon(m_sKey + m_tCommandList[cnt].CommandStr + "_I", ItemManager.GetItem(m_tCommandList[cnt].CommandStr).KeyName, r2, true, m_layer);
            rect.x += r2.width;
            rect.width -= r2.width;
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr, rect, m_tCommandList[cnt].CommandStr, m_dwFontSize, color, UIWidget.Pivot.Left, 1.0f, true, 0, 2, UILabel.Overflow.ResizeFreely, m_layer);
            // Shows the home count instead of the carried count. The label sits 100 pixels in from
            // the box's right edge, is 80 wide and is right-aligned.
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr + "_V", new UnityEngine.Rect(m_rect.xMax - 100, rect.yMin, 80, rect.height), Global.GetInstance().m_Savedata.m_ItemsDataList[m_tCommandList[cnt].CommandStr].m_home_having_cnt.ToString(), m_dwFontSize, color, UIWidget.Pivot.Right, true, m_layer, UILabel.Overflow.ResizeFreely);
        }

        public override int GetTotalNum()
        {
            // The total is over the home counts of all listed entries, matching what this box
            // displays.
            return m_tCommandList.Sum(s => Global.GetInstance().m_Savedata.m_ItemsDataList[s.CommandStr].m_home_having_cnt);
        }
    }

    public class ItemScrollCommandBox : CommandBox
    {
        /// <summary>
        /// The number of entries drawn at once, not screen rows: with several columns the window
        /// still holds 18 entries.
        /// </summary>
        public int m_maxrow = 18;

        /// <summary>
        /// Index of the first drawn entry. Move keeps ItemCnt within [m_startrow, m_startrow +
        /// m_maxrow).
        /// </summary>
        protected int m_startrow;

        protected string m_sPplname;

        public ItemScrollCommandBox(List<CommandItem> vtList, int xnum) : base(vtList, xnum)
        {
            // Fixed layout: a 300 by 390 box at (100, 130) with 150 by 20 cells, so two columns
            // fill its width.
            m_rect = new UnityEngine.Rect(100, 130, 300, 390);
            yHeight = 20f;
            xWidth = 150f;

        }

        public virtual void SetSelectedPerson(string pplname)
        {
            m_sPplname = pplname;
        }

        public override string Move()
        {
            string ans = base.Move();

            // A negative ItemCnt leaves the window unchanged.
            if (ItemCnt >= 0)
            {
                // Example with m_maxrow 18 and start 0: moving the cursor to 18 sets the start to
                // 1, so entry 18 is the last one shown. Moving back to 0 then sets the start to 0.
                if (ItemCnt >= m_startrow + m_maxrow)
                {
                    m_startrow = ItemCnt - m_maxrow + 1;
                }
                if (ItemCnt < m_startrow)
                {
                    m_startrow = ItemCnt;
                }
            }
            return ans;
        }

        public override void Draw()
        {
            base.Draw();
        }

        public override void Draw(bool isTmpDisp)
        {
            DrawSkin(isTmpDisp);
            for (int i = m_startrow; i < m_startrow + m_maxrow && i < m_tCommandList.Count; i++)
            {
                // Positions are relative to m_startrow. With m_dwXNum 2, entry m_startrow + 3 goes
                // to column 1, row 1.
                int x = (i - m_startrow) % m_dwXNum;
                int y = (i - m_startrow) / m_dwXNum;

                UnityEngine.Rect r = new UnityEngine.Rect(m_rect);
                r.height = yHeight;
                r.width = xWidth;
                r.y += yPadding + y * yHeight;
                r.x += xPadding + x * xWidth;
              DrawStringLabel(r, m_tCommandList[i].CommandStr, m_fontcolor, UnityEngine.Color.yellow, i);
            }
            // The up arrow shows when entries come before the window, and the down arrow when more
            // follow it. Both bob by GenericUpDownCnt / 10 in opposite directions and are drawn
            // three layers above the box.
            if(m_startrow >0)
            {
                float xpos = (m_rect.xMin + m_rect.xMax) / 2;
                float ypos = m_rect.yMin;
                NGUI2D.DrawUITexture("上矢印" + m_sKey, new UnityEngine.Rect(xpos - 20, ypos - 20 - MainScript.GenericUpDownCnt / 10f, 40,40), "上矢印",true, 0.8f, m_layer + 3);
            }
            if( m_startrow + m_maxrow < m_tCommandList.Count)
            {
                float xpos = (m_rect.xMin + m_rect.xMax) / 2;
                float ypos = m_rect.yMax;
                NGUI2D.DrawUITexture("下矢印" + m_sKey, new UnityEngine.Rect(xpos - 20, ypos - 20 + MainScript.GenericUpDownCnt / 10f, 40, 40), "下矢印", true, 0.8f, m_layer + 3);
            }
        }

        protected override void DrawStringLabel(UnityEngine.Rect rect, string str, UnityEngine.Color color1, UnityEngine.Color color2, int cnt)
        {
            UnityEngine.Color color_old = color2;
            UnityEngine.Color color = color1;
            if (cnt == ItemCnt)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    color = color2;
                    DrawArrow(rect, ref color_old);
                }
            }

            UnityEngine.Rect r2 = new UnityEngine.Rect(rect.x - 5, rect.y-5, rect.height + 10, rect.height + 10);
            // The GetItem result is dereferenced, so every command text must be a master key.
            NGUI2D.DrawItemIcon(m_sKey+m_tCommandList[cnt].CommandStr+"_I", ItemManager.GetItem(m_tCommandList[cnt].CommandStr).KeyName, r2, true, m_layer);
            rect.x += r2.width;
            rect.width -= r2.width;
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr, rect, m_tCommandList[cnt].CommandStr, m_dwFontSize, color, UIWidget.Pivot.Left,1.0f, true, 0, 2, UILabel.Overflow.ResizeFreely,m_layer);
            // The count column reads the carried count m_having_cnt from the save entry keyed by
            // the command text.
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr + "_V", new UnityEngine.Rect(m_rect.xMax - 100, rect.yMin, 80, rect.height), Global.GetInstance().m_Savedata.m_ItemsDataList[m_tCommandList[cnt].CommandStr].m_having_cnt.ToString(), m_dwFontSize, color,UIWidget.Pivot.Right,true, m_layer, UILabel.Overflow.ResizeFreely);
        }

        protected override void DrawArrow(UnityEngine.Rect rect, ref UnityEngine.Color color)
        {
            // With IsActive 0 nothing is drawn. States 1 and 3 color the pointer yellow, and state
            // 2 colors it gray.
            if (IsActive != 0)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    color = UnityEngine.Color.yellow;
                }
                else if (IsActive == 2)
                {
                    color = UnityEngine.Color.gray;
                }
                UnityEngine.Rect r = new UnityEngine.Rect(rect);
                r.width = 32f;
                // Only state 1 adds a sideways bob of GenericUpDownCnt / 5 on top of the fixed
                // 24-pixel offset to the left of the row.
                float w = MainScript.GenericUpDownCnt / 5f;
                if (IsActive != 1)
                {
                    w = 0;
                }
                r.x -= 24f + w;

                // The pointer is drawn only when MainScript.MainCnt is odd, so it appears on
                // alternate counts.
                if (MainScript.MainCnt % 2 == 1)
                {
                    NGUI2D.DrawUITexture(m_sKey + "矢印", new UnityEngine.Rect(r), "矢印", true, false, 1f, m_layer + 1);
                }
            }
        }

        public virtual int GetTotalNum()
        {
            // Sums carried counts over all listed entries, not just the visible window.
            return m_tCommandList.Sum(s => Global.GetInstance().m_Savedata.m_ItemsDataList[s.CommandStr].m_having_cnt);
        }
    }
}
