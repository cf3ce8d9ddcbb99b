/*
 * Keeps a static id-to-rune registry that works the same way as the character registry. Setting a
 * non-negative gameId registers the rune, replacing any earlier entry. Destroy and OnDestroy
 * remove the entry before the base sprite's teardown runs.
 */
using System.Collections.Generic;

public class CustomRune : CustomSprite
{
    int _gameId;

    public CustomRune()
    {
    }

    public int gameId
    {
        set
        {
            _gameId = value;
            if (_gameId >= 0)
            {
                RegisterCustomRune(_gameId, this);
            }
            else
            {
                UnregisterCustomRune(_gameId);
            }
        }
        get
        {
            return _gameId;
        }
    }

    #region CustomRune管理

    /// <summary>
    /// Kept apart from the CustomCharacter registry, so a rune and a character may hold the same
    /// id.
    /// </summary>
    static Dictionary<int, CustomRune> dict = new Dictionary<int, CustomRune>();

    public static CustomRune GetCustomRune(int id)
    {
        CustomRune customRune;
        if (dict.TryGetValue(id, out customRune))
        {
            return customRune;
        }

        return null;
    }

    public static void RegisterCustomRune(int id, CustomRune rune)
    {
        if (dict.ContainsKey(id))
        {
            // When the id is already registered, the new rune overwrites the old entry instead of
            // throwing.
            dict[id] = rune;
        }
        else
        {
            dict.Add(id, rune);
        }
    }

    public static void UnregisterCustomRune(int id)
    {
        if (dict.ContainsKey(id))
        {
            dict.Remove(id);
        }
    }
    #endregion

    public override void Destroy()
    {
        // Must come before the reset below, because it reads gameId to find the entry.
        UnregisterCustomRune(gameId);
        _gameId = 0;

        base.Destroy();
    }

    protected void OnDestroy()
    {
        UnregisterCustomRune(gameId);
        base.OnDestroy();
    }
}
