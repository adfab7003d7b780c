//
//    CommandBoxSystem.cs
//      数値ゲージと兼用たコマンドボックス

namespace Assets._PlayerScript
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    
    /// <summary>
    /// 数値ゲージと兼用たコマンドボックス
    /// </summary>
    public class CommandBoxSystem : CommandBox
    {
        #region フィールド
        /// <summary>タイトル名</summary>
        protected string m_sTitle;
        /// <summary>アクティブかどうか</summary>
        protected bool m_isActive = false;
        /// <summary>タイトルのフォントサイズ</summary>
        protected int m_dwTitleFontSize = 20;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sTitle">タイトル名</param>
        /// <param name="x">左側からのX座標</param>
        /// <param name="y">上側からのY座標</param>
        /// <param name="value">数値</param>
        /// <param name="vtCommandItems">コマンドアイテムリスト</param>
        public CommandBoxSystem(string sTitle, float x, float y, int value, List<CommandItem> vtCommandItems)
            : base(vtCommandItems, vtCommandItems.Count)
        {
            // Init has already sized the frame with every item in a single row, because the base
            // receives the item count as the column count. Only the position is replaced here.
            this.m_rect.x = x;
            this.m_rect.y = y;
            this.m_sTitle = sTitle;
            // The title also serves as the widget key, so both the title label and the command
            // labels are keyed by it.
            this.m_sKey = sTitle;
            // The starting value preselects the column.
            this.m_dwItemCntX = value;
            //枠線を引く
            SetSkin("line");
            m_sSkin = string.Empty;
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// タイトル名プロパティ
        /// </summary>
        public string TitleStr
        {
            get { return this.m_sTitle; }
        }
        #endregion

        #region Draw
        public void SetTitleFontSize(int dwTitleFontSize)
        {
            m_dwTitleFontSize = dwTitleFontSize;
        }

        /// <summary>
        /// The base draws the skin and command labels first. The title then goes in a 200-wide area
        /// 250 pixels left of the frame, using the title font size.
        /// </summary>
        public override void Draw()
        {
            base.Draw();
            Rect rect = new Rect(m_rect.xMin - 250f, m_rect.yMin, 200f, m_rect.height);
            NGUI2D.DrawUILabel(m_sKey, rect, m_sTitle, m_dwTitleFontSize, Color.yellow, PivotAlign, true, 0, UILabel.Overflow.ResizeFreely);
        }

        /// <summary>
        /// アクティブかどうかを変更する
        /// </summary>
        /// <param name="isActive">アクティブかどうか</param>
        public void SetActive(bool isActive)
        {
            // This flag only decides whether DrawArrow draws the texture; input still follows
            // IsActive.
            m_isActive = isActive;
        }

        /// <summary>
        /// 矢印表示
        /// </summary>
        /// <param name="rect">配置</param>
        /// <param name="color">色</param>
        protected override void DrawArrow(Rect rect, ref Color color)
        {
            // The arrow is placed as in the base class, but state 2 gives gray, and nothing is
            // drawn unless SetActive(true) was called. The key is a fixed 矢印 rather than one per
            // box.
            if (IsActive != 0)
            {
                if (IsActive == 1)
                {
                    color = Color.yellow;
                }
                else if (IsActive == 2)
                {
                    color = Color.gray;
                }

                Rect rect2 = new Rect(rect);
                rect2.width = 32f;
                float adjust = MainScript.GenericUpDownCnt / 5f;
                if (IsActive != 1) { adjust = 0; }
                rect2.x -= 24f + adjust;
                if (m_isActive)
                {
                    NGUI2D.DrawUITexture("矢印", rect2, "矢印", true, 1f, m_layer + 1);
                }
            }
        }

        #endregion
    }
}
