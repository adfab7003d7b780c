/*
 * Abstract base for items holding a key name, display name and kind; subclasses supply the two
 * card-drawing methods, and the key-less overloads forward to them with the icon key "itemicon".
 */
using UnityEngine;
using System;

namespace Assets._PlayerScript
{
    /// <summary>
    /// アイテムのラッパークラス
    /// </summary>
    [System.Serializable]
    public abstract class ItemBase
    {
        protected string m_sDispName;
        /// <summary>
        /// 表示名
        /// </summary>
        /// <value>The name of the disp.</value>
        public string DispName
        {
            get{
                return this.m_sDispName;
            }
        }

        protected string m_sKeyName;
        /// <summary>
        /// キー名
        /// </summary>
        /// <value>The name of the key.</value>
        public string KeyName
        {
            get{
                return this.m_sKeyName;
            }
        }

        /// <summary>
        /// アイテム説明
        /// </summary>
        /// <value>The explanation.</value>
        public string Explanation
        {
            get{
                // The explanation is looked up by key name in ItemManager on each read rather than
                // taken from this object's fields.
                return ItemManager.GetExplanation(this.m_sKeyName);
            }
        }

        protected string m_sExplanation;
        protected string m_sExplanation2;

		/// <summary>
		/// サポートカードカード表示
		/// </summary>
		/// <param name="rect">矩形</param>
		public virtual void DrawItemCard(Rect rect, bool isImageDisp = true)
		{
			// Resolves to the abstract (string, Rect, bool) overload; the one below goes to the
			// overload that also takes a count.
			this.DrawItemCard ("itemicon", rect, isImageDisp);
		}

		public virtual void DrawItemCard(Rect rect, int cnt, bool isImageDisp = true)
		{
			this.DrawItemCard ("itemicon", rect, cnt, isImageDisp);
		}

		public abstract void DrawItemCard(string sKey, Rect rect, bool isImageDisp = true);
		public abstract void DrawItemCard(string sKey, Rect rect, int cnt, bool isImageDisp);

		protected string m_sKind;
		public string Kind{
			get{
				return m_sKind;
			}
		}
    }
}
