/*
 * Base for shop-style scenes. Subclasses supply the place name and the per-frame Update, Draw and
 * IsEnd, while the base looks for a pending event and draws the talking character and the
 * background. Both draw helpers stay hidden while an event message is open.
 */
using System;
using System.Collections.Generic;

namespace Assets._PlayerScript
{
    public abstract class ScriptEvent
    {
        protected string m_sTalkPersonName;
        protected int m_dwYKyori;
        protected string m_sBackground;
        protected MessageDisp m_tEventMessage = null;
        protected ScriptEvent()
        {
        }
        public abstract void Update();
        public abstract void Draw();
        public abstract bool IsEnd();
        /// <summary>
        /// Asks EventManager for an event tied to this character and place; a non-empty result
        /// becomes a message that takes over the scene. m_sTalkPersonName must be set first.
        /// </summary>
        protected virtual void CheckEvent()
        {
            string s = EventManager.GetEventHappened(m_sTalkPersonName, GetPlaceName());
            if (!String.IsNullOrEmpty(s))
            {
                m_tEventMessage = new MessageDisp(s, true, true);
            }
        }
        protected abstract string GetPlaceName();
        protected virtual void DrawPerson()
        {
            // Nothing is drawn when there is no name or no matching person.
            if (m_tEventMessage == null && !string.IsNullOrEmpty(m_sTalkPersonName))
            {
                PersonData pd = PersonManager.GetPersonData(m_sTalkPersonName, true);
                if (pd != null)
                {
                    pd.DrawTatieCenterImage("shop" + pd.KeyName, new List<string>(), m_dwYKyori);
                }
            }
        }
        protected virtual void DrawBackground()
        {
            if (m_tEventMessage == null && !string.IsNullOrEmpty(m_sBackground))
            {
                NGUI2D.DrawUITexture("shop_back" + m_sBackground, new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), m_sBackground, false, 1, -4);
            }
        }
    }
}
