/*
 * Abstract per-frame state: subclasses advance m_dwCnt in Move, render in Draw, and set m_isEnd,
 * which IsEnd exposes read-only.
 */
namespace Assets._PlayerScript
{
    public abstract class BaseState
    {
        protected int m_dwCnt;
        protected bool m_isEnd;
        public abstract void Move();
        public abstract void Draw();

        public bool IsEnd
        {
            get { return m_isEnd; }
        }

        protected BaseState()
        {
        }
    }
}
