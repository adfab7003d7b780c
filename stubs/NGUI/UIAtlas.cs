// Stand-in for NGUI 3.x's UIAtlas, UISpriteData and BetterList (no engine here): an atlas is a list of named sprite sizes, no pixels.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList { get; set; } = new List<UISpriteData>();

    public BetterList<string> GetListOfSprites()
    {
        var names = new BetterList<string>();
        foreach (var s in spriteList) names.Add(s.name);
        return names;
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width, height;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class BetterList<T>
{
    readonly List<T> m_items = new List<T>();
    public int size { get { return m_items.Count; } }
    public T this[int i] { get { return m_items[i]; } set { m_items[i] = value; } }
    public void Add(T item) { m_items.Add(item); }
    public bool Contains(T item) { return m_items.Contains(item); }
}
