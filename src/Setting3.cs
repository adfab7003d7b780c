using System;
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// Option values with defaults (7 for sound effect and BGM volume, 1 for message wait) and the
    /// last save slot position; Setting3Save writes these to config.txt and reads them back.
    /// </summary>
    [Serializable]
    class Setting3
    {
        public int IsKeyboardDisable = 0;
        public int IsFullScreen = 0;
        public int KOUKAON = 7;
        public int BGMVolumn = 7;
        public int MessageWait = 1;

        public int DwLastSaveNo;
        public int LastSaveCnt;
        public int LastSavePage;
    }
}
