/*
 * Stores a text block's left, top, right and bottom values, its indent, spacing, alignment and
 * visibility, and an untyped list of child objects. The copy constructor clones the layout values
 * and links back to the original through source. Visitor dispatch hands the block to a
 * BlockVisitor, and ToString joins the children's text.
 */
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextBlock : TextElement
{
	private float left;

	private float top;

	private float right;

	private float bottom;

	private float indent;

	private float spacing;

	internal TextBlock source;

	internal bool isVisible = true;

	private HorizontalAlignmentEnum alignment;

	private ArrayList children = new ArrayList();

	public TextBlock()
	{
	}

	/// <summary>
	/// Copies layout and visibility but not alignment or children, so the copy starts with the
	/// default alignment and an empty list; source keeps a reference to the original.
	/// </summary>
	public TextBlock(TextBlock other)
	{
		left = other.left;
		top = other.top;
		right = other.right;
		bottom = other.bottom;
		indent = other.GetIndent();
		spacing = other.spacing;
		isVisible = other.isVisible;
		source = other;
	}

	public float GetLeft()
	{
		return left;
	}

	public void SetLeft(float value)
	{
		left = value;
	}

	public float GetTop()
	{
		return top;
	}

	public void SetTop(float value)
	{
		top = value;
	}

	public float GetRight()
	{
		return right;
	}

	public void SetRight(float value)
	{
		right = value;
	}

	public float GetBottom()
	{
		return bottom;
	}

	public void SetBottom(float value)
	{
		bottom = value;
	}

	public float GetIndent()
	{
		return indent;
	}

	public void SetIndent(float value)
	{
		indent = value;
	}

	public float GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(float value)
	{
		if (value < 0f)
		{
			// Negative spacing is clamped to zero, so -3 is stored as 0.
			spacing = 0f;
			return;
		}
		spacing = value;
	}

	public HorizontalAlignmentEnum GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(HorizontalAlignmentEnum value)
	{
		alignment = value;
	}

	public ArrayList GetChildren()
	{
		return children;
	}

	public void __n5feceb66ffc86f38d952786c(BlockVisitor visitor)
	{
		// Double dispatch: passes this block to the visitor's method of the same name.
		visitor.__n5feceb66ffc86f38d952786c(this);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Appends each child's ToString in list order; a block with no children yields an empty
		// string.
		foreach (object current in GetChildren())
		{
			stringBuilder.Append(current.ToString());
		}
		return stringBuilder.ToString();
	}
}
