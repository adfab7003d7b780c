//
//    CommongBoxGage.cs
//      数値ゲージのコマンドボックス。

namespace Assets._PlayerScript
{
    using System.Collections.Generic;
    using UnityEngine;
    
    /// <summary>
    /// 数値ゲージのコマンドボックス
    /// </summary>
    public class CommandBoxGage : CommandBoxSystem
    {
        #region フィールド
        
        /// <summary>現在の最大値</summary>
        protected int m_dwMaxValue = 1;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sTitle">タイトル名</param>
        /// <param name="x">左側からのX座標</param>
        /// <param name="y">上側からのY座標</param>
        /// <param name="dwValue">数値</param>
        /// <param name="dwMaxValue">最大値</param>
        /// <param name="vtCommand">コマンドアイテムリスト</param>
        public CommandBoxGage(string sTitle, float x, float y, int dwValue, int dwMaxValue, List<CommandItem> vtCommand)
            : base(sTitle, x, y, dwValue, vtCommand)
        {
            // The gauge value lives in the horizontal cursor. The column count is replaced by the
            // maximum, so the range handed to NumUpLoop in Move follows the maximum instead of the
            // item count.
            this.m_dwMaxValue = dwMaxValue;
            m_dwItemCntX = dwValue;
            m_dwXNum = dwMaxValue;
        }
        #endregion

        #region 移動処理
        /// <summary>
        /// 移動処理
        /// </summary>
        /// <returns>値が変わった時はその値の文字列、それ以外は空文字</returns>
        public override string Move()
        {
            // Move(-1) returns 1000 only when the value changed. A changed value therefore comes
            // back as its decimal text, and anything else as an empty string.
            int state = Move(-1);
            if (state >= 0)
            {
                return m_dwItemCntX.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 移動
        /// </summary>
        /// <param name="dwDummy">ダミー</param>
        /// <returns>1000:値が変化した -1:変化なし</returns>
        public override int Move(int dwDummy)
        {
            // The old value is kept to compare after NumUpLoop. There is no active-state check, no
            // row handling and no confirm here.
            int newValue = m_dwItemCntX;
            CommonFunctions.NumUpLoop(ref m_dwItemCntX, m_dwXNum, false);
            if (newValue != m_dwItemCntX)
            {
                return 1000;
            }

            //操作していないので-1
            return -1;
        }
        #endregion

        #region Save&Load
        /// <summary>
        /// 選択された要素数を返す
        /// </summary>
        /// <returns>選択された要素数</returns>
        public override int GetSelectedCnt()
        {
            // This returns the raw gauge value, not the clamped item index that the base class
            // uses.
            return m_dwItemCntX;
        }
        #endregion

        #region Draw
        /// <summary>
        /// This draws the title, the numeric value and a segmented bar itself without calling
        /// base.Draw, so no skin or command labels appear.
        /// </summary>
        public override void Draw()
        {
            //タイトル
            Rect rect = new Rect(m_rect.xMin - 250f, m_rect.yMin, 200f, m_rect.height);
            CommonFunctions.DrawGUILabel(rect, m_sTitle, 20, Color.yellow, UIWidget.Pivot.Center);
            // Each unit of the maximum is one segment 1.5 pixels wide. For example, a maximum of
            // 100 gives a 150-pixel bar starting 50 pixels right of the title area.
            float rate = 1.5f;
            //数値
            NGUI2D.DrawUILabel(m_sTitle + "_value", new Rect(rect.xMax + 10f, rect.yMin, 40f, rect.height), m_dwItemCntX.ToString(), 24, Color.white, PivotAlign, true, 0, UILabel.Overflow.ResizeFreely);
            //x方向ゲージ全体
            for (int nowCnt = 0; nowCnt < m_dwMaxValue; nowCnt++)
            {
                // Background segments cover the whole maximum, and the next loop draws filled
                // segments over the first m_dwItemCntX of them.
                Rect hpbr3Rect = new Rect(rect.xMax + 50f + (nowCnt * rate), rect.yMin + 20f, rate, 15f);
                NGUI2D.DrawUITexture(m_sTitle + "HPBar3_" + nowCnt, hpbr3Rect, "HPBar3", true, 1f, 0);
            }
            
            //x方向ゲージ分数
            for (int nowCnt = 0; nowCnt < m_dwItemCntX; nowCnt++)
            {
                Rect hpbrRect = new Rect(rect.xMax + 50f + (nowCnt * rate), rect.yMin + 20f, rate, 15f);
                NGUI2D.DrawUITexture(m_sTitle + "HPBar" + nowCnt, hpbrRect, "HPBar", true, 1f, 0);
            }

            //選択中は矢印表示
            if (m_isActive)
            {
                // The arrow follows the SetActive flag, not IsActive.
                DrawArrow(new Rect(rect.xMax + 20f, rect.yMin + 15f, 32f, 32f));
            }
        }

        /// <summary>
        /// 矢印表示
        /// </summary>
        /// <param name="rect2">座標</param>
        protected virtual void DrawArrow(Rect rect2)
        {
            // The arrow is pulled left by 24 plus MainScript.GenericUpDownCnt / 5 pixels. Its key
            // 矢印 is the same fixed key that CommandBoxSystem uses.
            rect2.width = 32f;
            float adjust = MainScript.GenericUpDownCnt / 5f;
            rect2.x -= 24f + adjust;
            NGUI2D.DrawUITexture("矢印", rect2, "矢印", true, 1f, m_layer + 1);
        }
        #endregion
    }
}
