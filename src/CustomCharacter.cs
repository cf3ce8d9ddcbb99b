/*
 * Keeps a static registry that maps integer ids to character sprites. Assigning a non-negative
 * gameId registers the instance under that id, replacing any earlier entry, and GetCustomCharacter
 * looks it up. Destroy and the OnDestroy hook both remove the entry before passing teardown on to
 * the base sprite.
 */
using System.Collections.Generic;

public class CustomCharacter : CustomSprite
{
    int _gameId;

    public CustomCharacter()
	{
	}

    public int gameId
    {
        set
        {
            _gameId = value;
            if (_gameId >= 0)
            {
                RegisterCustomCharacter(_gameId, this);
            }
            else
            {
                UnregisterCustomCharacter(_gameId);
            }
        }
        get
        {
            return _gameId;
        }
    }

    #region CustomCharacter管理

    /// <summary>
    /// Shared by CustomCharacter and every subclass, so an id maps to at most one instance and the
    /// last registration wins.
    /// </summary>
    static Dictionary<int, CustomCharacter> dict = new Dictionary<int, CustomCharacter>();

    public static CustomCharacter GetCustomCharacter(int id)
    {
        CustomCharacter customCharacter;

        if (dict.TryGetValue(id, out customCharacter))
        {
            return customCharacter;
        }

        return null;
    }

    public static void RegisterCustomCharacter(int id, CustomCharacter Character)
    {
        if (dict.ContainsKey(id))
        {
            dict[id] = Character;
        }
        else
        {
            dict.Add(id, Character);
        }
    }

    public static void UnregisterCustomCharacter(int id)
    {
        if (dict.ContainsKey(id))
        {
            dict.Remove(id);
        }
    }
    #endregion

    public override void Destroy()
    {
        // Unregistering reads gameId, so it must run before _gameId is reset to 0.
        UnregisterCustomCharacter(gameId);
        _gameId = 0;

        base.Destroy();
    }

    /// <summary>
    /// Runs when the engine destroys the object, so the registry entry is removed even if Destroy
    /// was never called.
    /// </summary>
    protected void OnDestroy()
    {
        UnregisterCustomCharacter(gameId);
        base.OnDestroy();
    }

    public override U2DActionController GetActionController()
    {
        // Yields null when the attached controller is not a RuneAction, because as returns null on
        // a failed cast.
        return Controller(typeof(RuneAction)) as RuneAction;
    }
}
