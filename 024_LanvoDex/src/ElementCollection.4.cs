/*
 * Keeps a table that maps line boxes to integers inside an element that draws nothing and reports
 * fixed neutral values for its layout and text properties. Callers fill the table through AddEntry
 * and read it through Entries or by enumerating the element, while the element's own enumerator
 * members throw instead of stepping.
 */
#region Using Directives

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

#endregion

internal class ElementCollection : Element, IEnumerable, IEnumerator
{
	/// <summary>
	/// Created once in the constructor and never replaced, so Entries always hands out the same
	/// table.
	/// </summary>
	private Hashtable entries;
	private EffectTarget context;
	private RectangleF bounds;

	internal ElementCollection()
	{
		entries = new Hashtable();
		context = new EffectTarget();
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
		set
		{
		}
	}

	internal override string Title
	{
		get
		{
			return "";
		}
	}

	internal override RectangleF DefaultBounds
	{
		get
		{
			return Rectangle.Empty;
		}
	}

	internal override float Padding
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
			RectangleF area = Bounds;
			// Adds half the width and height to the top-left corner: bounds at (10, 20) sized 40
			// by 60 give (30, 50).
			return new PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Indent
	{
		get
		{
			return 0f;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
	}

	internal override string Text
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
	/// Returns the Hashtable's enumerator, so foreach yields DictionaryEntry pairs of line box and
	/// value in no set order; iterate this way, since MoveNext, Reset and Current throw.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return Entries.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Draw(Canvas canvas)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException for a line box already present and
	/// ArgumentNullException for a null one.
	/// </summary>
	internal void AddEntry(LineBox lineBox, int value)
	{
		Entries.Add(lineBox, value);
	}

	internal EffectTarget Context
	{
		get
		{
			return context;
		}
		set
		{
			context = value;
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
			throw new InvalidOperationException("");
		}
	}

	internal override float Margin
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsLocked
	{
		get
		{
			return false;
		}
	}

	internal Hashtable Entries
	{
		get
		{
			return entries;
		}
	}
}
