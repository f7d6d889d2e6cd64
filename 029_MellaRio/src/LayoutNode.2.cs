/*
 * Holds one tree node with a value, a caption, visible, modal and locked flags, a fixed parent and
 * its own child collection. The child collection is created with this node as its owner.
 */
using System.Drawing.Drawing2D;

internal partial class LayoutNode : CellValue2
{
	private object data;

	private bool visible;

	private string text;

	private NodeCollection nodes;

	private LayoutNode parent;

	private bool modal;

	private bool locked;

	internal LayoutNode(LayoutNode parent, object data)
	{
		this.parent = parent;
		this.data = data;
		nodes = new NodeCollection(this);
		visible = true;
		// The caption starts as an empty string, so readers never see null unless null is
		// assigned.
		text = "";
		Modal = false;
		Locked = false;
	}

	public object Value
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public INodeCollection Nodes
	{
		get
		{
			return nodes;
		}
	}

	public CellValue2 Parent
	{
		get
		{
			return parent;
		}
	}

	public bool Modal
	{
		get
		{
			return modal;
		}
		set
		{
			modal = value;
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	/// <summary>
	/// Makes a shallow copy that has the same parent and Value. It gets a new, empty child
	/// collection. Locked is not carried over, so the copy starts unlocked.
	/// </summary>
	internal LayoutNode CreateCopy()
	{
		LayoutNode copy = new LayoutNode(parent, Value);
		copy.Visible = Visible;
		copy.Text = Text;
		copy.Modal = Modal;
		return copy;
	}
}
