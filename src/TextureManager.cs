/*
 * Loads textures from Resources by path once and serves later requests for the same path from a
 * static dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
        public class TextureManager
        {
            static private Dictionary<string, Texture2D> m_vtTextureList = new Dictionary<string, Texture2D>();

            public static Texture2D GetTexture(string sPath)
            {
                if (m_vtTextureList.ContainsKey(sPath))
                {
                    return m_vtTextureList[sPath];
                }
                else
                {
                    Texture2D myTexture = (Texture2D)Resources.Load(sPath);
                    // The result is cached even when the load returns null, so a missing path is
                    // not loaded again.
                    m_vtTextureList.Add(sPath, myTexture);
                    return myTexture;
                }

            }

        }
}
