/*
 * Wraps a GameObject created elsewhere as an effect whose Move counts its own calls and, once the
 * count reaches the lifetime, removes itself from ObjectManager and destroys that object; Draw
 * does nothing.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// 動的に関数内で生成されたオブジェクト制作用コンテナ。エフェクトが終了したらエフェクトを描画したオブジェクトそのものを削除するように設定
    /// </summary>
    public class EffectObj:Effect
    {
        /// <summary>
        /// オブジェクト格納用
        /// </summary>
        private GameObject m_obj;

        /// <summary>
        /// コンストラクタでは、エフェクトの寿命と格納しているオブジェクトを取得
        /// </summary>
        /// <param name="go">管理対象とするオブジェクト</param>
        /// <param name="lifetime">エフェクトの寿命</param>
        public EffectObj(GameObject go, int lifetime)
        {      
            m_dwMaxCnt = lifetime;
            m_obj = go;
        }

        /// <summary>
        /// エフェクトの終了判断および、エフェクトが終了したら削除
        /// </summary>
        public override void Move()
        {
            // With lifetime 3, calls see counts 0, 1 and 2, and the fourth call destroys; a
            // lifetime of 0 or less destroys on the first call.
            if(IsEnd())
            {
                ObjectManager.RemoveEffect(this);
                Object.Destroy(m_obj);
            }
            ++m_dwCnt;
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        public override void Draw()
        {
        }
    }
}
