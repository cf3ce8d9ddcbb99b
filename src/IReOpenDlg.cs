/// <summary>
/// Internal dialog contract exposing one settable IsClose flag.
/// </summary>
interface IReOpenDlg
{
    bool IsClose
    {
        get;
        set;
    }
}
