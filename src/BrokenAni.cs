/*
 * An ExecuteNode subclass with no members of its own.
 */
using tk2dxNS;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

class BrokenAni : ExecuteNode
{
   
}
