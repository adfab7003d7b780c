/*
 * Shows shop items as a scrolling command list, drawing each row's name on the left and its price
 * right-aligned. The constructor upcasts the ShopCommandItem list for the base class, and
 * CommandList casts the stored items back so DrawStringLabel can read each cost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets._PlayerScript
{
    /// <summary>
    /// ShopItemScrollCommandBox
    /// </summary>
    public class ShopItemScrollCommandBox : ItemScrollCommandBox
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtItem"></param>
        public ShopItemScrollCommandBox(List<ShopCommandItem> vtItem)
            : base(vtItem.Select<ShopCommandItem, CommandItem>(delegate(ShopCommandItem v) { return v; }).ToList<CommandItem>(), 1)
        {
            // Replaces the m_maxrow value after the base constructor has run.
            this.m_maxrow = 12;
        }

        private List<ShopCommandItem> CommandList
        {
            get
            {
                // Built fresh on every access; an entry that is not a ShopCommandItem would throw
                // InvalidCastException here.
                return (from c in this.m_tCommandList
                        select (ShopCommandItem)c).ToList<ShopCommandItem>();
            }
        }

        /// <summary>
        /// DrawStringLabel
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="str"></param>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <param name="cnt"></param>
        protected override void DrawStringLabel(Rect rect, string str, Color color1, Color color2, int cnt)
        {
            Color basecolor = color2;
            Color color3 = color1;
            // Only the row at ItemCnt, and only while IsActive is 1 or 3, switches its text to
            // color2 and gets an arrow drawn beside it.
            if (cnt == ItemCnt)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    color3 = color2;
                    DrawArrow(rect, ref basecolor);
                }
            }

            NGUI2D.DrawUILabel(m_sKey + this.CommandList[cnt].CommandStr, rect,
                CommandList[cnt].CommandStr, m_dwFontSize, color3, UIWidget.Pivot.Left, 1f, true, 0, 2, UILabel.Overflow.ResizeFreely, m_layer); 

            // The price label sits in an 80-wide box from m_rect.xMax - 100 to m_rect.xMax - 20.
            // Its key adds "_V" so it differs from the name label's key.
            NGUI2D.DrawUILabel(m_sKey + this.CommandList[cnt].CommandStr + "_V",
                new Rect(m_rect.xMax - 100f, rect.yMin, 80f, rect.height), CommandList[cnt].DwCost.ToString(),
                m_dwFontSize, color3, UIWidget.Pivot.Right, true, m_layer, UILabel.Overflow.ResizeFreely);     
        }
    }
}
