/*
 * Writes a paragraph format's indentation, spacing and tab stops as XML elements through the
 * shared xmlWriter field. Each method opens one element, adds an attribute only for each property
 * the format reports as set, and closes the element again, so the output lands inside whatever
 * element the caller has open. WriteTabs nests one child element per tab by calling WriteTab.
 */
using System;
using WelriTec;
using WelriTec.Formatting;
using LineSpacingRule = WelriTec.LineSpacingRule;
using TabLeader = WelriTec.Documents.TabLeader;

internal partial class WordXmlWriter : IDisposable
{
	#region Private Methods

	private void WriteIndentation(ParagraphFormat A_0)
	{
		int key = 16;
		// If none of the six indentation keys is set, the method returns before opening anything,
		// so no empty element is written.
		if (!A_0.HasValue(2) && !A_0.HasValue(3) && !A_0.HasValue(5) && !A_0.HasValue(85) && !A_0.HasValue(87) && !A_0.HasValue(86))
		{
			return;
		}
		// From here every attribute goes on this single element, which is closed at the end of the
		// method.
		this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (A_0.HasValue(85))
		{
			// Character-based values are scaled by 100 and point-style values by 20 before
			// rounding, e.g. LeftIndentChars 1.5 gives 150 and LeftIndent 12.5 gives 250.
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(A_0.LeftIndentChars * 100f));
		}
		// For bidirectional paragraphs, LeftIndentBi replaces LeftIndent, and it is gated by the
		// Sprms lookup instead of HasValue(2).
		if (!A_0.IsBidi)
		{
			if (A_0.HasValue(2))
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(A_0.LeftIndent * 20f));
			}
		}
		else if (A_0.Sprms.ᜄ(33886))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(A_0.LeftIndentBi * 20f));
		}
		if (A_0.HasValue(87))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), ToRoundedString(A_0.RightIndentChars * 100f));
		}
		// The right indent follows the same bidirectional rule, using RightIndentBi and its own
		// Sprms key.
		if (!A_0.IsBidi)
		{
			if (A_0.HasValue(3))
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), ToRoundedString(A_0.RightIndent * 20f));
			}
		}
		else if (A_0.Sprms.ᜄ(33885))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), ToRoundedString(A_0.RightIndentBi * 20f));
		}
		if (A_0.HasValue(86))
		{
			// A negative first-line value is negated so the written number is never negative, e.g.
			// -0.5 chars gives 50.
			if (A_0.FirstLineIndentChars < 0f)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(-1f * A_0.FirstLineIndentChars * 100f));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(A_0.FirstLineIndentChars * 100f));
			}
		}
		if (A_0.HasValue(5))
		{
			// Same sign handling for the point-style value: FirstLineIndent -18 is written as 360.
			if (A_0.FirstLineIndent < 0f)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(-1f * A_0.FirstLineIndent * 20f));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), ToRoundedString(A_0.FirstLineIndent * 20f));
			}
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteSpacing(ParagraphFormat A_0)
	{
		int key = 7;
		// Unlike WriteIndentation, this element is always written, even when no spacing key is
		// set.
		this.xmlWriter.WriteStartElement(BookmarkStart.b("\u0e58\u0e20\u0e1b นาร์", key), BookmarkStart.b("", key));
		if (A_0.HasValue(8))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("x_", key), BookmarkStart.b("0Dv0", key), ToRoundedString(A_0.BeforeSpacing * 20f));
		}
		// The automatic-spacing flag adds a second attribute next to the numeric one; which fixed
		// string is written depends on IsSpacingBeforeAuto.
		if (A_0.HasValue(54))
		{
			if (A_0.IsSpacingBeforeAuto)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("x_", key), BookmarkStart.b("0Dv0", key), BookmarkStart.b("การ็", key));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("x_", key), BookmarkStart.b("0Dv0", key), BookmarkStart.b("", key));
			}
		}
		if (A_0.HasValue(9))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("x_", key), BookmarkStart.b("งาง็อ", key), ToRoundedString(A_0.AfterSpacing * 20f));
		}
		if (A_0.HasValue(55))
		{
			if (A_0.IsSpacingAfterAuto)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("กะาน์", key), BookmarkStart.b("กะ้า็", key), BookmarkStart.b("การ็", key));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("กะาน์", key), BookmarkStart.b("กะ้า็", key), BookmarkStart.b("", key));
			}
		}
		if (A_0.HasValue(52))
		{
			// The absolute value is taken, so a LineSpacing of -12 is written as 240; the sign is
			// not written here, and the rule attribute below carries the spacing kind instead.
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("40ดู", key), BookmarkStart.b("8ดูใ", key), ToRoundedString((float)System.Math.Abs(A_0.LineSpacing) * 20f));
			LineSpacingRule lineSpacingRule = A_0.LineSpacingRule;
			// AtLeast and Exactly each get their own string, and every other rule shares the
			// default branch.
			switch (lineSpacingRule)
			{
			case LineSpacingRule.AtLeast:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ᗳ", key));
				break;
			case LineSpacingRule.Exactly:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ㄳ", key));
				break;
			default:
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("ฌᘩྒྷ", key), BookmarkStart.b("", key));
				break;
			}
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteTabs(ParagraphFormat A_0)
	{
		int key = 0;
		// An empty tab collection writes nothing, so no empty container element appears.
		if (A_0.Tabs.Count <= 0)
		{
			return;
		}
		this.xmlWriter.WriteStartElement(BookmarkStart.b("\u0e5e\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e1a\u0e4d", key), BookmarkStart.b("", key));
		// Tabs are written in collection order, each as its own child element.
		foreach (Tab tab in A_0.Tabs)
		{
			this.WriteTab(tab);
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteTab(Tab A_0)
	{
		int key = 0;
		this.xmlWriter.WriteStartElement(BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34", key), BookmarkStart.b("", key));
		// This branch is taken when a real position exists or no delete position is recorded; only
		// a zero Position with a non-zero DeletePosition takes the else branch.
		if (A_0.Position != 0f || A_0.DeletePosition == 0f)
		{
			double num = 0.0;
			if (A_0.Position == 0f)
			{
				num = 0.0;
			}
			else
			{
				num = (double)(A_0.Position * 20f);
			}
			// Math.Round uses round-half-to-even by default, so a Position of 36.325 (726.5 after
			// scaling) is written as 726.
			int num2 = (int)System.Math.Round(num);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34", key), BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34", key), num2.ToString());
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0zระ", key), BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34\u0e34", key), BookmarkStart.b("\u0e0c\u0e51\u0e51\u0e57", key), GetTabJustificationName(A_0.Justification));
		}
		else
		{
			// Unlike Position, DeletePosition is rounded without the factor of 20, e.g. 36.6 gives
			// 37.
			int num3 = (int)System.Math.Round((double)A_0.DeletePosition);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34\u0e5a\u0e48\u0e30\u0e2f\u0e30\u0e04", key), BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34\u0e5a\u0e48\u0e30\u0e2f\u0e30\u0e04", key), num3.ToString());
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("çÑàöãðçñîßì÷íñðìã", key), BookmarkStart.b("äñçñàöãðçñîßì÷íñðìã", key), BookmarkStart.b("ôõööùõõ", key), BookmarkStart.b("ôõööùõõ", key));
		}
		// The leader attribute is added only when a leader is set, in both branches, after the
		// position attributes.
		if (A_0.TabLeader != TabLeader.NoLeader)
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0zระ", key), BookmarkStart.b("\u0e05\u0e30\u0e30\u0e30\u0e50\u0e0c\u0e51\u0e51\u0e57\u0e51\u0e50\u0e0e\u0e4b\u0e4c\u0e01\u0e34\u0e35\u0e36\u0e43", key), GetTabLeaderName(A_0.TabLeader));
		}
		this.xmlWriter.WriteEndElement();
	}

	#endregion
}
