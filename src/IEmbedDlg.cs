/// <summary>
/// Internal dialog contract with one settable IsFinish flag.
/// </summary>
interface IEmbedDlg
{
    bool IsFinish
    {
        get;
        set;
    }
}
