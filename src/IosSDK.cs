/*
 * A MonoBehaviour with no members of its own.
 */
using UnityEngine;
using U2D.Util;
using U2D.Mgrs;
using U2D.DesignPattern;

public class IosSDK : MonoBehaviour
{
}
