/*
 * Sets a font name and style flags on the shared Writer. Resolves references out of a text string
 * through Resolver, then flushes the accumulated PendingText into Output as a scaled segment whose
 * font has been checked against the text. ReadEntry triggers EmitCellBlock, so Writer's state at
 * that moment decides the segment's font. scaleFactors[0] scales widths, and scaleFactors[1]
 * scales heights and font sizes. WriteDimensions adds the current picture's image data at its
 * scaled size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class SheetReader2
{
	public ResolverBase TopBorder;

	public ResolverBase BottomBorder;

	public ResolverBase LeftBorder;

	public ResolverBase RightBorder;

	public ResolverBase DiagonalBorder;

	public ResolverBase HeaderFormat;

	public ResolverBase Resolver;

	public string PendingText;

	public FontFormat Writer;

	public SheetContext Book;

	public int RowCount;

	public int ColumnCount;

	public float LeftMargin;

	public float RightMargin;

	public float TopMargin;

	public PrintLayout Output;

	private Hashtable cache;

	private PageMargins2 margins;

	public double[] scaleFactors;

	/// <summary>
	/// Text before the first comma is the font name, and text after it is a list of keywords
	/// separated by spaces. With no comma, only the name is set. A name starting with "&amp;L" is
	/// replaced by the workbook's default font name. Example: "Arial,&amp;C &amp;F" sets Arial,
	/// then bold, then bold and italic.
	/// </summary>
	public void ApplyOptions(string options)
	{
		int comma = options.IndexOf(',');
		if (comma == -1)
		{
			Writer.FontName(options);
			return;
		}
		Writer.FontName(options.Substring(0, comma));
		if (Writer.FontName().StartsWith("&L"))
		{
			Writer.FontName(Book.GetWorkbook().GetStyles().GetDefaultFont().FontName());
		}
		options = options.Substring(comma + 1);
		string[] words = options.Split(new char[] { ' ' });
		for (int i = 0; i < words.Length; i++)
		{
			string word = words[i];
			if (word == null)
			{
				continue;
			}
			// The keyword table is built once and kept on the shared FunctionTable field.
			if (FunctionTable.StyleKeywords == null)
			{
				FunctionTable.StyleKeywords = new Dictionary<string, int>(7)
				{
					{ "&C", 0 },
					{ "&P", 1 },
					{ "&D", 2 },
					{ "&T", 3 },
					{ "&F", 4 },
					{ "&A", 5 },
					{ "&U", 6 }
				};
			}
			int style;
			if (!FunctionTable.StyleKeywords.TryGetValue(word, out style))
			{
				continue;
			}
			// Keywords apply in order and add up, so "&D &A" first sets italic and then clears
			// both flags.
			switch (style)
			{
			case 0:
			case 1:
				Writer.IsBold(true);
				break;
			case 2:
			case 3:
				Writer.IsItalic(true);
				break;
			case 4:
				Writer.IsBold(true);
				Writer.IsItalic(true);
				break;
			case 5:
			case 6:
				Writer.IsItalic(false);
				Writer.IsBold(false);
				break;
			}
		}
	}

	/// <summary>
	/// ResolveReference consumes text through ref and is called until it returns something other
	/// than Unresolved or the text runs out. On any exception, the last result is returned and
	/// PendingText is not flushed.
	/// </summary>
	public NameReference ReadEntry(ref string text)
	{
		NameReference result = NameReference.Unresolved;
		try
		{
			while (text.Length > 0 && result == NameReference.Unresolved)
			{
				result = Resolver.ResolveReference(ref text);
			}
		}
		catch
		{
			return result;
		}
		if (PendingText.Length > 0)
		{
			EmitCellBlock();
		}
		return result;
	}

	public void Reset()
	{
	}

	public void Finish()
	{
		Output.InitBlocks();
	}

	public void WriteDimensions()
	{
		Picture2 picture = GetPicture();
		// ImageIndex is treated as 1-based when the image data is looked up.
		Output.AddImage(GetImageData(picture.ImageIndex() - 1), new SizeF((float)(picture.GetWidthPointsScaled() * scaleFactors[0]), (float)(picture.GetHeightPointsScaled() * scaleFactors[1])));
	}

	public void EmitCellBlock()
	{
		SplitSegment spr = new SplitSegment();
		spr.Owner = new FontFormat(Book.GetParent(), null);
		spr.Owner.CopyFrom(Writer);
		// The font size is scaled by the vertical factor, rounded half up and kept at 1 or more.
		// Example: 10pt × 1.26 = 12.6, and adding 0.5 then truncating gives 13.
		spr.Owner.FontSizePoints(Math.Max(1, (int)(spr.Owner.FontSizePoints() * scaleFactors[1] + 0.5)));
		spr.Text = PendingText;
		// Font fallback order: the Writer's font first, then the workbook default font if it can
		// render the text. Otherwise the settings' default name is used, or Defaults.FontName if
		// that name is empty. The last two are not checked for support.
		if (!FontRegistry.SupportsText(spr.Owner.FontName(), spr.Owner.Style(), spr.Text))
		{
			FontFormat defaultFont = Book.GetWorkbook().GetStyles().GetDefaultFont();
			if (FontRegistry.SupportsText(defaultFont.FontName(), spr.Owner.Style(), spr.Text))
			{
				spr.Owner.FontName(defaultFont.FontName());
			}
			else if (string.IsNullOrEmpty(Book.GetWorkbook().GetSettings().DefaultFontName))
			{
				spr.Owner.FontName(Defaults.FontName);
			}
			else
			{
				spr.Owner.FontName(Book.GetWorkbook().GetSettings().DefaultFontName);
			}
		}
		Output.AddCells(spr);
		// Clearing the text stops the next ReadEntry from emitting the same text again.
		PendingText = "";
	}
}
