/*
 * Drives a shop scene. The constructor runs the subclass's Initialize, checks for an event and
 * counts a talk. Each frame, Update plays any event message, then the shop message, and only after
 * both hands control to the subclass's UpdateCommand. Draw shows the subclass's content only once
 * the shop message is done, and IsEnd waits for that message too.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
    public abstract class ShopBase : ScriptEvent
    {
        protected int m_buynum = 1;
        protected Confirm m_tConfirm;
        protected int m_dwState;
        protected CommandBox m_t1stBox;
        protected ItemScrollCommandBox m_tCommandBox;
        protected MessageDisp m_tMessage;
        protected bool m_isEnd;
        public ShopBase()
            : base()
        {
            m_isEnd = false;
            m_tMessage = new MessageDisp(true);
            // Initialize must set m_sTalkPersonName, since CheckEvent and the talk count below
            // read it.
            Initialize();
            this.CheckEvent();
            PersonData pd = PersonManager.GetPersonData(this.m_sTalkPersonName, true);
            // Called from the constructor, so opening a shop counts as one talk.
            pd.AddTalkNum();
        }
        protected abstract void Initialize();
        protected abstract void UpdateCommand();
        protected virtual void DrawCommand()
        {
            m_tCommandBox.Draw();
        }
        protected abstract void DrawContent();
        public override void Update()
        {
            if (m_tEventMessage != null)
            {
                this.m_tEventMessage.Move(true);
                if (this.m_tEventMessage.IsEnd())
                {
                    m_tEventMessage = null;
                }
                else
                {
                    this.m_tEventMessage.Draw();
                }
            }
            else if (m_tMessage != null && !m_tMessage.IsEnd())
            {
                m_tMessage.Move(true);
            }
            else
            {
                UpdateCommand();
            }
        }
        public virtual void SetMessage(string str)
        {
            m_tMessage.SetScript(str, 0);
        }
        public override void Draw()
        {
            this.DrawBackground();
            this.DrawPerson();
            CommonFunctions.DrawHavingMoney();
            if (m_tMessage.IsEnd())
            {
                DrawContent();
            }
            else
            {
                m_tMessage.Draw();
            }
        }
        public override bool IsEnd()
        {
            // Ends only once m_isEnd is set and any shop message has finished.
            return m_isEnd && (m_tMessage == null || this.m_tMessage.IsEnd());
        }
        protected void SetState(int num)
        {
            switch (num)
            {
                // State -1 also resets the buy quantity to 1.
                case -1:
                    m_dwState = num;
                    m_buynum = 1;
                    break;
                default:
                    m_dwState = num;
                    break;

            }
        }
    }
}
