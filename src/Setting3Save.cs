/*
 * Keeps Setting3 in a UTF-8 text file, config.txt, with one name=value line per field. Load reads
 * the file into a new Setting3, stores it in Global.setting3 and applies the sound and screen
 * options. When the file is missing, Load calls Save instead, which writes the current settings or
 * the defaults.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Assets._PlayerScript
{
    public class Setting3Save
    {

        public Setting3Save()
        {
        }

        static string sSavePath = "config.txt";

        /// <summary>
        /// セーブ
        /// </summary>
        public static void Save()
        {
            try
            {
                // Falls back to defaults when no settings are held yet; the file is overwritten,
                // not appended.
                Setting3 setting = Global.setting3 ?? new Setting3();
                using (StreamWriter writer = new StreamWriter(sSavePath, false, Encoding.UTF8))
                {
                    writer.WriteLine("IsKeyboardDisable=" + setting.IsKeyboardDisable);
                    writer.WriteLine("IsFullScreen=" + setting.IsFullScreen);
                    writer.WriteLine("KOUKAON=" + setting.KOUKAON);
                    writer.WriteLine("BGMVolumn=" + setting.BGMVolumn);
                    writer.WriteLine("MessageWait=" + setting.MessageWait);
                    writer.WriteLine("DwLastSaveNo=" + setting.DwLastSaveNo);
                    writer.WriteLine("LastSaveCnt=" + setting.LastSaveCnt);
                    writer.WriteLine("LastSavePage=" + setting.LastSavePage);
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught and logged; the game carries on without a written
                // file.
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        public static void Load()
        {
            if (File.Exists(sSavePath))
            {
                // Starting from defaults means any key missing from the file keeps its default
                // value.
                Setting3 setting = new Setting3();
                foreach (string line in File.ReadAllLines(sSavePath, Encoding.UTF8))
                {
                    string[] pair = line.Split('=');
                    int value;
                    // Lines without exactly one '=' or with a non-integer value are skipped, and
                    // unknown keys fall through the switch; KOUKAON=5 sets 5, while KOUKAON=loud
                    // is ignored.
                    if (pair.Length != 2 || !int.TryParse(pair[1], out value))
                    {
                        continue;
                    }
                    switch (pair[0])
                    {
                        case "IsKeyboardDisable":
                            setting.IsKeyboardDisable = value;
                            break;
                        case "IsFullScreen":
                            setting.IsFullScreen = value;
                            break;
                        case "KOUKAON":
                            setting.KOUKAON = value;
                            break;
                        case "BGMVolumn":
                            setting.BGMVolumn = value;
                            break;
                        case "MessageWait":
                            setting.MessageWait = value;
                            break;
                        case "DwLastSaveNo":
                            setting.DwLastSaveNo = value;
                            break;
                        case "LastSaveCnt":
                            setting.LastSaveCnt = value;
                            break;
                        case "LastSavePage":
                            setting.LastSavePage = value;
                            break;
                    }
                }
                // The loaded settings are stored in Global before the volume and screen size are
                // applied.
                Global.setting3 = setting;
                Option.SetSoundVolumn();
                Option.SetGamenSize();
            }
            else
            {
                // With no file present, Load creates one from the current or default settings.
                Save();
            }
        }
    }
}
