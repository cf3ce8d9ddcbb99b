/*
 * Orders string keys by the size of their lists in dict, largest first; a key missing from dict
 * makes Compare throw KeyNotFoundException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectCountComparer : IComparer
{
    Dictionary<string, LinkedList<UnityEngine.Object>> dict;
    public ObjectCountComparer(Dictionary<string, LinkedList<UnityEngine.Object>> dict)
    {
        this.dict = dict;
    }
    #region IComparer implementation
    public int Compare(object x, object y)
    {
        // Counts of 5 and 2 give 3, so x sorts before y.
        int val = this.dict[(string)x].Count - this.dict[(string)y].Count;
        if(val > 0) { return -1; }
        if(val < 0) { return 1; }
        return 0;
    }
    #endregion
}
