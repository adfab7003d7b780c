/*
 * Keeps NGUI labels and sprites in static dictionaries keyed by a caller's string, creating each
 * one under one of the scene's panels on first draw and reusing it on later draws with the same
 * key and panel. Initialize finds the UI root, panels, camera, a template label's font and the
 * atlas holder objects by name. Every other method needs it first, because the dictionaries are
 * null until Init2 runs. Draw calls take rects in screen terms (origin top-left, y down) and
 * convert them to panel-local positions centred on the screen. Widgets drawn as temporary also go
 * into a per-frame erase dictionary that UpdateDrawOffForFrame hides; hiding keeps them for reuse,
 * while DestoryUITexture and DestoryAll destroy them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Assets._PlayerScript
{
    public class NGUI2D
    {
        /// <summary>
        /// Initialize adds the Camera component of the scene object named "Camera".
        /// </summary>
        private static List<Camera> m_vtCameraList = new List<Camera>();

        /// <summary>
        /// Font read from the hidden "font1" template label; every DrawUILabel call assigns it to
        /// its label.
        /// </summary>
        static UnityEngine.Object m_font1;
        static private GameObject rootNGUI;

        /// <summary>
        /// Atlas pools searched by the draw methods. Search order within a list decides which atlas
        /// wins when two atlases share a sprite name.
        /// </summary>
        private static List<UIAtlas> atlasNoramlList = new List<UIAtlas>();
        private static List<UIAtlas> atlasTatieList = new List<UIAtlas>();
        private static List<UIAtlas> atlasPersonDotList = new List<UIAtlas>();
        private static List<UIAtlas> atlasItemImageList = new List<UIAtlas>();
        private static List<UIAtlas> atlasBackgroundList = new List<UIAtlas>();

        /// <summary>
        /// Panels in a fixed order: index 0 is "Panel", 1 to 5 are "Panel2" to "Panel6", and 6 is
        /// "PanelBackground". Each panelNum argument indexes this list.
        /// </summary>
        private static List<GameObject> rootPanelList = new List<GameObject>();
        private static Dictionary<string, UILabel> m_vtUILabel;
        /// <summary>
        /// Holds the UISprite widgets made by DrawUITex, keyed the same way as the labels; one key
        /// may be used in both dictionaries.
        /// </summary>
        private static Dictionary<string, UISprite> m_vtUITexture;
        /// <summary>
        /// Holds only one widget per key, the one registered last, even when a label and a sprite
        /// share that key.
        /// </summary>
        private static Dictionary<string , UIWidget> m_vtMyFrameErase;//毎フレーム消去するゲームオブジェクト

        private static bool m_isInitialize = false;

        public static List<Camera> CameraList
        {
            get { return m_vtCameraList; }
        }


        public static bool IsInit
        {
            get { return m_isInitialize; }
        }


        /// <summary>
        /// GetTargetAtlas falls back to the first entry of this list for names made of three
        /// underscore-separated parts.
        /// </summary>
        public static List<UIAtlas> SpriteAtlasList
        {
            get { return atlasPersonDotList; }
        }

        /// <summary>
        /// Replaces every collection with a new empty one. Widgets held by the old dictionaries are
        /// neither hidden nor destroyed, only dropped.
        /// </summary>
        public static void Init2() {
            m_vtCameraList = new List<Camera>();

            atlasNoramlList = new List<UIAtlas>();
            atlasTatieList = new List<UIAtlas>();
            atlasPersonDotList = new List<UIAtlas>();
            atlasBackgroundList = new List<UIAtlas>();
            atlasItemImageList = new List<UIAtlas>();
            rootPanelList = new List<GameObject>();
            m_vtUILabel = new Dictionary<string, UILabel>();
            m_vtUITexture = new Dictionary<string , UISprite>();
            m_vtMyFrameErase = new Dictionary<string, UIWidget>();
        }

        /// <summary>
        /// Setup runs only while m_isInitialize is false. GameObject.Find returns only active
        /// objects. A missing panel adds a null entry, while a missing "Camera" or "font1" object
        /// makes the following GetComponent call throw.
        /// </summary>
        public static GameObject Initialize()
        {
            if (!m_isInitialize)
            {
                Init2();

                rootNGUI = GameObject.Find("UI Root");
                rootPanelList.Add(GameObject.Find("Panel"));
                rootPanelList.Add(GameObject.Find("Panel2"));
                rootPanelList.Add(GameObject.Find("Panel3"));
                rootPanelList.Add(GameObject.Find("Panel4"));
                rootPanelList.Add(GameObject.Find("Panel5"));
                rootPanelList.Add(GameObject.Find("Panel6"));
                rootPanelList.Add(GameObject.Find("PanelBackground"));
                var camera1 = GameObject.Find("Camera");
                m_vtCameraList.Add(camera1.GetComponent<Camera>());

                m_vtUILabel = new Dictionary<string, UILabel>();
                m_vtUITexture = new Dictionary<string, UISprite>();

                var label1 = GameObject.Find("font1");
                var label1Comp = label1.GetComponent<UILabel>();
                m_font1 = label1Comp.ambigiousFont;
                // Hides the template once its font is read, so it does not show on screen.
                label1.SetActive(false);

                // Up to 20 normal, 20 background and 10 item atlases are read; the tatie holder
                // gives all of its children.
                SetAtlasList("normalimg", 20, atlasNoramlList);
                SetAtlasList("background", 20, atlasBackgroundList);
                SetAtlasList2("tatie", atlasTatieList);
                SetAtlasList("itemimages", 10, atlasItemImageList);

                UpdateDrawOff();
            }

            return rootNGUI;
        }


		
		/// <summary>
		/// Takes the UIAtlas component of each child of the named holder, in child order; a child
		/// without one adds null. The holder is hidden afterwards, so it must be active when this
		/// runs, or Find returns null and the loop throws.
		/// </summary>
		protected static void SetAtlasList2(string sHeadName, List<UIAtlas> vtAtlas)
		{
			var tatie = GameObject.Find(sHeadName);
            for (int k=0; k < tatie.transform.childCount; k++)
            {
                var atlas = tatie.transform.GetChild(k).GetComponent<UIAtlas>();

                vtAtlas.Add(atlas);
            }

            tatie.SetActive(false);
		}
       

        /// <summary>
        /// Looks up sHeadName plus 1, 2, … maxNum (for example "normalimg1", "normalimg2") and
        /// stops at the first number not found. If "background3" is missing, "background4" and
        /// later are never read. Each found object must carry a UISprite; its atlas is collected
        /// and a null atlas is only logged.
        /// </summary>
        protected static void SetAtlasList(string sHeadName, int maxNum, List<UIAtlas> vtAtlas)
        {
            for (int j = 1; j <= maxNum; j++)
            {
                string sName = sHeadName + j.ToString();
                var background = GameObject.Find(sName);

                if (background != null)
                {
                    var atlas = background.GetComponent<UISprite>().atlas;
                    // Hides the holder so its own sprite is never drawn.
                    background.SetActive(false);

                    if (atlas != null)
                    {
                        vtAtlas.Add(atlas);
                    }
                    else
                    {
                        Debug.Log("no atlas:" + sHeadName);
                    }
                }
                else
                {
                    break;
                }
            }
        }
                
        /// <summary>
        /// Hides every label and sprite but keeps them in the dictionaries, so the next draw with
        /// the same key reuses and reactivates them; the erase dictionary is left as it is.
        /// </summary>
        public static void UpdateDrawOff()
        {
            m_vtUILabel.ToList().ForEach(u => { u.Value.gameObject.SetActive(false); });
            m_vtUITexture.ToList().ForEach(u => { u.Value.gameObject.SetActive(false); });
        }

        /// <summary>
        /// Same as above, but only for the keys in sKeyList.
        /// </summary>
        public static void UpdateDrawOff(List<string> sKeyList)
        {
            m_vtUILabel.Where(s => sKeyList.Contains(s.Key)).ToList().ForEach(u => { u.Value.gameObject.SetActive(false); });
            m_vtUITexture.Where(s => sKeyList.Contains(s.Key)).ToList().ForEach(u => { u.Value.gameObject.SetActive(false); });
        }


        /// <summary>
        /// Converts screen coordinates to panel-local ones. With an 800x600 screen, (100, 50)
        /// becomes (-300, 250). Screen.width / 2 is integer division, so a width of 801 gives 400.
        /// </summary>
        protected static void SetPosition(UIWidget gameObject, float x, float y, float z) {
            gameObject.transform.localPosition = new Vector3(x - Screen.width / 2, Screen.height / 2 - y, z);
        }

        /// <summary>
        /// Same conversion for a plain GameObject.
        /// </summary>
        protected static void SetPosition(GameObject gameObject, float x, float y, float z) {
            gameObject.transform.localPosition = new Vector3(x - Screen.width / 2, Screen.height / 2 - y, z);
        }


        /// <summary>
        /// Uses the text as its own key, so each distinct string gets its own label. The label is
        /// centred, temporary, on panel 0 and never shrunk.
        /// </summary>
        public static GameObject DrawUILabel(Rect rect, string sContent, int fontsize = 22) {
            return DrawUILabel(sContent, rect, sContent, fontsize, Color.white, UIWidget.Pivot.Center, true, 0, UILabel.Overflow.ResizeFreely);
        }

        /// <summary>
        /// Also keys by the text itself, with the caller's colour and pivot.
        /// </summary>
        public static GameObject DrawUILabel(Rect rect, string sContent, int fontsize, Color fontColor, UIWidget.Pivot pivot, bool isTmp = true, UILabel.Overflow overflow = UILabel.Overflow.ResizeFreely)
        {
            return DrawUILabel(sContent, rect, sContent, fontsize, fontColor, pivot, isTmp, 0, overflow);
        }

        /// <summary>
        /// Passes alpha 1 and isScaleCheck 0, so labels drawn through this overload are never
        /// shrunk to fit.
        /// </summary>
        public static GameObject DrawUILabel(string sKey, Rect rect, string sContent, int fontsize, Color fontColor, UIWidget.Pivot pivot = UIWidget.Pivot.Left, bool isTmp = true, int panelNum = 0, UILabel.Overflow overflow = UILabel.Overflow.ResizeFreely)
        {
            return DrawUILabel(sKey, rect, sContent, fontsize, fontColor, pivot, 1f, isTmp, panelNum, 0, overflow);
        }

        //isScaleCheck 0無し　1 テキストのサイズを補正する　2テキストがはみ出したらサイズを補正する
        public static GameObject DrawUILabel(string sKey, Rect rect, string sContent, int fontsize, Color fontColor, UIWidget.Pivot pivot, float alpha, bool isTmp = true, int panelNum = 0, int isScaleCheck = 2, UILabel.Overflow overflow = UILabel.Overflow.ResizeFreely, int depth = 2)
        {
            // An existing label is reused only when it still has a parent whose name equals the
            // target panel's name. Otherwise a new child label is created on that panel.
            UILabel guiTextLabel;
            if (m_vtUILabel.ContainsKey(sKey)
                && m_vtUILabel[sKey].parent != null
                && m_vtUILabel[sKey].parent.name == rootPanelList[panelNum].name)
            {
                guiTextLabel = m_vtUILabel[sKey];
                // Brings the erase set in line with isTmp, so a label once drawn as temporary
                // stays visible after the frame once it is drawn with isTmp false.
                if (!isTmp && m_vtMyFrameErase.ContainsKey(sKey))
                {
                    m_vtMyFrameErase.Remove(sKey);
                }
                else if (isTmp && !(m_vtMyFrameErase.ContainsKey(sKey)))
                {
                    m_vtMyFrameErase.Add(sKey, guiTextLabel);
                }
            }
            else
            {
                // NGUI3.0使用時
                guiTextLabel = NGUITools.AddChild<UILabel>(rootPanelList[panelNum]);
                // An older label under this key, on another panel or detached, is hidden rather
                // than destroyed, then replaced in the dictionary.
                if (m_vtUILabel.ContainsKey(sKey))
                {
                    m_vtUILabel[sKey].gameObject.SetActive(false);
                    m_vtUILabel.Remove(sKey);
                }
                m_vtUILabel.Add(sKey, guiTextLabel);
            
                if (isTmp)
                {
                    // Whatever widget the erase set held for this key is hidden first, even if it
                    // is a sprite that shares the key.
                    if (m_vtMyFrameErase.ContainsKey(sKey))
                    {
                        m_vtMyFrameErase[sKey].gameObject.SetActive(false);
                        m_vtMyFrameErase.Remove(sKey);
                    }
                    m_vtMyFrameErase.Add(sKey, guiTextLabel);
                }
            }


            // Read the local z before the label is moved so that SetPosition, which sets the local
            // position, keeps the current depth position. For a new child this is the z it was
            // created with.
            var zPosiSave = guiTextLabel.transform.localPosition.z;


            guiTextLabel.ambigiousFont = m_font1;

            //フチなしだったらframe分小さく
            if (overflow == UILabel.Overflow.ShrinkContent)
            {
                // Setting xMin keeps xMax, so these four steps inset the rect by 20 on every side:
                // (0, 0, 200, 100) becomes x 20 to 180 and y 20 to 80.
                rect.xMin += 20;
                rect.yMin += 20;
                rect.width -= 20;
                rect.height -= 20;
            }

            guiTextLabel.name = sKey;
            guiTextLabel.gameObject.SetActive(true);
            guiTextLabel.text = sContent;
            guiTextLabel.color = fontColor;
            guiTextLabel.effectStyle = UILabel.Effect.Outline;
            guiTextLabel.effectColor = Color.black;

            // Black text gets a white outline instead of a black one so the glyphs stay visible.
            if (fontColor == Color.black)
            {
                guiTextLabel.effectColor = Color.white;
            }

            guiTextLabel.alpha = alpha;

            // The base size is fixed at 22 and the requested size comes from scale: fontsize 33
            // gives a scale of 33 / 22 = 1.5.
            guiTextLabel.fontSize = 22;
            guiTextLabel.transform.localScale = new Vector3((float)fontsize / (float)guiTextLabel.fontSize, (float)fontsize / (float)guiTextLabel.fontSize);

            // Width and height are in the label's local units, so on screen they are multiplied by
            // the scale set above. The casts drop any fraction.
            guiTextLabel.width = (int)rect.width;
            guiTextLabel.height = (int)rect.height;
            guiTextLabel.depth = depth;
            guiTextLabel.pivot = pivot;

            guiTextLabel.supportEncoding = true;
            // The pivot picks which point of the rect anchors the label. With rect (100, 50, 200,
            // 40), Center places it at (200, 70), Right at (300, 70) and TopLeft at (100, 50).
            if (pivot == UIWidget.Pivot.Right)
            {
                SetPosition(guiTextLabel, rect.xMax, (rect.yMin + rect.yMax) / 2, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.Left)
            {
                SetPosition(guiTextLabel, rect.x, (rect.yMin + rect.yMax) / 2, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.Center)
            {
                SetPosition(guiTextLabel, (rect.x + rect.xMax) / 2, (rect.yMin + rect.yMax) / 2, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.BottomRight)
            {
                SetPosition(guiTextLabel, rect.xMax, rect.yMax, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.BottomLeft)
            {
                SetPosition(guiTextLabel, rect.x, rect.yMax, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.Bottom)
            {
                SetPosition(guiTextLabel, (rect.x + rect.xMax) / 2, rect.yMax, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.Top)
            {
                SetPosition(guiTextLabel, (rect.x + rect.xMax) / 2, rect.yMin, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.TopLeft)
            {
                SetPosition(guiTextLabel, rect.xMin, rect.yMin, zPosiSave);
            }
            else if (pivot == UIWidget.Pivot.TopRight)
            {
                SetPosition(guiTextLabel, rect.xMax, rect.yMin, zPosiSave);
            }

            guiTextLabel.overflowMethod = overflow;


            var drawScale = guiTextLabel.transform.localScale;
            //はみ出した場合の縮小補正
            if (!string.IsNullOrEmpty(sContent))
            {
                // Mode 1 always rescales x; mode 2 only does so when the estimate Length *
                // fontsize reaches rect.width. For 10 characters at size 22 in a 110-wide rect,
                // the estimate is 220, so x scale becomes 110 / 220 = 0.5. Mode 1 can also
                // enlarge: 5 characters in 220 gives 2.
                if (isScaleCheck == 1 || (isScaleCheck == 2 && sContent.Length * fontsize >= rect.width))
                {
                    guiTextLabel.transform.localScale = new Vector3(drawScale.x *
                        (rect.width / (sContent.Length * fontsize))
                        ,
                        drawScale.y);
                }
            }

            
            return guiTextLabel.gameObject;
        }

        /// <summary>
        /// Changes the outline colour of an existing label; unknown keys are ignored. The next
        /// DrawUILabel for that key resets the outline to black, or white for black text.
        /// </summary>
        public static void SetEdgeColor(string sKey, Color edgeColor)
        {
            if(m_vtUILabel.Any(m => m.Key == sKey)){
                var old = m_vtUILabel.First(m => m.Key == sKey).Value;
					old.effectColor = edgeColor;
				}
        }

        
        /// <summary>
        /// Permanent (not temporary), size 20, white, centred, on panel 0.
        /// </summary>
        public static GameObject DrawUILabel(string sKey, Rect rect, string sContent)
        {
            return DrawUILabel(sKey, rect, sContent, 20, Color.white, UIWidget.Pivot.Center, false, 0 , UILabel.Overflow.ResizeFreely);
        }

        public static GameObject DrawUILabel(string sKey, Rect rect, string sContent, bool isTmp)
        {
            return DrawUILabel(sKey, rect, sContent, 20, Color.white, UIWidget.Pivot.Center, isTmp, 0, UILabel.Overflow.ResizeFreely);
        }

        //最背面で画面を覆う背景｀
        public static GameObject DrawUITextureAsBackgroundOnSky(string sKey, string sName, bool isErasePerFrame, float alpha, int depth)
        {

            // Fills the whole screen from background atlases only, on the last panel, which is
            // "PanelBackground" in the list Initialize builds.
            var aList = new List<UIAtlas>();
            aList.AddRange(atlasBackgroundList);

            return DrawUITex(sKey, new Rect(0, 0, Screen.width, Screen.height), sName, isErasePerFrame, false, alpha, depth, aList, Vector3.one, false, rootPanelList.Count - 1);
        }

        //最背面で画面を覆う背景｀
        public static GameObject DrawUITextureAsBackground(string sKey, string sName, bool isErasePerFrame, float alpha, int depth, int panel = 0)
        {

            // Same full-screen background, but on a panel the caller chooses.
            var aList = new List<UIAtlas>();
            aList.AddRange(atlasBackgroundList);

            return DrawUITex(sKey, new Rect(0, 0, Screen.width, Screen.height), sName, isErasePerFrame, false, alpha, depth, aList, Vector3.one, false, panel);
        }

#region バトル描画

        public static GameObject DrawUITextureInAttack(string sKey, Rect rect, string sName, bool isErasePerFrame, bool isMakePixelPerfect, float alpha, int layer, int panel)
        {
            // Searches only the background atlases and keeps the caller's rect.
            var aList = new List<UIAtlas>();
            aList.AddRange(atlasBackgroundList);

            return DrawUITex(sKey, rect, sName, isErasePerFrame, isMakePixelPerfect, alpha, layer, aList, Vector3.one, false, panel);
        }
#endregion



#region UITexture

        /// <summary>
        /// Not pixel-perfect and drawn on panel 0.
        /// </summary>
        public static GameObject DrawUITexture(string sKey, Rect rect, string sName, bool isErasePerFrame = true, float alpha = 1.0f, int layer = 0)
        {
            return DrawUITexture(sKey, rect, sName, isErasePerFrame, false, alpha, layer, 0);
        }

        public static GameObject DrawUITexture(string sKey, Rect rect, string sName, bool isErasePerFrame, bool isMakePixelPerfect, float alpha, int layer, int panelNum = 0)
        {
            // Normal atlases are searched before background ones, so a name present in both
            // resolves to the normal atlas.
            var aList = new List<UIAtlas>();
            aList.AddRange(atlasNoramlList);
            aList.AddRange(atlasBackgroundList);

            return DrawUITex(sKey, rect, sName, isErasePerFrame, isMakePixelPerfect, alpha, layer, aList, Vector3.one, false, panelNum);
        }

        /// <summary>
        /// Returns true as soon as any atlas lists the sprite; an empty list gives false.
        /// </summary>
        public static bool IsExist(string sName, List<UIAtlas> aList)
        {
            foreach (var atlas in aList)
            {
                if (atlas.GetListOfSprites().Contains(sName))
                {
                    return true;
                }
            }
            return false;
        }

        public static UIAtlas GetTargetAtlas(string sName, List<UIAtlas> aList)
        {
            return GetTargetAtlas(sName, aList, false);
        }

        /// <summary>
        /// Returns the first atlas in list order that has the sprite. If none does, it returns null
        /// when canReturnNull is set. Otherwise a name like "a_b_c" gets the first person-dot atlas
        /// and any other name gets aList[0]. That fallback atlas lacks the sprite, and an empty
        /// list throws.
        /// </summary>
        public static UIAtlas GetTargetAtlas(string sName, List<UIAtlas> aList, bool canReturnNull)
        {
            foreach (var atlas in aList)
            {
                if (atlas.GetListOfSprites().Contains(sName))
                {
                    return atlas;
                }
            }
            if (canReturnNull)
            {
                return null;
            }

            if (sName.Split('_').Length == 3)
            {
                return SpriteAtlasList.First();
            }
            return aList[0];
        }


        /// <summary>
        /// True only when all three of the person's sprite names are found in the person-dot
        /// atlases.
        /// </summary>
        public static bool IsExistImageAtlasForDot(string sPersonName, bool isMobu)
        {
            return GetTargetAtlas(sPersonName + "_攻撃_0000", atlasPersonDotList, true) != null
                && GetTargetAtlas(sPersonName + "_待機_0000", atlasPersonDotList, true) != null
                && GetTargetAtlas(sPersonName + "_回避", atlasPersonDotList, true) != null;
        }

        /// <summary>
        /// Loads "Atlas/&lt;name&gt;", or "AtlasMobu/&lt;name&gt;" when isMobu is set, from
        /// Resources, unless an atlas with that name is already listed. It returns false only when
        /// the load yields nothing.
        /// </summary>
        public static bool SetImageAtlasForTatie(string sPersonnName, bool isMobu)
        {
            if (!atlasTatieList.Any(a => a.name == sPersonnName))
            {
                var sPath = "Atlas";
                if (isMobu)
                {
                    sPath = "AtlasMobu";
                }

                var atlasRoot = (GameObject)Resources.Load(sPath + "/" + sPersonnName);
                if (atlasRoot == null)
                {
                    return false;
                }
                atlasTatieList.Add(atlasRoot.GetComponent<UIAtlas>());

                return true;
            }
            return true;
        }

        /// <summary>
        /// Destroys every atlas in the list, including the ones collected from the scene during
        /// Initialize, then empties it.
        /// </summary>
        public static void ReleaseTatieAtlas()
        {
            atlasTatieList.ForEach(a => { GameObject.DestroyObject(a); });
            atlasTatieList.Clear();
        }

#region テクスチャ表示

        /// <summary>
        /// Reuse follows the same panel-name rule as labels. layer becomes the widget depth, and
        /// rotation equal to Vector3.one means no rotation override. isWidthRate keeps the sprite's
        /// aspect ratio, but together with isAttackDot the size is left untouched.
        /// </summary>
        public static GameObject DrawUITex(string sKey, Rect rect, string sName, bool isErasePerFrame, bool isMakePixelPerfect, float alpha, int layer, List<UIAtlas> aList, Vector3 rotation, bool isWidthRate,int panelNum,bool isAttackDot=false)
        {
            UISprite teky = null;
            if (m_vtUITexture.ContainsKey(sKey)
                && m_vtUITexture[sKey].parent != null
                && m_vtUITexture[sKey].parent.name == rootPanelList[panelNum].name)//袋になければ下でAddsprite
            {
                teky = m_vtUITexture[sKey];
                // Brings the erase set in line with isErasePerFrame, as for labels.
                if (!isErasePerFrame && m_vtMyFrameErase.ContainsKey(sKey))
                {
                    m_vtMyFrameErase.Remove(sKey);
                }
                else if (isErasePerFrame && !(m_vtMyFrameErase.ContainsKey(sKey)))
                {
                    m_vtMyFrameErase.Add(sKey, m_vtUITexture[sKey]);
                }

                // A reused key may ask for another image, so the sprite and its atlas follow sName.
                if (teky.spriteName != sName)
                {
                    // A name found in no atlas gets the first normal atlas, which throws if that
                    // list is empty.
                    var atlas = GetTargetAtlas(sName, aList, true);
                    if (atlas == null)
                    {
                        atlas = atlasNoramlList.First();
                    }
                    teky.atlas = atlas;
                    teky.spriteName = sName;
                }
            }
            else
            {
                if (m_vtUITexture.ContainsKey(sKey) && m_vtUITexture[sKey].parent != null)//sKeyが袋にあるか（あれば親ノードが異なる）
                {
                    // Logs the old and new panel names when a key moves to another panel.
                    Debug.Log(m_vtUITexture[sKey].parent.name + ":" + rootPanelList[panelNum].name);
                }

                var atlas = GetTargetAtlas(sName, aList, true);
                if (atlas == null)
                {
                    atlas = atlasNoramlList.First();
                }

                // The depth passed here is replaced by layer a few steps below.
                teky = NGUITools.AddSprite(rootPanelList[panelNum], atlas, sName, int.MaxValue);
                teky.name = sKey;
                // The old sprite under this key is hidden, not destroyed, before the new one takes
                // its place.
                if (m_vtUITexture.ContainsKey(sKey))
                {
                    m_vtUITexture[sKey].gameObject.SetActive(false);
                    m_vtUITexture.Remove(sKey);
                }
                m_vtUITexture.Add(sKey, teky);

                // Registers a temporary sprite, first hiding any widget the erase set held for
                // this key.
                if (isErasePerFrame)
                {
                    if (m_vtMyFrameErase.ContainsKey(sKey))
                    {
                        m_vtMyFrameErase[sKey].gameObject.SetActive(false);
                        m_vtMyFrameErase.Remove(sKey);
                    }
                    m_vtMyFrameErase.Add(sKey, teky);
                }
            }

            // Reactivates the sprite on every call, since the frame-erase and draw-off methods
            // only hide.
            teky.gameObject.SetActive(true);
            teky.depth = layer;

            // A negative width mirrors the sprite. Rect x 100, width -50 becomes x 50, width 50,
            // so it spans 50 to 100 and turns 180° about y.
            float dwMirrorY = 0f;
            if (rect.width < 0)
            {
                rect.width = Math.Abs(rect.width);
                rect.x -= rect.width;
                dwMirrorY = 180f;
                teky.transform.rotation = Quaternion.Euler(0, dwMirrorY, 0); 
            }
            // A negative height flips the rect upward the same way and turns the sprite 180°
            // about x, keeping any mirror from the width. Any rotation other than Vector3.one
            // later overrides both flips.
            if (rect.height < 0)
            {
                rect.height = Math.Abs(rect.height);
                rect.y -= rect.height;
                teky.transform.rotation = Quaternion.Euler(180f, dwMirrorY, 0); 
            }


            
            // Uses the rect size directly, rounded to whole units.
            if (isWidthRate == false)
            {
                teky.width = (int)rect.width;
                teky.height = (int)rect.height;

                teky.width = Mathf.RoundToInt(rect.width);
                teky.height = Mathf.RoundToInt(rect.height);
            }
            else if(isAttackDot == false)
            {
                //スプライトの割合を保ちながらwidthやheightを小さくする
                var spData = teky.GetAtlasSprite();

                //たまに取れないとかあるらしい。DIFやゲームオーバーでRESTART,TITLE押しても。とのことでnullチェック

                if(spData != null)
                {
                    // Scales the padded sprite so it matches the rect's longer side; the other
                    // side follows the sprite's ratio. A padded 100x200 sprite in a 300x150 rect
                    // gets rate 3 and becomes 300x600, taller than the rect.
                    if (rect.height < rect.width)
                    {
                        float rate = rect.width / (spData.width + spData.paddingLeft + spData.paddingRight);
                        teky.width = (int)Math.Round((spData.width + spData.paddingLeft + spData.paddingRight) * rate);
                        teky.height = (int)Math.Round((spData.height + spData.paddingTop + spData.paddingBottom) * rate);
                    }
                    else
                    {

                        // When the rect is at least as tall as it is wide, the height sets the
                        // rate instead.
                        float rate = rect.height / (spData.height + spData.paddingTop + spData.paddingBottom);

                        teky.width = (int)Math.Round((spData.width + spData.paddingLeft + spData.paddingRight) * rate);
                        teky.height = (int)Math.Round((spData.height + spData.paddingTop + spData.paddingBottom) * rate);
                    }
                }
                else
                {
                    // Returns early, so position, alpha and rotation are left as they were from
                    // earlier draws.
                    Debug.Log("no image:" + teky.name + "/" + sName);
                    return teky.gameObject;
                }

            }

            // Places the sprite's centre at the rect's centre, using the same conversion as
            // SetPosition, and resets local z to 0. A rect centred at (400, 300) on an 800x600
            // screen lands at (0, 0).
            teky.transform.localPosition = new Vector3(-Screen.width / 2 + rect.center.x, Screen.height / 2 - rect.center.y, 0f);

            // Only the alpha of the current colour changes.
            var temp = teky.color;
            temp.a = alpha;
            teky.color = temp;
            if (isMakePixelPerfect)
            {
                // Runs after the size is set above, so its result replaces that size.
                teky.MakePixelPerfect();
            }

            // Callers passing anything other than Vector3.one replace the flips made above.
            // DrawItemIcon's Vector3.zero, for one, resets the sprite to no rotation.
            if (rotation != Vector3.one)
            {
                teky.transform.rotation = Quaternion.Euler(rotation);
            }


 

            return teky.gameObject;
        }
#endregion

        /// <summary>
        /// Draws from the tatie atlases with aspect-preserving size. isReverse turns the sprite
        /// 180° about y; otherwise its rotation is reset to zero.
        /// </summary>
        public static GameObject DrawTatieTexture(string sKey, Rect rect, string sName, bool isErasePerFrame, bool isMakePixelPerfect, float alpha, int layer, bool isReverse, int dwPanelNum)
        {
            return DrawUITex(sKey, rect, sName, isErasePerFrame, isMakePixelPerfect, alpha, layer, atlasTatieList, !isReverse ? new Vector3(0, 0, 0) : new Vector3(0, 180f, 0), true, dwPanelNum);
        }


        /// <summary>
        /// Sprites are checked first, so a key used by both a sprite and a label returns the
        /// sprite; an unknown key returns null.
        /// </summary>
        public static UIWidget GetObjectUIWidget(string sKey)
        {
            UIWidget wiTarget = null;
            if (m_vtUITexture.Keys.Contains(sKey))
            {
                wiTarget = m_vtUITexture[sKey];
            }
            else if (m_vtUILabel.Keys.Contains(sKey))
            {
                wiTarget = m_vtUILabel[sKey];
            }
            return wiTarget;
        }

        /// <summary>
        /// Sets the widget's depth; unknown keys are ignored.
        /// </summary>
        public static void SetObjLayer(string sKey, int layer)
        {
            var wiTarget = GetObjectUIWidget(sKey);
            if (wiTarget != null)
            {
                wiTarget.depth = layer;
            }
        }


        /// <summary>
        /// Sets the world-space z, not the local z that DrawUILabel keeps between draws.
        /// </summary>
        public static void SetObjLayerZ(string sKey, float dwZ)
        {
            var wiTarget = GetObjectUIWidget(sKey);
            if (wiTarget != null){
                var pos = wiTarget.transform.position;
                pos.z = dwZ;
                wiTarget.transform.position = pos;
            }
        }

        public static void SetObjColor(string sKey, Color color)
        {
            var wiTarget = GetObjectUIWidget(sKey);
            if (wiTarget != null)
            {
                // Keeps the widget's current alpha so only the RGB values change.
                color.a = wiTarget.color.a;
                wiTarget.color = color;
            }
        }

        public static void UpdateDrawOffForFrame()
        {
            //nullが出来てる段階で削除しないとradyプロパティでエラーになる。親ノードが削除されると取るとnullになると見て良い
            m_vtMyFrameErase.Where(u => u.Value == null || u.Value.gameObject == null).Select(u => u.Key).ToList().ForEach(k => { m_vtMyFrameErase.Remove(k); });
            // Hides every remaining temporary widget but keeps its entry, so it stays hidden until
            // its key is drawn again.
            m_vtMyFrameErase.ToList().ForEach(u => { u.Value.gameObject.SetActive(false); }); 
        }

        public static void UpDrawOff(string name)
        {
            // Splits the names on single spaces, so "a b" hides the keys "a" and "b". Only widgets
            // in the erase set are affected.
            UpDrawOff(name.Split(' ').ToList());
        }

        public static void UpDrawOff(List<string> vtNames)
        {
            m_vtMyFrameErase.ToList().Where(m=> vtNames.Contains(m.Key)).ToList().ForEach(u => { u.Value.gameObject.SetActive(false); });
        }
      

        /// <summary>
        /// Collects the matching keys first, because removing entries while enumerating the Keys
        /// collection would throw. A matched key is removed from all three dictionaries, even when
        /// only one of its widgets matched. Then the matched widget components and every listed
        /// GameObject are destroyed.
        /// </summary>
        public static void DestoryUITexture(List<GameObject> vtGameObjects)
        {
            var lsRemove = new List<string>();
            var lsWidget = new List<UIWidget>();
            foreach (var key in m_vtUITexture.Keys)
            {
                if (vtGameObjects.Contains(m_vtUITexture[key].gameObject))
                {
                    lsRemove.Add(key);
                    lsWidget.Add(m_vtUITexture[key]);
                }
            }


            foreach (var key in m_vtUILabel.Keys)
            {
                if (vtGameObjects.Contains(m_vtUILabel[key].gameObject))
                {
                    lsRemove.Add(key);
                    lsWidget.Add(m_vtUILabel[key]);
                }
            }

            lsRemove.ForEach(s => { m_vtUITexture.Remove(s); });
            lsRemove.ForEach(s => { m_vtUILabel.Remove(s); });
            lsRemove.ForEach(s => { m_vtMyFrameErase.Remove(s); });

            lsWidget.ForEach(wi => { UnityEngine.Object.Destroy(wi); });
            vtGameObjects.ForEach(wi => { UnityEngine.Object.Destroy(wi); });
        }

        public static void SetObjColor(string sKey, Color color, Color edgeColor)
        {
            // The cast throws for a key that resolves to a sprite, since GetObjectUIWidget checks
            // sprites first.
            var wiTarget = (UILabel)GetObjectUIWidget(sKey);
            if (wiTarget != null)
            {
                color.a = wiTarget.color.a;
                wiTarget.color = color;
                wiTarget.effectColor = edgeColor;
                wiTarget.effectStyle = UILabel.Effect.Outline;
            }
        }

        /// <summary>
        /// Draws on panel 0.
        /// </summary>
        public static void DrawItemIcon(string sKey, string sIconName, Rect vec2, bool isTmp, int layer)
        {
            DrawItemIcon(sKey, sIconName, vec2, isTmp, layer, 0);
        }

        public static void DrawItemIcon(string sKey, string sIconName, Rect vec2, bool isTmp, int layer, int dwPanel)
        {
            // Prefers sprite "item_<name>". If no item atlas has it, the item's Kind picks
            // "menu_<Kind>", and "menu_その他" is used as a last resort. The icon is drawn at full
            // alpha with aspect-preserving size, and its rotation is reset.
            if (!atlasItemImageList.Any(at => at.spriteList.Any(s => s.name == "item_" + sIconName)))
            {
                var item = ItemManager.GetItem(sIconName);
                if (atlasItemImageList.Any(at => at.spriteList.Any(s => s.name == "menu_" + item.Kind)))
                {
                    sIconName = "menu_" + item.Kind;
                }
                else
                {
                    sIconName = "menu_その他";
                }
            }
            else
            {
                sIconName = "item_" + sIconName;
            }


            DrawUITex(sKey, vec2, sIconName, isTmp, false, 1.0f, layer, atlasItemImageList, Vector3.zero, true, dwPanel);
        }


        /// <summary>
        /// Destroys the GameObject of every label, sprite and erase entry, then clears all three
        /// dictionaries; panels, atlases and the init flag are left as they are.
        /// </summary>
        public static void DestoryAll()
        {
            foreach (var label in m_vtUILabel.Values)
            {
                // Hidden labels are destroyed too, with their GameObjects.
                GameObject.Destroy(label.gameObject);
            }
            m_vtUILabel.Clear();

            foreach (var tex in m_vtUITexture.Values)
            {
                GameObject.Destroy(tex.gameObject);
            }
            m_vtUITexture.Clear();

            foreach (var tex in m_vtMyFrameErase.Values)
            {
                GameObject.Destroy(tex.gameObject);
            }
            m_vtMyFrameErase.Clear();
        }
#endregion

    }


}
