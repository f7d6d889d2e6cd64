// Written from its callers (the WordML writers ParagraphFormatWriter.2 and Utf8RtfWriter and the numbering-text
// encoder HtmlColorCodec): the paragraph's numbering revision, kept in the paragraph format under key 1125 as the binary paragraph
// readers fill it ([MS-DOC] sprmPFNumRMIns, and sprmPNumRM's NumRM: fNumRM, author, date, rgbxchNums, rgnfc, PNBR, xst).
using System;

internal class CountTarget
{
	private bool isInserted;
	private bool hasNumRM;
	private string author;
	private DateTime date;
	private WelriTec.Documents.ListPatternType[] patternTypes = new WelriTec.Documents.ListPatternType[9];
	private int[] levelNumbers = new int[9];
	private string numberText;

	/// <summary>
	/// Whether the numbering was inserted with change tracking on (sprmPFNumRMIns).
	/// </summary>
	internal bool IsInserted()
	{
		return isInserted;
	}

	/// <summary>
	/// Whether the paragraph carries the numbering as it was before the change (sprmPNumRM).
	/// </summary>
	internal bool HasNumRM()
	{
		return hasNumRM;
	}

	/// <summary>
	/// Whether there is a number text to write as the original numbering (the WordML writer encodes it with HtmlColorCodec.EncodeListPattern,
	/// which walks the text).
	/// </summary>
	internal bool HasPattern()
	{
		return !string.IsNullOrEmpty(numberText);
	}

	internal string GetAuthor()
	{
		return author;
	}

	internal DateTime GetDate()
	{
		return date;
	}

	/// <summary>
	/// The number format of each level (rgnfc).
	/// </summary>
	internal WelriTec.Documents.ListPatternType[] GetPatternTypes()
	{
		return patternTypes;
	}

	/// <summary>
	/// The number of each level (PNBR).
	/// </summary>
	internal int[] GetLevelNumbers()
	{
		return levelNumbers;
	}

	/// <summary>
	/// The number text, level placeholders as characters 0-8 (xst).
	/// </summary>
	internal string GetNumberText()
	{
		return numberText;
	}
}
