/*
 * Base page element that keeps a rectangle for its geometry and a hashtable of attributes, while
 * its text and font properties return fixed neutral values. Enumerating it walks the attributes
 * hashtable, because GetEnumerator hands out that table's own enumerator. The element's own
 * IEnumerator members throw InvalidOperationException. The explicit interface members cast to
 * IPageElement so that both paths reach the same overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageBxBase : IPageElement, IEnumerable, IEnumerator
{
	private Hashtable attributes;

	private Border borderAttribute;

	/// <summary>
	/// Holds both position and size; Location reads and writes this field, and Bounds returns a
	/// copy of it.
	/// </summary>
	protected RectangleF rect;

	internal PageBxBase()
	{
		this.attributes = new Hashtable();
		this.borderAttribute = new Border();
		// Starts empty, so Bounds, Location and Center are all zero until a location is set.
		this.rect = RectangleF.Empty;
	}

	internal override PointF Location
	{
		get
		{
			return this.rect.Location;
		}
		set
		{
			// Writes into the field itself, so the size is kept and only the origin moves.
			this.rect.Location = value;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.rect;
		}
	}

	internal override string Text
	{
		get
		{
			return "";
		}
	}

	internal override float CharSpacing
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
			RectangleF rectangleF = this.Bounds;
			// Midpoint of the bounds, for example X 10 and width 20 give a centre X of 20.
			return new PointF(rectangleF.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
		}
	}

	internal override float FontSize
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

	internal override string FontName
	{
		get
		{
			return "";
		}
	}

	internal override float HorizontalScale
	{
		get
		{
			return 1f;
		}
	}

	public override IEnumerator GetEnumerator()
	{
		// Yields the attribute entries, not child elements.
		return this.Attributes.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IPageElement)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		int key = 17;
		// Stepping the element itself is not supported; callers must enumerate through
		// GetEnumerator.
		throw new InvalidOperationException(PdfNamedAction.GetResInfo("", key));
	}

	bool IEnumerator.MoveNext()
	{
		return ((IPageElement)this).MoveNext();
	}

	public override void Reset()
	{
		int key = 6;
		throw new InvalidOperationException(PdfNamedAction.GetResInfo("", key));
	}

	void IEnumerator.Reset()
	{
		((IPageElement)this).Reset();
	}

	internal override void Accept(ContentNode node)
	{
	}

	internal void SetAttribute(ElementAttribute attribute, int intValue)
	{
		// Hashtable.Add throws ArgumentException when the same attribute is set twice, so each
		// attribute can be set only once per element.
		this.Attributes.Add(attribute, intValue);
	}

	internal Border Border
	{
		get
		{
			return this.borderAttribute;
		}
		set
		{
			this.borderAttribute = value;
		}
	}

	internal override bool IsVertical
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
			int key = 12;
			throw new InvalidOperationException(PdfNamedAction.GetResInfo("", key));
		}
	}

	internal override float Rotation
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsHidden
	{
		get
		{
			return false;
		}
	}

	internal Hashtable Attributes
	{
		get
		{
			return this.attributes;
		}
	}
}
