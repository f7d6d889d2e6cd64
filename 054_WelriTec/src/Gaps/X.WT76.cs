// Written from its callers (WT76): the paragraph's layout data made on first use, and its split and pending page-break state.

using WelriTec.Formatting;

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		// The paragraph's layout data (indents, spacing, list label, borders, breaks), which the layouters and the paginator read
		// through Identity()/LayoutInfo as ParagraphLayoutInfo (as TableCell makes its CellLayout).
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new ParagraphLayoutInfo(this);
		}

		/// <summary>
		/// True when the paragraph is the first item of its section's body (as IsEndOfSection for the last).
		/// </summary>
		internal bool IsStartOfSection
		{
			get
			{
				Section section = GetOwnerSection();
				return section != null && OwnerTextBody == section.Body && OwnerTextBody.Items.FirstItem == this;
			}
		}

		/// <summary>
		/// The section before the paragraph's own; null for the first section (ParagraphLayoutInfo marks a paragraph that
		/// starts a section after another one).
		/// </summary>
		internal Section GetPreviousSection()
		{
			Section section = GetOwnerSection();
			return section != null ? section.PreviousSibling as Section : null;
		}

		/// <summary>
		/// The paragraph's format over its style's (and so the based-on styles'), which the layout data compares with the
		/// neighbouring paragraphs' to join their borders (ParagraphLayoutInfo).
		/// </summary>
		internal ParagraphFormat GetEffectiveFormat()
		{
			ParagraphFormat format = new ParagraphFormat(Document);
			ParagraphStyle style = ParaStyle;
			if (style != null)
			{
				format.ApplyBase(style.ParagraphFormat);
			}
			format.ImportContainer(Format);
			return format;
		}

		/// <summary>
		/// A copy of the list format the paragraph is laid out by: the list values of its paragraph style and the styles that
		/// style is based on, under the paragraph's own. The layout data reads it and closes it (ParagraphLayoutInfo).
		/// </summary>
		internal ListFormat GetListFormatForApplyStyle()
		{
			System.Collections.Generic.Stack<ListFormat> styleFormats = new System.Collections.Generic.Stack<ListFormat>();
			for (Style style = ParaStyle; style != null; style = style.BaseStyle)
			{
				if (style is ParagraphStyle)
				{
					styleFormats.Push((style as ParagraphStyle).ListFormat);
				}
			}
			ListFormat listFormat = new ListFormat(this);
			while (styleFormats.Count > 0)
			{
				listFormat.ImportContainer(styleFormats.Pop());
			}
			listFormat.ImportContainer(ListFormat);
			return listFormat;
		}
	}
}

// How a split paragraph was split (DocumentPaginator.5 tests it against None; twin DocumentLayouter.ClassWithLayout: != 0).
internal enum ParagraphSplitKind
{
	None = 0
}

internal partial class ParagraphLayoutInfo
{
	private bool isSplit;

	private ParagraphSplitKind splitKind;

	private bool pageBreakPending;

	// The paragraph was split over columns or pages (ColumnBalancer.5.3 clears it once the rest is laid out; DocumentPaginator.5).
	internal bool IsSplit()
	{
		return isSplit;
	}

	internal void SetSplit(bool value)
	{
		isSplit = value;
	}

	internal ParagraphSplitKind GetSplitKind()
	{
		return splitKind;
	}

	// A page break after the paragraph still waits to be applied (DocumentPaginator.5 applies and clears it; ColumnBalancer.19
	// reads it with HasPageBreakAfter).
	internal bool IsPageBreakPending()
	{
		return pageBreakPending;
	}

	internal void SetPageBreakPending(bool value)
	{
		pageBreakPending = value;
	}

	// A framed paragraph: the area a floating picture anchored in it may take is the frame's, less its indents
	// (FloatingLayoutChecker.6 and its twin PictureLayouter.7; BodyLayouter.4 places framed paragraphs at their frame bounds).
	internal bool IsFramed()
	{
		return IsFrame;
	}

	internal bool HasIndents()
	{
		return IsFrame;
	}
}

namespace WelriTec.Documents
{
	/// <summary>
	/// The body of a block content control (StructureDocumentTag.SDTContent): the layout data tells a paragraph in it from one in
	/// a section or cell body by this type (ParagraphLayoutInfo, FontResolver.34).
	/// </summary>
	internal class SDTContent : Body
	{
		internal SDTContent(DocumentObject owner)
			: base(owner)
		{
		}
	}
}
