/*
 * Builds a named tree of action elements: top-level elements go into a list, while a separate
 * case-insensitive dictionary lets elements be looked up by name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class U2DActionTree
{
    private string _name = string.Empty;

    private List<U2DActionTreeElement> root = new List<U2DActionTreeElement>();
    private Dictionary<string, U2DActionTreeElement> elements = new Dictionary<string, U2DActionTreeElement>();

    public U2DActionTree(string name)
    {
        this._name = name;
    }

    public U2DActionTree()
    {
    }

    public string name
    {
        get
        {
            return _name;
        }

    }

    public List<U2DActionTreeElement> rootElements
    {
        get
        {
            return root;
        }

    }

    public void SetName(string name)
    {
        this._name = name;
    }

    public U2DActionTreeElement Action(string name, float duration)
    {
        // Each call makes a new top-level element, built with a null second argument, and appends
        // it to the root list.
        var el = new U2DActionTreeElement(this, null, name, duration);
        root.Add(el);
        return el;
    }

    public U2DActionTreeElement Find(string elementName)
    {
        // A null elementName throws here; an unknown name returns null.
        elementName = elementName.ToLower();
        if (elements.ContainsKey(elementName))
        {
            return elements[elementName];
        }

        return null;
    }

    public void AddElement(U2DActionTreeElement el)
    {
        var name = el.name.ToLower();
        // The first element registered under a name wins; later ones with the same lower-cased
        // name are ignored.
        if (!elements.ContainsKey(name))
        {
            elements.Add(name, el);
        }
    }

    public U2DActionTreeElement Action(string name)
    {
        return this.Action(name, -1);
    }

    public U2DActionTreeElement Wait(float duration)
    {
        return this.Action("Wait", duration);
    }

    public void Root(U2DActionTreeElement el)
    {
        root.Add(el);
    }
}
