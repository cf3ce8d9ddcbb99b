/*
 * An ExecuteNode subclass that adds nothing to the base node's behaviour.
 */
using UnityEngine;
public class AnimationNode : ExecuteNode
{
    public AnimationNode() 
    {

    }
}
