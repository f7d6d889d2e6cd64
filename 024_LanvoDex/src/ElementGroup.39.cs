/*
 * A grouping element that keeps ElementKey-to-integer entries in a hash table. Its style and
 * layout members return fixed neutral values, and only its position can change. Entries go in
 * through AddEntry and come out through GetEnumerator, while the group's own cursor members throw,
 * so callers must take an enumerator rather than step the group directly.
 */
using System;
using System.Collections;
using System.Drawing;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : Element, IEnumerable, IEnumerator
{
	private Hashtable lookup;

	private sprᯰ elements;

	/// <summary>
	/// Starts as RectangleF.Empty and only the Location setter changes it, so width and height stay
	/// zero and Center equals Location.
	/// </summary>
	private RectangleF bounds;

	internal ElementGroup()
	{
		lookup = new Hashtable();
		elements = new sprᯰ();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location
	{
		get
		{
			return bounds.Location;
		}
		set
		{
			bounds.Location = value;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal override string Label
	{
		get
		{
			return "";
		}
	}

	internal override float Spacing
	{
		get
		{
			return 0f;
		}
	}

	internal override PointF Center
	{
		get
		{
			RectangleF rectangleF = Bounds;
			return new PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Padding
	{
		get
		{
			return 0f;
		}
	}

	internal override PageFontStyle Style
	{
		get
		{
			return PageFontStyle.Undefined;
		}
	}

	internal override string Tag
	{
		get
		{
			return "";
		}
	}

	internal override float Scale
	{
		get
		{
			return 1f;
		}
	}

	/// <summary>
	/// Each call returns a fresh Hashtable enumerator yielding DictionaryEntry pairs in hash order;
	/// it is independent of the throwing MoveNext, Reset and Current below.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return Lookup.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((Element)this).GetEnumerator();
	}

	/// <summary>
	/// The explicit IEnumerator members forward here, so stepping the group itself always throws
	/// InvalidOperationException.
	/// </summary>
	public override bool MoveNext()
	{
		int num = 2;
		throw new InvalidOperationException("" + num);
	}

	bool IEnumerator.MoveNext()
	{
		return ((Element)this).MoveNext();
	}

	public override void Reset()
	{
		int num = 4;
		throw new InvalidOperationException("" + num);
	}

	void IEnumerator.Reset()
	{
		((Element)this).Reset();
	}

	internal override void AcceptVisitor(sprḼ visitor)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException for a key already present and ArgumentNullException
	/// for a null key.
	/// </summary>
	internal void AddEntry(ElementKey key, int value)
	{
		Lookup.Add(key, value);
	}

	internal sprᯰ Elements
	{
		get
		{
			return elements;
		}
		set
		{
			elements = value;
		}
	}

	internal override bool IsHidden
	{
		get
		{
			return false;
		}
	}

	public override object Current
	{
		get
		{
			int num = 13;
			throw new InvalidOperationException("" + num);
		}
	}

	internal override float Margin
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsBreak
	{
		get
		{
			return false;
		}
	}

	internal Hashtable Lookup
	{
		get
		{
			return lookup;
		}
	}
}
