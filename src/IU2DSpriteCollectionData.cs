/*
 * Sprite collection contract: a settable name, a read-only defaultClipName, and Vector2 size
 * lookups by sprite name.
 */
using UnityEngine;

public interface IU2DSpriteCollectionData
{
    string name
    {
        get;
        set;
    }

    string defaultClipName
    {
        get;
    }

    Vector2 GetSpriteSize(string name);

    Vector2 GetSpriteImageSize(string name);
}
