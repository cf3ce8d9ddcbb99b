using UnityEngine;
using U2D.Mgrs.SDK;
using U2D.Util;
using U2D.UI;
using U2D.Mgrs;
using U2D.DesignPattern;
using Cyrivan.Game;
using Datas.Card.Save;
using Datas.Player;

/// <summary>
/// Empty MonoBehaviour with no members.
/// </summary>
public class IosSDK : MonoBehaviour
{
}
