/*
 * Floating text effect that places a string at a map cell's center and moves it along y with a
 * velocity that changes by a constant step, drawing it as a label. Each Move updates position and
 * velocity, adds 2 to the count and draws, so the fixed 60-count lifetime spans 30 Move calls,
 * after which Move does nothing.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// 文字エフェクト
    /// </summary>
    public class MojiEffect:Effect
    {
        /// <summary>
        /// キー
        /// </summary>
        protected string  m_sKey;
        /// <summary>
        /// 表示する文字列
        /// </summary>
        protected string  m_sString;
        protected Vector2 m_posVetor2;
        protected Vector2 m_baseVector2;
        protected int     m_dwFontSize;
        protected float   m_width;
        protected float   yPadding;
        protected float   xPadding;
        protected Color   m_color;
        /// <summary>
        /// 上昇速度
        /// </summary>
        protected float   m_yVec;
        /// <summary>
        /// 減速度（重要）
        /// </summary>
        protected float   m_aVec;

        /// <summary>
        /// コンストラクタで文字エフェクトの寿命とエフェクトをかける文字、色、通常フォントサイズから総ドットサイズを計算および色を設定
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <param name="sString">文字列</param>
        /// <param name="fontSize">フォントの大きさ（ドット単位で表現）</param>
        /// <param name="color">色</param>
        /// <param name="point">位置</param>
        public MojiEffect(string sKey, string sString, int fontSize, Color color, Vector2 point)
        {
            m_sKey = sKey;
            m_dwMaxCnt = 60;
            m_sString = sString;
            m_baseVector2 = point;
            m_dwFontSize = fontSize;
            // Starts at the center of the cell whose corner is point, offset by half the map cell
            // size on both axes.
            m_posVetor2 = new Vector2(m_baseVector2.x + Map.GetInstance().MasSize / 2, m_baseVector2.y + Map.GetInstance().MasSize/2);
            // Velocity starts at -3 and gains 0.2 per Move, reaching zero after 15 calls; over all
            // 30 calls the label ends 3 units from its start in the negative y direction.
            m_yVec = -3.0f;
            m_aVec = 0.2f;
            xPadding = fontSize;
            yPadding = fontSize / 2;
            // One font size per character plus one font size of padding, e.g. 4 characters at size
            // 20 give a width of 100.
            m_width = m_sString.Length * m_dwFontSize+xPadding;
            m_color = color;
        }

        /// <summary>
        /// 各処理を圧縮。
        /// 上昇ベクトルの生成、寿命が終わらない場合は上昇ベクトル値を加算
        /// 結構重要
        /// </summary>
        public override void Move()
        {
            if (!IsEnd())
            {
                m_posVetor2.y += m_yVec;
                m_yVec += m_aVec;
                m_dwCnt += 2;
                Draw();
            }
        }

        /// <summary>
        /// 汎用GUIライブラリを使って文字ラベルを描画。
        /// </summary>
        public override void Draw()
        {
            float alpha = CommonFunctions.GetAlphaNum(m_dwCnt, m_dwMaxCnt, m_dwMaxCnt / 2);

            // Subtracting half the width centers the label horizontally on the position.
            NGUI2D.DrawUILabel
            (
                "MojiEffect_" + m_sKey,
                new Rect(m_posVetor2.x-m_width/2.0f, m_posVetor2.y, m_width, m_dwFontSize + yPadding),
                m_sString,
                m_dwFontSize,
                m_color,
                UIWidget.Pivot.Center,
                alpha,
                true,
                UILayer.Game.Inspector,
                UILayerDepth.POP,
                UILabel.Overflow.ResizeFreely,
                2
            );
            
        }

    }
}
