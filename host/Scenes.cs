/*
 * Registers three scene builders with Engine and loads the boot scene at once, so its objects
 * exist before the first frame runs. Each builder creates named GameObjects through Make, nesting
 * them under a parent where one is given, and adds the components the game scripts look up by
 * those names. The boot scene also makes two children of MapObject for each map data file found,
 * and a MainScript with IsTitleStart false and IsDebugPlay true. The title scene builds nothing,
 * and s_fieldmap adds the field objects.
 */
using System.IO;
using System.Linq;
using Assets._PlayerScript;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes the code loads, built as Unity's scene files would hold them: every object the
    /// scripts find by name, with the component each expects. Art is missing, so atlases hold no
    /// sprites and renderers have no texture until the code sets one.
    /// </summary>
    public static class Scenes
    {
        public static void Boot()
        {
            // MainScript and its subclasses get each message before any type left at the default
            // order 0.
            Engine.SetExecutionOrder(typeof(MainScript), -100);
            Engine.RegisterScene("boot", BuildBoot);
            Engine.RegisterScene("title", () => { });
            Engine.RegisterScene("s_fieldmap", BuildFieldMap);
            // Objects built here get Awake only after BuildBoot returns, because Engine defers
            // Awake while a scene is being built.
            Engine.LoadSceneNow("boot");
        }

        static GameObject Make(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            return go;
        }

        static void BuildBoot()
        {
            Make("koukaObjects");
            Make("People");
            Make("Canvas");
            // Find runs after Canvas was made just above, so 2DBlack is nested under it; moving
            // this line earlier would leave it a root object.
            Make("2DBlack", GameObject.Find("Canvas")).AddComponent<Image>();
            Make("EffectObjects");
            Make("groundcube");
            Make("EmptyFolder");
            Make("BasePlane", Make("MainPlaneTip")).AddComponent<Renderer>();
            var mapObject = Make("MapObject");
            // The path is relative to the working directory, and the sort keeps child order
            // independent of how the file system lists files. Example: map/farm_data.txt gives
            // children farm and farm_作物.
            foreach (var file in Directory.GetFiles("Assets/Resources/map", "*_data.txt").OrderBy(f => f))
            {
                string map = Path.GetFileName(file);
                map = map.Substring(0, map.Length - "_data.txt".Length);
                Make(map, mapObject);
                Make(map + "_作物", mapObject);
            }

            var camera = Make("Main Camera");
            camera.tag = "MainCamera";
            // The scene's pose: tilted two down for one forward, as CameraScript.Start expects.
            camera.transform.rotation = Quaternion.LookRotation(-(Vector3.up * 2) + Vector3.forward);
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraScript>();

            Make("MainPerson").AddComponent<MainPersonScript>().gameObject.AddComponent<Renderer>();
            Make("BasePerson").AddComponent<PersonScript>().gameObject.AddComponent<Renderer>();

            var root = Make("UI Root");
            Make("Camera", root).AddComponent<Camera>();
            foreach (var panel in new[] { "Panel", "Panel2", "Panel3", "Panel4", "Panel5", "Panel6", "PanelBackground" })
            {
                Make(panel, root).AddComponent<UIPanel>();
            }
            Make("font1", root).AddComponent<UILabel>();
            foreach (var sheet in new[] { "normalimg1", "background1", "itemimages1" })
            {
                var sprite = Make(sheet, root).AddComponent<UISprite>();
                sprite.atlas = sprite.gameObject.AddComponent<UIAtlas>();
            }
            Make("tatie", root);

            var main = Make("MainScriptObject").AddComponent<MainScript>();
            main.IsTitleStart = false;
            main.IsDebugPlay = true;
        }

        static void BuildFieldMap()
        {
            Make("FieldBehaviourScript").AddComponent<FieldBehaviourScript>();
            Make("MainPlane").AddComponent<Renderer>();
            Make("MainPlane2").AddComponent<Renderer>();
            Make("MapTipObject");
            Make("TransparentPlane").AddComponent<Renderer>();
            Make("UpperPlane");
            Make("HelpYousei");
            Make("Directional light").AddComponent<Light>();
        }
    }
}
