/// <summary>
/// 对话框名。
/// </summary>
public class DlgConsts
{
    public const string sFarmDlg = "FarmDlg";
}
