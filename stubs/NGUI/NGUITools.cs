// Stand-in for NGUI 3.x's NGUITools (no engine here): adding child widgets and destroying children.
using UnityEngine;

public static class NGUITools
{
    // A new active child object, named after the component type, holding a T.
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent is not null)
        {
            go.layer = parent.layer;
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        return go.AddComponent<T>();
    }

    // depth int.MaxValue puts the sprite above every widget already under go.
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
    {
        int next = 0;
        if (depth == int.MaxValue && go is not null)
            foreach (var w in go.GetComponentsInChildren<UIWidget>()) next = System.Math.Max(next, w.depth + 1);
        var sprite = AddChild<UISprite>(go);
        sprite.depth = depth == int.MaxValue ? next : depth;
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static void DestroyChildren(this Transform t)
    {
        for (int i = 0; i < t.childCount; i++) Object.Destroy(t.GetChild(i).gameObject);
    }
}
