/*
 * Drives the alpha of a full-screen black Image for scene fades. Init must run first to find the
 * object named 2DBlack, optionally starting fully black. After that, UpdateFadeIn or UpdateFadeOut
 * is called once per frame until it returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace Assets._PlayerScript
{
    public class FadeInOutData
    {
        public Image m_2DBlack;
        public bool m_isInit;
        public bool m_isEnd;//遷移完了

        public string m_exapp;
        public string m_nextapp;

        public float alpha;
        public float m_needtime;
        public string m_sKey;
        public bool m_isAppChange;
        /// <summary>
        /// Resets the completion flags and takes the Image's current alpha, or forces 1 when
        /// initBlack is true, so a fade-in can start from full black.
        /// </summary>
        public void Init(bool initBlack)
        {
            m_isInit = false;
            m_isEnd = false;
            m_2DBlack = GameObject.Find("2DBlack").GetComponent<Image>();
            var col = m_2DBlack.color;
            if (initBlack)
            {
                col.a = 1.0f;
            }
            alpha = col.a;
            m_2DBlack.color = col;
        }

        // フェードインでtrueを返す
        public bool UpdateFadeIn()
        {
            Color col = m_2DBlack.color;

            //１フレームでblackalphaを変    化	させ	る	量	
            float oneframe_add;
            // Multiplying by 255 and dividing again gives a step of 1/m_needtime per call. With
            // m_needtime 30, alpha falls about 0.033 per call and reaches 0 in about 30 calls.
            oneframe_add = 255.0f / m_needtime;
            col.a -= oneframe_add / 255.0f;
            m_2DBlack.color = col;
            // The overshoot below 0 is clamped to 0 before reporting completion. UpdateFadeOut
            // clamps to 1 the same way.
            if (m_2DBlack.color.a <= 0.0f)
            {
                col.a = 0.0f;
                m_2DBlack.color = col;
                return true;
            }
            alpha = col.a;
            return false;
        }

        // フェードアウトでtrueを返す
        public bool UpdateFadeOut()
        {
            Color col = m_2DBlack.color;

            //１フレームでblackalphaを変    化	させ	る	量	
            float oneframe_add;
            oneframe_add = 255.0f / m_needtime;
            col.a += oneframe_add / 255.0f;
            m_2DBlack.color = col;
            if (m_2DBlack.color.a >= 1.0f)
            {
                col.a = 1.0f;
                m_2DBlack.color = col;
                return true;
            }
            alpha = col.a;
            return false;
        }

    }
}
