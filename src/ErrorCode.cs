/*
 * Five integer error-code constants numbered consecutively from 34000 to 34004 for callers to
 * compare against.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.Mgrs.Log;
using U2D.Util;

public class ErrorCode
{
	public const int CANNT_GET_SERVER_LIST = 34000;
	public const int PLAYER_NUM_OVERRUN = 34001;
	public const int CANNT_CONNECT_AAA = 34002;
	public const int CANNT_CONNECT_GS1 = 34003;
	public const int CANNT_CONNECT_GS2 = 34004;
}
