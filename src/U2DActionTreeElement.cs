using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An element of an action tree.
/// </summary>
public class U2DActionTreeElement
{
	/// <summary>
	/// Null for top-level elements; And then hands new siblings to the tree as extra roots.
	/// </summary>
	private U2DActionTreeElement parent;			/// Its parent element. Null if there is not one.
	private U2DActionTree _tree;					/// The tree it belongs to
	private string _name = string.Empty;			/// Name of the element
	/// <summary>
	/// -1 is the "never finishes" value that the name-only overloads pass.
	/// </summary>
	private float _duration = -1;					/// How long this element will wait for.
	private List<U2DActionTreeElement> _children = new List<U2DActionTreeElement>();	/// List of the children of this element.

	/// <summary>
	/// Initializes a new instance of the <see cref="U2DActionTreeElement"/> class.
	/// </summary>
	/// <param name='tree'>
	/// The tree this element belongs to.
	/// </param>
	/// <param name='parent'>
	/// The element that will be the parent of this new element.
	/// </param>
	/// <param name='name'>
	/// The name of the new element.
	/// </param>
	/// <param name='duration'>
	/// The amount of time that this new element will wait for.
	/// </param>
	public U2DActionTreeElement(U2DActionTree tree, U2DActionTreeElement parent, string name, float duration)
	{
		this._name = name;
		this._duration = duration;

		this.parent = parent;
		// The constructor only registers the element with the tree; linking it into a parent's
		// children is left to And and FollowedBy.
		this._tree = tree;

		// add this element to the tree so that we can store all elements
		tree.AddElement(this);
	}

	/// The name of this lement.
	public string name
	{
		get
		{
			return this._name;
		}
	}

	/// How long this element will wait for. -1 means this element will never finish.
	public float duration
	{
		get
		{
			return this._duration;
		}
	}

	/// The tree this element belongs to.
	public U2DActionTree tree
	{
		get
		{
			return this._tree;
		}
	}

	/// Children of this element.
	public List<U2DActionTreeElement> children
	{
		get
		{
			return this._children;
		}
	}

	/// <summary>
	/// Adds another element as a sibling of this element, as if running in Parallel to this element.
	/// </summary>
	/// <returns>
	/// The new element.
	/// </returns>
	/// <param name='name'>
	/// The name of the element added.
	/// </param>
	public U2DActionTreeElement And(string name, float duration)
	{
		// The sibling shares this element's parent, so it starts at the same point in the sequence
		// rather than after this element.
		U2DActionTreeElement element = new U2DActionTreeElement(this._tree, this.parent, name, duration);
		// A top-level element has no parent list to join, so the tree itself takes it as another
		// root.
		if(this.parent == null)
		{
			this._tree.Root(element);
		}
		else
		{
			this.parent._children.Add(element);
		}

		return element;
	}

	/// <summary>
	/// This element will be waited forever when it is executed. And it is unable to be finished unless you have quiry on it.
	/// </summary>
	public U2DActionTreeElement And(string name)
	{
		return this.And(name, -1);
	}

	/// <summary>
	/// Add a child to this element, but remains in current level.
	/// </summary>
	/// <returns>
	/// The created element.
	/// </returns>
	/// <param name='name'>
	/// The name of the element created.
	/// </param>
	/// <param name='duration'>
	/// The amount of time this element will wait to finish.
	/// </param>
	public U2DActionTreeElement FollowedBy(string name, float duration)
	{
		// Passing this as parent puts the new element one level down, so it runs after this one;
		// returning it lets calls chain.
		U2DActionTreeElement element = new U2DActionTreeElement(this._tree, this, name, duration);
		this._children.Add(element);
		return element;
	}

	/// <summary>
	/// This element will be waited forever when it is executed. And it is unable to be finished unless you have quiry on it.
	/// </summary>
	public U2DActionTreeElement FollowedBy(string name)
	{
		return this.FollowedBy(name, -1);
	}

	/// <summary>
	/// Waits for the specified time/
	/// </summary>
	/// <param name='duration'>
	/// How long it will wait.
	/// </param>
	public U2DActionTreeElement Wait(float duration)
	{
		// A wait is an ordinary child named "Wait" that only carries the duration.
		return this.FollowedBy("Wait", duration);
	}

	/// <summary>
	/// Call it to destroy.
	/// </summary>
	public U2DActionTreeElement Destroy()
	{
		// Destroy is a child with duration -1, so it never finishes on its own.
		return this.FollowedBy("Destroy");
	}
}
