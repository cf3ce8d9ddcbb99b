/// <summary>
/// Adds animation playback to IU2DBaseSprite and IU2DSprite: a U2DSpriteAnimation Library,
/// playAutomatically and Paused flags, Reset, Pause and Resume, and Play or PlayFromFrame taking no
/// clip, a clip name, or a tk2dSpriteAnimationClip.
/// </summary>
public interface IU2DAnimatedSprite : IU2DBaseSprite, IU2DSprite
{
    U2DSpriteAnimation Library
    {
        get;
        set;
    }

    bool playAutomatically
    {
        get;
        set;
    }

    bool Paused
    {
        get;
        set;
    }

    void Reset();

    void Play();

    void Play(string name);

    void Play(tk2dSpriteAnimationClip clip);

    void PlayFromFrame(int frame);

    void PlayFromFrame(string name, int frame);

    void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame);

    void Pause();

    void Resume();
}
