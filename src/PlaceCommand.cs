/*
 * Adapts the movable places to the shared command box. Each item wraps a PlaceInfo and is named by
 * its display name, and the box draws every name as a label at that place's own spot on the whole
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class PlaceCommandBox : CommandBox
    {
        public PlaceCommandBox(List<PlaceCommandItem> vtItems)
            : base(vtItems.Select(s => (CommandItem)s).ToList())
        {
        }

        public override void Draw(bool isTmpDisp)
        {
            // The base box is drawn under one key and the place labels under another.
            SetKey("wholemap");

            base.Draw(isTmpDisp);


            SetKey("wholemap2");

            //コマンド
            for (int i = 0; i < m_tCommandList.Count; i++)
            {
                PlaceCommandItem item = (PlaceCommandItem)m_tCommandList[i];

                // Place coordinates are scaled by 0.8 and Y is flipped against the screen height;
                // with X 250, Y 400 on a 720-pixel-high screen the 100 by 30 label sits at (320,
                // 316).
                Rect rct = new Rect(
                    160 + ((item.GetPlaceInfo().X - 50) * 0.8f),
                    60 + ((Screen.height - item.GetPlaceInfo().Y) * 0.8f), 100, 30);

                NGUI2D.DrawUITexture(m_tCommandList[i].CommandStr + "_map", rct, "panel2", true, 1, 1);
                DrawStringLabel(rct, m_tCommandList[i].CommandStr, m_fontcolor, Color.yellow, i);
            }
        }
    }

    /// <summary>
    /// その建物に対しての情報
    /// </summary>
    public class PlaceCommandItem : CommandItem
    {

        PlaceInfo m_placeInfo;
        public PlaceCommandItem(PlaceInfo item)
            : base(item.MapDispName)
        {

            m_placeInfo = item;
        }

        public PlaceInfo GetPlaceInfo()
        {
            return m_placeInfo;
        }
    }
}
