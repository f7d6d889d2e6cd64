/*
 * Forms a tree of elements, each holding a kind value, an attribute map and a child collection,
 * plus links to a parent, an owner and a ParseContext3. AddChild wires a child in by setting its
 * owner, context and parent, and the context is pushed down through the child's whole subtree. A
 * locked flag makes AddChild and SetAttribute throw, and SetLockedRecursive applies that flag to a
 * subtree. GetText and ToTreeString walk the children recursively to build concatenated text or an
 * indented outline.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;



internal abstract class ElementBase2
{
	public String label;

	protected RtfSectionContext kind = RtfSectionContext.const_5;

	private AttributeMap attributes = new AttributeMap();

	private ColumnCollection2 children = new ColumnCollection2();

	[NonSerialized]
	internal int index = -1;

	private ElementBase2 parent;

	private ParseContext3 context;

	private ElementBase2 owner;

	private bool locked;

	protected ElementBase2()
	{
	}

	[SpecialName]
	public RtfSectionContext GetKind()
	{
		 return kind;
	}

	[SpecialName]
	public void SetKind(RtfSectionContext value)
	{
		 kind = value;
	}

	[SpecialName]
	public AttributeMap GetAttributes()
	{
		return attributes;
	}

	[SpecialName]
	public void SetAttributes(AttributeMap value)
	{
		attributes = value;
	}

	public bool HasAttribute(String name)
	{
		return attributes.method_8(name);
	}

	public int GetAttributeInt(String name, int defaultValue)
	{
		// Returns defaultValue when method_8 reports the name absent, so method_1 is only reached
		// for a name that is present.
		if (!attributes.method_8(name))
		{
			return defaultValue;
		}
		return attributes.method_1(name);
	}

	[SpecialName]
	public ColumnCollection2 GetChildren()
	{
		return children;
	}

	[SpecialName]
	public ElementBase2 GetLastChild()
	{
		// A null or empty child collection yields null; otherwise the element at Count - 1 is
		// fetched through method_0.
		if (!(GetChildren() == null))
		{
			if (GetChildren().Count == 0)
			{
				return null;
			}
			return GetChildren().method_0(GetChildren().Count - 1);
		}
		return null;
	}

	[SpecialName]
	public ElementBase2 GetParent()
	{
		return parent;
	}

	[SpecialName]
	public void SetParent(ElementBase2 value)
	{
		parent = value;
	}

	[SpecialName]
	public ParseContext3 GetContext()
	{
		 return context;
	}

	[SpecialName]
	public void SetContext(ParseContext3 value)
	{
		context = value;
		// Recursing keeps a whole subtree on one context, so setting it at a root reaches every
		// descendant.
		foreach (ElementBase2 child in GetChildren())
		{
			child.SetContext(value);
		}
	}

	public int AddChild(ElementBase2 child)
	{
		// The lock check runs first, so a locked element is left unchanged and the child is not
		// relinked.
		CheckNotLocked();
		child.owner = this;
		child.SetContext(context);
		child.SetParent(this);
		return children.method_2(child);
	}

	public void SetAttribute(String name, int value)
	{
		CheckNotLocked();
		attributes.method_2(name, value);
	}

	[SpecialName]
	public ElementBase2 GetOwner()
	{
		 return owner;
	}

	[SpecialName]
	public virtual String GetText()
	{
		// A leaf with no children yields an empty string; subclasses override this to supply their
		// own text.
		StringBuilder stringBuilder = new StringBuilder();
		if (children != null)
		{
			foreach (ElementBase2 child in children)
			{
				stringBuilder.Append(child.GetText());
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Only AddChild and SetAttribute call this; the plain setters change state even when locked.
	/// </summary>
	private void CheckNotLocked()
	{
		if (locked)
		{
			throw new System.InvalidOperationException("Element locked");
		}
	}

	[SpecialName]
	public bool IsLocked()
	{
		 return locked;
	}

	[SpecialName]
	public void SetLocked(bool value)
	{
		 locked = value;
	}

	public void SetLockedRecursive(bool value)
	{
		locked = value;
		if (children == null)
		{
			return;
		}
		foreach (ElementBase2 child in children)
		{
			child.SetLockedRecursive(value);
		}
	}

	public void PrintTree()
	{
		System.Console.WriteLine(ToTreeString());
	}

	public virtual String ToTreeString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(ToString());
		AppendTree(GetChildren(), stringBuilder, 1);
		return stringBuilder.ToString();
	}

	protected void AppendTree(ColumnCollection2 elements, StringBuilder builder, int depth)
	{
		foreach (ElementBase2 child in elements)
		{
			builder.Append(Environment.NewLine);
			// Indents four spaces per level: children of the root get 4 spaces and grandchildren
			// get 8.
			builder.Append(new String(' ', depth * 4));
			builder.Append(child.ToString());
			AppendTree(child.GetChildren(), builder, depth + 1);
		}
	}
}
