// Replacement for the 2D Toolkit (tk2d), which can't be had: small working classes with the members the
// game's scripts call. The art is missing, so a sprite collection gives a blank placeholder definition
// for any name it does not hold yet. tk2dUIItem.Press/Release/Click are the host's way to touch an item.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    static tk2dSpriteCollectionData s_default;
    public List<string> spriteNames = new List<string> { string.Empty };

    /// <summary>The collection of sprites that were given none.</summary>
    internal static tk2dSpriteCollectionData Default { get { return s_default ?? (s_default = new tk2dSpriteCollectionData()); } }

    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id >= 0) return id;
        spriteNames.Add(name);
        return spriteNames.Count - 1;
    }

    public tk2dSpriteDefinition GetDefinition(int id)
    {
        return new tk2dSpriteDefinition { name = id >= 0 && id < spriteNames.Count ? spriteNames[id] : string.Empty };
    }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] Color m_color = Color.white;
    [SerializeField] tk2dSpriteCollectionData m_collection;
    [SerializeField] int m_spriteId;

    public Color color { get { return m_color; } set { m_color = value; } }
    public tk2dSpriteCollectionData Collection
    {
        get { return m_collection ?? (m_collection = tk2dSpriteCollectionData.Default); }
    }
    public tk2dSpriteDefinition CurrentSprite { get { return Collection.GetDefinition(m_spriteId); } }
    public void SetSprite(int newSpriteId) { m_spriteId = newSpriteId; }
    public bool SetSprite(string spriteName)
    {
        SetSprite(Collection.GetSpriteIdByName(spriteName));
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 m_dimensions = new Vector2(50, 50);
    public Vector2 dimensions { get { return m_dimensions; } set { m_dimensions = value; } }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string m_text = string.Empty;
    [SerializeField] Color m_color = Color.white;
    public string text { get { return m_text; } set { m_text = value; } }
    public Color color { get { return m_color; } set { m_color = value; } }
}

/// <summary>A touchable item: reachable while its object is active and its collider, if any, enabled.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    bool m_pressed;

    bool Reachable { get { Collider c = GetComponent<Collider>(); return gameObject.activeInHierarchy && (c == null || c.enabled); } }

    /// <summary>Host: a finger goes down on the item.</summary>
    public bool Press()
    {
        if (!Reachable) return false;
        m_pressed = true;
        if (OnDown != null) OnDown();
        return true;
    }

    /// <summary>Host: the finger lifts; over the item that is a click.</summary>
    public void Release(bool overItem = true)
    {
        if (!m_pressed) return;
        m_pressed = false;
        if (OnUp != null) OnUp();
        if (overItem && Reachable && OnClick != null) OnClick();
        if (OnRelease != null) OnRelease();
    }

    /// <summary>Host: a press and a release on the item.</summary>
    public void Click() { if (Press()) Release(); }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

public class tk2dUITweenItem : tk2dUIBaseItemControl { }

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1, 1);
    /// <summary>The size the mask was last built at.</summary>
    public Vector2 builtSize { get; private set; }
    public void Build() { builtSize = size; }
}

/// <summary>The screen in world units, pixelsPerMeter pixels to a unit, centred on the camera.</summary>
public class tk2dCamera : MonoBehaviour
{
    public float pixelsPerMeter = 100f;
    public Rect ScreenExtents
    {
        get { return new Rect(-0.5f * Screen.width / pixelsPerMeter, -0.5f * Screen.height / pixelsPerMeter, Screen.width / pixelsPerMeter, Screen.height / pixelsPerMeter); }
    }
}
