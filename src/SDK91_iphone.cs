/*
 * A plain class with no members of its own.
 */
using U2D;
using UnityEngine;

public class SDK91_iphone
{

}
