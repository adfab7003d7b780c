//
//    ItemDrawCommandBox.cs
//      コマンドに個数表示をするように改善したもの。

namespace Assets._PlayerScript
{
    using UnityEngine;
    
    /// <summary>
    /// コマンドに個数表示をするように改善したもの
    /// </summary>
    public class ItemDrawCommandBox : CommandBox
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        /// <param name="xnum">x方向要素数</param>
        public ItemDrawCommandBox(System.Collections.Generic.List<CommandItem> vtList, int xnum)
            : base(vtList, xnum)
        {
            // These fixed values replace the frame, row height and column width that Init just
            // computed. Two 360-wide columns fill the 720-wide frame.
            this.m_rect = new Rect(40f, 180f, 720, 400f);
            yHeight = 50f;
            xWidth = 360f;
        }
        #endregion

        #region 描画
        /// <summary>
        /// 描画
        /// </summary>
        public override void Draw()
        {
            // The background is drawn before base.Draw, which draws the skin and calls the
            // DrawStringLabel override below for each item.
            NGUI2D.DrawUITextureAsBackground("back", "yuuka_background", true, 1f, -5, 0);
            base.Draw();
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
        /// <param name="cnt">カウント</param>
        protected override void DrawStringLabel(Rect rect, string str, Color color1, Color color2, int cnt)
        {
            Color tmpcolor = color2;
            Color drawColor = color1;
            // The selected item is highlighted whatever IsActive holds.
            if (cnt == ItemCnt)
            {
                drawColor = tmpcolor;
                //矢印表示。
                DrawArrow(rect, ref tmpcolor);
            }

            // Every item must be a CommandItemItem, since its DwNum is read through a cast. The
            // count is shown after a × sign following the text.
            CommonFunctions.DrawGUILabel(rect, m_tCommandList[cnt].CommandStr + " × " + ((CommandItemItem)m_tCommandList[cnt]).DwNum, 36, drawColor, UIWidget.Pivot.Left);
        }
        #endregion
    }
}
