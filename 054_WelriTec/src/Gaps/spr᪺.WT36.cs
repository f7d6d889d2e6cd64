// Names the halves of the renderer spr᪺ call its own state by (WT36 S21): forwarders to the fields __.cs declares; twins ParagraphLayouter.cs and Gaps/ParagraphLayouter.WT2.cs (byo/byx(), ᜐ() = GetCanvas(), ᜍ() = CurrentSection, PageSize).
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class spr᪺
{
	// Set by the constructor that takes the page (__.cs): drawing goes to the page canvas instead of the GDI+ Graphics.
	private bool bxr;

	internal bool bya()
	{
		return bxr;
	}

	internal Graphics ᜐ()
	{
		return MeasureGraphics;
	}

	// The page canvas the constructor was given.
	internal et ᜍ()
	{
		return Page;
	}

	private SizeF ᜩ
	{
		get
		{
			return pageSize;
		}
	}

	// The resolved-font caches behind FormatFontCache and FormatCachingTable (__.cs), per thread as the font caches beside them.
	[ThreadStatic]
	private static Dictionary<__ndf9c5f253ebabc29df565b46, FontMetrics> bzn;

	[ThreadStatic]
	private static Dictionary<string, __ndf9c5f253ebabc29df565b46> bzo;

	// The page number, whose parity places inside/outside aligned shapes (twin FontResolver.25 GetDepth()).
	internal int ᜭ()
	{
		return GetDepth();
	}

	// The paragraph and text range being drawn (__.cs currentParagraph/currentTextRange; twins ParagraphLayouter CurrentParagraph/CurrentRange).
	private WelriTec.Documents.Paragraph bzw
	{
		get
		{
			return currentParagraph;
		}
		set
		{
			currentParagraph = value;
		}
	}

	private WelriTec.Fields.TextRange bzx
	{
		get
		{
			return currentTextRange;
		}
		set
		{
			currentTextRange = value;
		}
	}

	// The bounds of the paragraph being drawn (__.cs headerFooterBookmarkRect, cleared with the current paragraph; twin ParagraphLayouter CurrentBounds).
	private RectangleF bzz
	{
		get
		{
			return headerFooterBookmarkRect;
		}
		set
		{
			headerFooterBookmarkRect = value;
		}
	}

	// The fill marks: a space, or a no-break space under underline (twin ParagraphLayouter.20:168 LeadingText/NoBreakSpaceText).
	private string bzi
	{
		get
		{
			return spaceText;
		}
	}

	private string bzj
	{
		get
		{
			return nonBreakingSpace;
		}
	}

	// True while a list label is drawn (twin ParagraphLayouter PendingFlush, set by ParagraphLayouter.9:306).
	private bool caa;
}
