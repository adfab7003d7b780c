/*
 * Keeps a static cache of scene GameObjects keyed by name or path, and clones cached templates to
 * build effects and map objects. GetObject is the single lookup path: it fills the cache from
 * GameObject.Find and drops entries Unity has destroyed. MakeEffect clones a template into an
 * EffectObj that stays in a shared list, and UpdateEffect moves every entry in that list.
 * MakeEffect3D and CreateObject place clones at a Mas's NaturalPos. When CreateObject finds no
 * template, it builds one from a textured plane, registers it with AddObject, and calls itself
 * again so the normal cloning branch runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
        public class ObjectManager
        {

            /// <summary>
            /// Entries are never evicted except by GetObject when the cached object has been
            /// destroyed; templates added with AddObject may be inactive, and GameObject.Find
            /// cannot return inactive objects.
            /// </summary>
            static private Dictionary<string, GameObject> m_dicGameObject = new Dictionary<string, GameObject>();
            /// <summary>
            /// Holds every effect made by MakeEffect until RemoveEffect takes it out; UpdateEffect
            /// walks this list on each call.
            /// </summary>
            static private List<Effect> m_effectList = new List<Effect>();

            static public GameObject GetObject(string sPath)
            {
                // A cached entry that compares equal to null has been destroyed by Unity; it is
                // removed and the scene is searched again for a live object at the path.
                if (m_dicGameObject.ContainsKey(sPath))
                {
                    if (m_dicGameObject[sPath] != null)
                    {
                        return m_dicGameObject[sPath];
                    }
                    else
                    {
                        m_dicGameObject.Remove(sPath);
                        return GetObject(sPath);
                    }
                }
                else
                {
                    // A failed search is not cached, so a later call searches the scene again.
                    GameObject obj = GameObject.Find(sPath);
                    if (obj != null) m_dicGameObject.Add(sPath, obj);
                    return obj;
                }
            }
            public static void AddObject(string sname, GameObject obj)
            {
                // The first object registered under a name is kept; a later object with the same
                // name is only logged, and a null object is ignored without a log.
                if (m_dicGameObject.Keys.Contains(sname))
                {
                    Debug.Log("same key exists:" + sname);
                }
                else
                {
                if (obj != null) m_dicGameObject.Add(sname, obj);
                }
            }

            /// <summary>
            /// Nothing is created when no template is found; lifetime defaults to 30 and is passed
            /// to EffectObj unchanged.
            /// </summary>
            public static void MakeEffect(string sPath, Vector3 pos, int lifetime = 30)
            {

                GameObject basePattern = GetObject(sPath);
                if (basePattern != null)
                {
                    GameObject obj = CommonFunctions.Instantiate2(basePattern, pos, Quaternion.identity);
                    m_effectList.Add(new EffectObj(obj, lifetime));

                }
            }
            /// <summary>
            /// Must be called repeatedly (for example once per frame) for the effects to advance.
            /// </summary>
            public static void UpdateEffect()
            {
                if (m_effectList.Count > 0)
                {
                    m_effectList.ForEach(eff => eff.Move());
                }
            }
            public static void RemoveEffect(EffectObj obj)
            {
                m_effectList.Remove(obj);
            }

            /// <summary>
            /// Scales every particle size measure, and the transform, by dwSize: with dwSize 2,
            /// startSize 0.5 becomes 1 and a localScale of (1,1,1) becomes (2,2,2). A lifeTime of 0
            /// or less leaves the clone alive until something else destroys it.
            /// </summary>
            public static GameObject MakeEffect3D(string sName,Mas mas,  float dwSize, Vector3 rotation, float lifeTime, float height, bool isLoop, Color color)
            {
                GameObject basePattern = ObjectManager.GetObject(sName);
                Vector3 pos = mas.NaturalPos;
                GameObject child = CommonFunctions.Instantiate2(basePattern, pos, Quaternion.Euler(rotation));
                List<ParticleSystem> parts = child.GetComponentsInChildren<ParticleSystem>().ToList();
                List<ParticleSystemRenderer> renderers = child.GetComponentsInChildren<ParticleSystemRenderer>().ToList();
                List<ParticleEmitter> emitters = child.GetComponentsInChildren<ParticleEmitter>().ToList();

                renderers.ForEach(ren => ren.maxParticleSize *= dwSize);
                parts.ForEach(part => {
                    ParticleEmitter part2 = part.GetComponent<ParticleEmitter>();
                    if (part2 != null) {
                        part2.minSize *= dwSize;
                        part2.maxSize *= dwSize;
                    }
                    part.loop = isLoop;
                    part.startSize *= dwSize;
                    part.startColor = color;
                });
                emitters.ForEach(emitter => { emitter.minSize *= dwSize; emitter.maxSize *= dwSize; });
                child.transform.localScale *= dwSize;

                if (lifeTime>0) GameObject.Destroy(child, lifeTime);
                // Layer 8 is set on the clone and its direct children only; grandchildren keep the
                // template's layer.
                child.layer = 8;
                for (int i = 0; i < child.transform.childCount; i++)
                {
                    child.transform.GetChild(i).gameObject.layer = 8;
                }
                return child;
            }
            /// <summary>
            /// The clone's position is the Mas's NaturalPos raised by yplus, and it is turned 180
            /// degrees about Y. With a parentFolderName, it is parented under that folder inside
            /// MapObject.
            /// </summary>
            public static GameObject CreateObject(string sPath, Mas mas, float yplus, string parentFolderName = null)
            {
                GameObject baseCollider = null;
                if (!string.IsNullOrEmpty(parentFolderName))
                {
                    baseCollider = GetObject("MapObject/" + parentFolderName);
                    if (baseCollider == null) {
                        // Creates the folder by cloning the EmptyFolder object and placing it
                        // under MapObject, so the "MapObject/" + name path finds it on later
                        // calls.
                        GameObject pattern = GameObject.Find("EmptyFolder");
                        baseCollider = GameObject.Instantiate<GameObject>(pattern);
                        baseCollider.name = parentFolderName;
                        baseCollider.transform.parent = GetObject("MapObject").transform;
                    }
                }

                GameObject obj = GetObject(sPath);
                if (obj != null)
                {
                    Vector3 vec1 = mas.NaturalPos;
                    vec1.y += yplus;
                    GameObject child = CommonFunctions.Instantiate2(obj, vec1, Quaternion.identity);
                    child.transform.Rotate(new Vector3(0, 180, 0));
                    child.name = sPath;
                    if (baseCollider != null) child.transform.parent = baseCollider.transform;
                    return child;
                }
                else
                {
                    // No template exists, so the texture folder is taken from the text before the
                    // first underscore: sPath "abc_1" loads "作物/abc/abc_1".
                    string[] split = sPath.Split('_');
                    string fileName = split[0];
                    obj = GetObject("BasePlane");

                    Vector3 vec1 = mas.NaturalPos;
                    vec1.y += yplus;
                    GameObject child = CommonFunctions.Instantiate2(obj, vec1, Quaternion.identity);
                    child.transform.Rotate(new Vector3(0, 180, 0));

                    Material mat = (Material)GameObject.Instantiate(obj.GetComponent<Renderer>().material);
                    mat.mainTexture = (Texture)TextureManager.GetTexture("作物/" + fileName + "/" + sPath);
                    child.GetComponent<Renderer>().material = mat;
                    child.name = sPath;

                    if (mat.mainTexture != null)
                    {
                        // The plane is sized from the texture in tenths of pixels: a 640×480
                        // texture gives X scale 64 and Z scale 48, with Y unchanged.
                        child.transform.localScale = new Vector3(mat.mainTexture.width / 10f, child.transform.localScale.y, mat.mainTexture.height / 10f);
                        // It is registered before being deactivated, because GameObject.Find would
                        // not return it once inactive; the recursive call then finds it in the
                        // cache and clones it.
                        AddObject(sPath, child);
                        child.SetActiveRecursively(false);
                    }
                    else
                    {
                        // Without a texture the plane is neither registered nor deactivated before
                        // the recursive call.
                        Debug.Log("no texture." + sPath);

                    }
                    return ObjectManager.CreateObject(sPath, mas,yplus,parentFolderName);
                }
            }


        }
}
