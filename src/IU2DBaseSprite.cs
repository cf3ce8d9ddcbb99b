/*
 * Declares the common surface of a 2D sprite using UnityEngine types: enable and visibility flags,
 * depth, size, position, alpha, color, flipping, layer, the sprite collection and parenting. The
 * sprite is assigned through SetSprite, and U2DController instances can be attached to it.
 */
using UnityEngine;

public interface IU2DBaseSprite
{
    bool spriteEnable
    {
        get;
        set;
    }

    bool visible
    {
        get;
        set;
    }

    float depth
    {
        get;
        set;
    }

    string name
    {
        get;
        set;
    }

    Vector2 size
    {
        get;
        set;
    }

    /// <summary>
    /// Only a getter, unlike the settable size.
    /// </summary>
    Vector2 imageSize
    {
        get;
    }

    Vector2 position
    {
        get;
        set;
    }

    float alpha
    {
        get;
        set;
    }

    Color color
    {
        get;
        set;
    }

    U2DSpriteCollectionData Collection
    {
        get;
        set;
    }

    bool flipHorizontal
    {
        get;
        set;
    }

    bool flipVertical
    {
        get;
        set;
    }

    string layerName
    {
        get;
        set;
    }

    int layer
    {
        get;
        set;
    }

    /// <summary>
    /// The four ChildOf overloads take a Component, a Transform, a GameObject, or no parent
    /// argument at all.
    /// </summary>
    void ChildOf(Component parent);

    void ChildOf(Transform parent);

    void ChildOf(GameObject parent);

    void ChildOf();

    void SetSprite(U2DSpriteCollectionData data, string spriteName);

    void SetSprite(U2DSpriteCollectionData data);

    void AddController(U2DController c);

	void MakePixelPerfect();
}
