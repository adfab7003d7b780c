/*
 * A confirm box for recruiting one person, looked up by name when built. It counts as finished,
 * and stops drawing, once recruiting that person no longer applies or a choice has been made.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class RecruiteCommandBox : Confirm
    {
        private PersonData m_pPerson;

        public RecruiteCommandBox(string person_name, List<string> vtItems)
            : base(string.Empty, vtItems)
        {
            m_rect.x = 75;

            m_pPerson = PersonManager.GetPersonData(person_name);
        }


        public override bool IsEnd
        {
            get
            {
                // Ends when the person is unknown, a recruit try was already made, an item was
                // picked (m_dwNo is no longer -1), GetKoukand gives a negative value for them, or
                // YouseiHelpList already holds an entry with their name.
                return m_pPerson == null || m_pPerson.IsNakamaTry ||
                   m_dwNo != -1 || Global.GetInstance().m_Savedata.GetKoukand(m_pPerson.KeyName) < 0||
                   Global.GetInstance().m_Savedata.YouseiHelpList.Any(y => y.Name == m_pPerson.KeyName);
            }
        }

        /// <summary>
        /// スカウト対象の人
        /// </summary>
        public PersonData TargetPerson
        {
            get
            {
                return m_pPerson;
            }
        }


        public override void Draw()
        {
            if (IsEnd)
            {
                return;
            }
            base.Draw();
        }
    }
}
