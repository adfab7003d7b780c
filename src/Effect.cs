using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// エフェクト基底
    /// </summary>
    public abstract class Effect
    {
        /// <summary>
        /// 総フレーム数
        /// </summary>
        protected int m_dwMaxCnt;
        /// <summary>
        /// 現在カウント
        /// </summary>
        protected int m_dwCnt;

        /// <summary>
        /// 描画処理+位置更新
        /// </summary>
        public abstract void Move();
        /// <summary>
        /// 描画処理
        /// </summary>
        public abstract void Draw();

        /// <summary>
        /// エフェクト終了条件
        /// </summary>
        /// <returns>エフェクト終了</returns>
        public virtual bool IsEnd()
        {
            // An effect counts as finished once its counter reaches the total, so a total of zero
            // or less ends it at once.
            return m_dwCnt >= m_dwMaxCnt;
        }
    }
}
