/// <summary>
/// Names of the dialogs the guides address.
/// </summary>
public class DlgName
{
    public const string MainDlg = "MainDlg";
    public const string GuideClickDlg = "GuideClickDlg";
    public const string SystemMessageDlg = "SystemMessageDlg";
    public const string CheckpointDlg = "CheckpointDlg";
    public const string GuideCheckpointDlg = "GuideCheckpointDlg";
    public const string EnterCombatDlg = "EnterCombatDlg";
}
