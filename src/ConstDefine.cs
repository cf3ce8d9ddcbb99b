/// <summary>
/// 对话框名。
/// </summary>
public class ConstDefine
{
    /// <summary>
    /// Each value repeats its constant's name in PascalCase, as a dialog name.
    /// </summary>
    public const string GENERAL_LIST_DLG = "GeneralListDlg";
    public const string GENERAL_STRENGTH_DLG = "GeneralStrengthDlg";
}
