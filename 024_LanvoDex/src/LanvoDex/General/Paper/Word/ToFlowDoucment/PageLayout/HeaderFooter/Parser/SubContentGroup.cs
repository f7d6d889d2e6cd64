/*
 * Represents a group of sub-contents as a page element that holds only a position, attributes and
 * a table of sub-contents; it reports no text, zero width and no paintable content, and it paints
 * nothing. Callers fill it through AddSubContent and walk it through GetEnumerator, which hands
 * out the table's own enumerator, because the group's own MoveNext, Reset and Current throw
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageLayout.HeaderFooter.Parser
{
	internal class SubContentGroup : PageElementBase, IEnumerable, IEnumerator
	{
		private RectangleF bounds;

		private SubContentAttribs attribs;

		/// <summary>
		/// Keys are SubContent objects and values are their subtype; Hashtable.Add throws
		/// ArgumentException if the same SubContent is added twice.
		/// </summary>
		private Hashtable subContents;

		internal SubContentGroup()
		{
			subContents = new Hashtable();
			attribs = new SubContentAttribs();
			// Empty bounds put the group at (0,0) with zero size until SetLocation moves it.
			bounds = RectangleF.Empty;
		}

		internal override PointF GetLocation()
		{
			return bounds.Location;
		}

		internal override void SetLocation(PointF location)
		{
			bounds.Location = location;
		}

		internal override RectangleF GetBounds()
		{
			return bounds;
		}

		internal override string GetText()
		{
			return "";
		}

		internal override float GetWidthOfContent()
		{
			return 0f;
		}

		/// <summary>
		/// Center of the bounds: bounds at (10,20) sized 100x40 give (60,40).
		/// </summary>
		internal override PointF GetCenter()
		{
			RectangleF rectangle = GetBounds();
			return new PointF(rectangle.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
		}

		internal override float GetFirstLineHeightValue()
		{
			return 0f;
		}

		internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
		{
			return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal override string GetFontName()
		{
			return "";
		}

		internal override float GetFontSize()
		{
			return 1f;
		}

		/// <summary>
		/// Enumerating yields the Hashtable's DictionaryEntry items, each pairing a SubContent with
		/// its subtype, in no guaranteed order.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return GetSubContents().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The group is never its own cursor, so iteration must start from GetEnumerator.
		/// </summary>
		public override bool MoveNext()
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 16));
		}

		bool IEnumerator.MoveNext()
		{
			return MoveNext();
		}

		public override void Reset()
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 15));
		}

		void IEnumerator.Reset()
		{
			Reset();
		}

		internal override void Paint(PaintContext context)
		{
		}

		internal void AddSubContent(SubContent subContent, int subtype)
		{
			GetSubContents().Add(subContent, subtype);
		}

		internal SubContentAttribs GetAttribs()
		{
			return attribs;
		}

		internal void SetAttribs(SubContentAttribs value)
		{
			attribs = value;
		}

		internal override bool HasPaintableContent()
		{
			return false;
		}

		public override object Current
		{
			get
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
		}

		internal override float GetBaselineOffset()
		{
			return 0f;
		}

		internal override bool IsWhiteSpace()
		{
			return false;
		}

		internal Hashtable GetSubContents()
		{
			return subContents;
		}
	}
}
