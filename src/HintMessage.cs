using UnityEngine;
using System.Collections.Generic;

namespace Assets._PlayerScript
{
	public class HintMessage
	{
		private UnityEngine.Rect m_rect;

		private int m_dwCnt = 0;
		/// <summary>
		/// A hint lasts 60 calls to Move.
		/// </summary>
		private int m_dwMax = 60;

		private string m_sMessage;

		public HintMessage(string sMessage)
		{
			this.m_sMessage = sMessage;
			// A 600×60 box centred horizontally, 80 px above the bottom edge. It is sized once
			// from the screen at construction time.
			this.m_rect = new UnityEngine.Rect (Screen.width / 2 - 300, Screen.height - 80, 600, 60);
			Global.GetInstance ().AudioSound.PlayAsSE ("ヒント", true);
		}

		public virtual void Move()
		{
			 m_dwCnt++;
		}

		public bool IsEnd()
		{
			return m_dwCnt >= this.m_dwMax;
		}

		public void Draw()
		{
			NGUI2D.DrawUITexture ("hint0", m_rect, "panel", true, 0.8f, 5);
			NGUI2D.DrawUILabel ("hint1", m_rect, this.m_sMessage, 22, Color.white, UIWidget.Pivot.Center, 1f, true, 0, 2, UILabel.Overflow.ResizeFreely, 6);
		}
    }

	public class HintMessageMas : HintMessage {

		List<Mas> m_masList;
		/// <summary>
		/// This list is static, so it is shared by every hint. Destroying the squares at the end of
		/// one hint destroys the squares created by all hints, including those of a hint that
		/// SetHintMas replaced; the list is then emptied.
		/// </summary>
		static List<GameObject> m_masObjList = new List<GameObject> ();
		public HintMessageMas(List<Mas> masList, string message) : base(message)
		{
			this.m_masList = masList;
			this.m_masList.ForEach (mas => {
				// Squares for which no object could be created are skipped.
				var obj = ObjectManager.CreateObject("HintMas", mas, 0.5f, "HintMasList");
				if(obj != null){
					m_masObjList.Add(obj);
				}
			});
		}

		public override void Move()
		{
			base.Move ();
			
			if (this.IsEnd ()) {
				this.DestoryMasObj ();
			}
		}

		protected void DestoryMasObj()
		{
			m_masObjList.ForEach (g => {
				UnityEngine.Object.Destroy(g);
			});
			m_masObjList.Clear ();
			// This clears the list the caller passed in, because it is the same reference.
			this.m_masList.Clear ();
		}
	}
}
