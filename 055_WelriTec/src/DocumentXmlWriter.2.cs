/*
 * Writes a table's preferred width, its row alignment (with a right-to-left marker) and its
 * floating-table position as XML elements on the shared xmlWriter. Each method opens an element,
 * adds attributes and closes it. The four enum helpers are the exception: they only add one
 * attribute, so they depend on WriteTablePositioning having an element open. Every name and fixed
 * value comes from a BookmarkStart.b lookup. Measurements pass through FormatWholeNumber before
 * they are written.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;


internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Writes one width element whose attributes depend on the width type; a type not listed in the
	/// switch leaves the element with no attributes.
	/// </summary>
	private void WriteTableWidth(Table A_0)
	{
		int b = 14;
		this.xmlWriter.WriteStartElement(BookmarkStart.b("", b), BookmarkStart.b("", b));
		FtsWidth a = A_0.PreferredTableWidth.GetWidthType();
		switch (a)
		{
		case FtsWidth.None:
		case FtsWidth.Auto:
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), BookmarkStart.b("", b));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), BookmarkStart.b("", b));
			break;
		// The stored percentage is scaled by 50, so 100 becomes 5000 and 25 becomes 1250.
		case FtsWidth.Percentage:
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), FormatWholeNumber(A_0.PreferredTableWidth.GetWidthValue() * 50f));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), BookmarkStart.b("", b));
			break;
		// Point widths are written without scaling.
		case FtsWidth.Point:
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), FormatWholeNumber(A_0.PreferredTableWidth.GetWidthValue()));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", b), BookmarkStart.b("", b), BookmarkStart.b("", b));
			break;
		}
		this.xmlWriter.WriteEndElement();
	}
	private void WriteRowFormat(RowFormat A_0)
	{
		// A bidirectional row gets an extra empty element before the alignment element; otherwise
		// only the alignment element is written.
		if (A_0.Bidi)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			this.xmlWriter.WriteEndElement();
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			switch (A_0.HorizontalAlignment)
			{
			case RowAlignment.Center:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			case RowAlignment.Right:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			// Left and every other alignment value fall through to this default attribute.
			default:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			}
		}
		else
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			switch (A_0.HorizontalAlignment)
			{
			case RowAlignment.Center:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			case RowAlignment.Right:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			default:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
				break;
			}
		}
		// Closes the alignment element opened in whichever branch ran.
		this.xmlWriter.WriteEndElement();
	}
	/// <summary>
	/// Point values are multiplied by 20 before formatting, so 36 points becomes 720.
	/// </summary>
	private void WriteTablePositioning(RowFormat.TablePositioning A_0)
	{
		string a = null;
		this.xmlWriter.WriteStartElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		// The four offsets below are omitted when they are zero, while the left and right
		// distances after them are always written, even at zero.
		if (A_0.HorizPosition != 0f)
		{
			a = FormatWholeNumber(A_0.HorizPosition * 20f);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		}
		if (A_0.VertPosition != 0f)
		{
			a = FormatWholeNumber(A_0.VertPosition * 20f);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		}
		if (A_0.DistanceFromTop != 0f)
		{
			a = FormatWholeNumber(A_0.DistanceFromTop * 20f);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		}
		if (A_0.DistanceFromBottom != 0f)
		{
			a = FormatWholeNumber(A_0.DistanceFromBottom * 20f);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		}
		a = FormatWholeNumber(A_0.DistanceFromLeft * 20f);
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		a = FormatWholeNumber(A_0.DistanceFromRight * 20f);
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), a);
		// The relation and position helpers add attributes to the element opened above, so they
		// must run before WriteEndElement. The vertical relation is always written; the other
		// three only when they differ from their default or from Left.
		this.WriteVerticalRelation(A_0.VertRelationTo);
		if (A_0.HorizRelationTo != default(HorizontalRelation))
		{
			this.WriteHorizontalRelation(A_0.HorizRelationTo);
		}
		if (A_0.HorizPositionAbs != HorizontalPosition.Left)
		{
			this.WriteHorizontalPosition(A_0.HorizPositionAbs);
		}
		if (A_0.VertPositionAbs != default(VerticalPosition))
		{
			this.WriteVerticalPosition(A_0.VertPositionAbs);
		}
		this.xmlWriter.WriteEndElement();
		// The overlap element is written as a sibling after the positioning element closes, and
		// only when TableOverlap is false.
		if (!A_0.TableOverlap)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			this.xmlWriter.WriteEndElement();
		}
	}
	/// <summary>
	/// Maps a horizontal position to its attribute value; the caller skips Left, so only the other
	/// values reach this switch.
	/// </summary>
	private void WriteHorizontalPosition(HorizontalPosition A_0)
	{
		string a = null;
		switch (A_0)
		{
		case HorizontalPosition.Center:
			a = BookmarkStart.b("", 13);
			break;
		case HorizontalPosition.Right:
			a = BookmarkStart.b("", 13);
			break;
		case HorizontalPosition.Inside:
			a = BookmarkStart.b("", 13);
			break;
		case HorizontalPosition.Outside:
			a = BookmarkStart.b("", 13);
			break;
		}
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), a);
	}
	/// <summary>
	/// Maps a vertical position to an attribute on the element that is currently open.
	/// </summary>
	private void WriteVerticalPosition(VerticalPosition A_0)
	{
		string a = null;
		switch (A_0)
		{
		case VerticalPosition.Top:
			a = BookmarkStart.b("", 6);
			break;
		case VerticalPosition.Center:
			a = BookmarkStart.b("", 6);
			break;
		case VerticalPosition.Bottom:
			a = BookmarkStart.b("", 6);
			break;
		case VerticalPosition.Inside:
			a = BookmarkStart.b("", 6);
			break;
		case VerticalPosition.Outside:
			a = BookmarkStart.b("", 6);
			break;
		}
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), a);
	}
	/// <summary>
	/// Adds the vertical anchor attribute to the open positioning element.
	/// </summary>
	private void WriteVerticalRelation(VerticalRelation A_0)
	{
		string a = null;
		switch (A_0)
		{
		case VerticalRelation.Margin:
			a = BookmarkStart.b("", 12);
			break;
		case VerticalRelation.Page:
			a = BookmarkStart.b("", 12);
			break;
		case VerticalRelation.Paragraph:
			a = BookmarkStart.b("", 12);
			break;
		}
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), a);
	}
	/// <summary>
	/// Adds the horizontal anchor attribute; it is called only when the relation is not the enum's
	/// default value.
	/// </summary>
	private void WriteHorizontalRelation(HorizontalRelation A_0)
	{
		string a = null;
		switch (A_0)
		{
		case HorizontalRelation.Column:
			a = BookmarkStart.b("", 8);
			break;
		case HorizontalRelation.Margin:
			a = BookmarkStart.b("", 8);
			break;
		case HorizontalRelation.Page:
			a = BookmarkStart.b("", 8);
			break;
		}
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), a);
	}
}
