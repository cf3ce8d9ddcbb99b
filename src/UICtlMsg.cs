/*
 * Extends the framework's UICtlMsg with this game's control message codes, starting at 3000. Each
 * prefix has its own block of a hundred, from FD in the 3000s to LD in the 3900s, and every code
 * here is distinct.
 */
using U2D.ViewModel.Dlgs.Ctrls;

public class UICtlMsg : U2D.ViewModel.Dlgs.Ctrls.UICtlMsg
{
	public const int FD_SET_COMBAT_RESULT = 3000;

	public const int FD_GET_SHOWPLAYER = 3001;

	public const int FD_GET_DELAY_ATTACK_END = 3002;

	public const int RD_GETCHESSBOARD_CENTER = 3100;

	public const int RD_GETRUNE = 3101;

	public const int RD_GETRUNE_BY_XY = 3102;

	public const int DLGS_ONDRAG = 3200;

	public const int DLGS_ONDROP = 3201;

	public const int DLGS_ONCLICK = 3202;

	public const int DLGS_MOUSEMOVE = 3203;

	public const int DLGS_MOUSELEAVE = 3204;

	public const int GAD_SETOWNER = 3300;

	public const int GAD_SETGENERAL = 3301;

	public const int GIF_SETINFO = 3400;

	public const int GL_GET_BTN_NAME = 3500;

	/// <summary>
	/// The GS block starts at 3601; 3600 is not defined here.
	/// </summary>
	public const int GS_GET_VICE = 3601;

	public const int GX_GET_PREOB_GAMEOBJECT = 3700;

	public const int GX_SET_PREOB_GAMEOBJECT = 3701;

	public const int GX_CREATE_PREOBPOOL = 3702;

	public const int GX_REMOVE_PREOBPOOL = 3703;

	public const int GX_ISHAVE_PREOBPOOL = 3704;

	public const int BD_GET_FINISH_BTN_NAME = 3800;

	public const int LD_GET_LOTTERY_FLAG = 3900;
}
