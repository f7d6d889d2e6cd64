/*
 * Manages four border formats and a shared shadow record. CompareBorders passes each border
 * through CompareBorder, which notes whether any border line has a shadow, keeps the widest such
 * line, copies defaultShadow onto the border and then runs the border's own Compare. WriteBorders
 * writes the four borders and, once a shadow has been seen, one extra attribute built from the
 * widest shadowed line width, formatted in points twice. CompareBorders therefore has to run
 * before WriteBorders for that attribute to appear.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class BorderSet
{	
    /// <summary>
    /// Never reset once set, so after any shadowed line is seen, every later CompareBorder call
    /// returns true.
    /// </summary>
    internal bool lineChanged;
	private float maxLineWidth = 0;
	internal readonly BorderFormat topBorder = null;
	internal readonly BorderFormat leftBorder = null;
	internal readonly BorderFormat bottomBorder = null;
	internal readonly BorderFormat rightBorder = null;
	internal bool defaultShadow = false;
	
	internal  BorderSet()
	{	topBorder = new BorderFormat();
		leftBorder = new BorderFormat();
		bottomBorder = new BorderFormat();
		rightBorder = new BorderFormat();
	}

	internal void WriteBorders(AttrWriter attrWriter)
	{
		topBorder.Write(attrWriter, BookmarkStart.GetString("", 19));
		leftBorder.Write(attrWriter, BookmarkStart.GetString("", 19));
		bottomBorder.Write(attrWriter, BookmarkStart.GetString("", 19));
		rightBorder.Write(attrWriter, BookmarkStart.GetString("", 19));
		if (!lineChanged)
			return;
		attrWriter.WriteAttribute(BookmarkStart.GetString("be\u0005t\u0017~", 19), String.Format(BookmarkStart.GetString("{c\u0011wt\u0004wß\u0006n1nc\u0011wt\u0004wß\u0006n1nc\u0019~d2nc\u0011wt\u0004w×\u0006nt", 19), UnitConverter.FormatPoints((double)maxLineWidth), UnitConverter.FormatPoints((double)maxLineWidth)));
	}

	internal bool CompareBorders(bool first, bool second)
	{	
        bool changed = false;
        // Each border is checked separately with no short-circuit, so all four update the shadow
        // record and receive DefaultShadow.
        if (CompareBorder(topBorder, first, second)) changed = true;
		if (CompareBorder(leftBorder, first, second)) changed = true;
		if (CompareBorder(bottomBorder, first, second)) changed = true;
		if (CompareBorder(rightBorder, first, second)) changed = true;
		return changed;
	}

	private bool CompareBorder(BorderFormat border, bool first, bool second)
	{	
        if (border.Line != null && border.Line.Shadow)
		{
			lineChanged = true;
			// Keeps the largest width, for example lines of 0.5 and 1.5 leave 1.5.
			if (border.Line.LineWidth > maxLineWidth) 
			maxLineWidth = border.Line.LineWidth; 
		}
		// Copied before Compare so that the comparison uses the set's current shadow default.
		border.DefaultShadow = this.defaultShadow;
		if (border.Compare(first, second)) return true;
		// This can be true because an earlier border in the set had a shadow, even when this
		// border's Compare found no change.
		return lineChanged;
	}
}
