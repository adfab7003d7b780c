//
//    MenuCommandBox.cs
//      メニュー用コマンド枠。

namespace Assets._PlayerScript
{
    using UnityEngine;
    
    /// <summary>
    /// メニュー用コマンド枠
    /// </summary>
    public class MenuCommandBox : CommandBox
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        /// <param name="xnum">x方向要素数</param>
        public MenuCommandBox(System.Collections.Generic.List<CommandItem> vtList, int xnum)
            : base(vtList, xnum)
        {
            // The frame is fixed at x 150, with its top at half the screen height, 200 wide, and
            // 25 per item plus one extra row. For example, 4 items give a height of 125.
            m_rect = new Rect(150f, Screen.height / 2, 200, 25 * (m_tCommandList.Count + 1));
            yHeight = 25f;
        }
        #endregion

        #region 内部処理
        /// <summary>
        /// 文字列をラベルで表示
        /// </summary>
        /// <param name="rect">座標</param>
        /// <param name="str">文字列</param>
        /// <param name="color1">通常色</param>
        /// <param name="color2">選択時の色</param>
        /// <param name="cnt">アイテムカウント</param>
        protected override void DrawStringLabel(Rect rect, string str, Color color1, Color color2, int cnt)
        {
            Color tmpcolor = color2;
            Color drawcolor = color1;
            // The highlight and arrow follow the cursor alone; IsActive is not checked here.
            if (cnt == ItemCnt)
            {
                drawcolor = color2;
                //矢印表示。
                DrawArrow(rect, ref tmpcolor);
            }

            // The label is drawn left-aligned at size 24 through CommonFunctions.DrawGUILabel
            // instead of the base's keyed NGUI2D label.
            CommonFunctions.DrawGUILabel(rect, m_tCommandList[cnt].CommandStr, 24, drawcolor, UIWidget.Pivot.Left);
        }
        #endregion
    }
}
