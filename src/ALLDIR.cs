/*
 * Integer codes for eight grid directions: straight directions use 0 to 3, diagonals 4 to 7.
 */
using tk2dRuntime;
using tk2dxNS;
using UnityEngine;

public class ALLDIR{

	public const  int TOPLEFT = 4;
	public const  int TOP = 0;
	public const  int TOPRIGHT = 5;
	public const  int LEFT = 1;

	public const  int RIGHT = 2;
	public const  int BOTTOMLEFT = 6;
	public const  int BOTTOM = 3;
	public const  int BOTTOMRIGHT = 7;


}
