/*
 * Runs the place-selection screen. Each frame, Move updates a command box listing the places the
 * player can go, and Draw shows the seasonal whole map with that box on top. Confirming stores the
 * chosen name in NextPlace, while cancelling plays a sound and keeps the current place; either way
 * IsEnd becomes true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets._PlayerScript
{
    public class PlaceChoice
    {
        protected int m_dwCurrentPlace;
        protected int m_dwSelectedPlaceNum;
        protected PlaceChoiceState m_ePlaceState;
        protected string m_nextPlace;
        protected CommandBox m_command;
        protected bool m_isEnd;

        /// <summary>
        /// Stores the starting place's index in the movable-place name list; NextPlace starts as
        /// that name, so an unfinished choice still refers to the current place.
        /// </summary>
        public PlaceChoice(string sCurrentSpace)
        {
            m_dwCurrentPlace = GetMapList().IndexOf(sCurrentSpace);
            m_dwSelectedPlaceNum = m_dwCurrentPlace;
            m_ePlaceState = PlaceChoiceState.E_PlaceChoiceNormal;
            m_nextPlace = sCurrentSpace;
            m_isEnd = false;
        }


        /// <summary>
        /// Built fresh from Global's movable-place list on every call, so stored indexes match only
        /// while that list is unchanged.
        /// </summary>
        public static List<string> GetMapList()
        {
            return Global.GetInstance().GetMovablePlaceList().Select(s=>s.MapDispName).ToList();
        }

        /// <summary>
        /// 次にいくべき場所
        /// </summary>
        public string NextPlace
        {
            get
            {
                return m_nextPlace;
            }
        }

        /// <summary>
        /// 現在いる場所の名前
        /// </summary>
        public string CurrentPlace
        {
            get
            {
                return GetMapList()[m_dwCurrentPlace];
            }
        }


        public void Move() 
        {   
            //場所選択コマンドボックス
            if (m_command == null)
            {
                // The first call only builds the box from the movable places and moves it to x 10,
                // y 70; button input is read from the next call on.
                m_command = new PlaceCommandBox(Global.GetInstance().GetMovablePlaceList().Select(s => new PlaceCommandItem(s)).ToList());
                m_command.DispRect = new UnityEngine.Rect(10, 70, m_command.DispRect.width, m_command.DispRect.height);
            }
            else
            {
                m_command.Move();

                //コマンドボックス表示中
                if (InputKey.IsButton0Down)
                {
                    m_nextPlace = m_command.GetSelectedItem().CommandStr;
                    m_ePlaceState = PlaceChoiceState.E_PlaceChoiceMove;
                    m_isEnd = true;
                }

                //キャンセルして終わり
                else if (InputKey.IsButton1Down)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2");
                    // Cancelling resolves to the starting place's name, so the caller moves to
                    // where the player already is.
                    m_nextPlace = GetMapList()[m_dwCurrentPlace];
                    m_ePlaceState = PlaceChoiceState.E_PlaceChoiceMove;
                    m_isEnd = true;
                }
                else
                {
                    // With neither button pressed, the separate index m_dwSelectedPlaceNum is
                    // passed to CommonFunctions.NumUpLoop along with the list length.
                    CommonFunctions.NumUpLoop(ref m_dwSelectedPlaceNum, GetMapList().Count);
                }
            }      
        }


        public bool IsEnd()
        {
            return m_isEnd;
        }

        /// <summary>
        /// The texture key includes the current season, so each season uses its own map image; it
        /// fills the screen from x 160, y 60, minus 120 pixels of height.
        /// </summary>
        public void Draw()
        {
            //全体のマップ
            NGUI2D.DrawUITexture("全体マップ" + Global.GetInstance().Season, new UnityEngine.Rect(160f,
                60,
                UnityEngine.Screen.width - 160,
                UnityEngine.Screen.height - 120), "全体マップ_" + Global.GetInstance().Season, true, 1);
            if (m_command != null)
            {
                m_command.Draw();
            }
        }
    }
}
