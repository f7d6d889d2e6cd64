/*
 * Copies frame and tab settings from XML attributes onto a ParagraphFormat. ReadFrameAlignment and
 * ReadFrameProperties2 read attributes of the reader's current element without moving the reader.
 * They turn recognized strings into numeric codes or FrameTextWrap members and leave a property
 * unchanged when its attribute is missing or unmatched. ReadTabs walks the children of a tabs
 * element and adds one Tab per matching child, using ParseTabJustification and ParseTabLeader to
 * convert attribute text.
 */
using System;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ShapeXmlReader : IDisposable
{
	private void ReadFrameAlignment(XmlReader xmlr, ParagraphFormat pf)
	{
		// Two recognized values give codes 1 and 2, and two others both give 0; any other value
		// keeps the existing FrameHorizontalPos.
		string hpos = xmlr.GetAttribute(ClipboardData.b("", 15), ClipboardData.b("", 15));
		if (!string.IsNullOrEmpty(hpos))
		{
			if (hpos == ClipboardData.b("", 15))
			{
				pf.FrameHorizontalPos = 1;
			}
			else if (hpos == ClipboardData.b("", 15))
			{
				pf.FrameHorizontalPos = 2;
			}
			else if (hpos == ClipboardData.b("", 15) || hpos == ClipboardData.b("", 15))
			{
				pf.FrameHorizontalPos = 0;
			}
		}

		// The vertical position is read independently of the horizontal one; an absent or empty
		// attribute ends the method and leaves FrameVerticalPos untouched.
		string vpos = xmlr.GetAttribute(ClipboardData.b("", 15), ClipboardData.b("", 15));
		if (string.IsNullOrEmpty(vpos))
		{
			return;
		}

		if (vpos == ClipboardData.b("", 15))
		{
			pf.FrameVerticalPos = 0;
		}
		else if (vpos == ClipboardData.b("", 15))
		{
			pf.FrameVerticalPos = 1;
		}
		else if (vpos == ClipboardData.b("", 15))
		{
			pf.FrameVerticalPos = 2;
		}
	}

	private void ReadFrameProperties2(XmlReader xmlr, ParagraphFormat pf)
	{
		// A non-empty alignment wins over the numeric position. The numeric attribute is read only
		// when alignment is absent or empty, and an unrecognized alignment leaves FrameX as it
		// was.
		string halign = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
		if (string.IsNullOrEmpty(halign))
		{
			string xValue = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
			if (!string.IsNullOrEmpty(xValue))
			{
				// int.Parse throws FormatException on non-numeric text, and its result is narrowed
				// to short.
				pf.FrameX = (short)int.Parse(xValue);
			}
		}
		else if (halign == ClipboardData.b("", 10))
		{
			// Recognized alignments are stored as fixed non-positive codes from -4 to -16, or 0,
			// in the same field that holds absolute positions.
			pf.FrameX = -8;
		}
		else if (halign == ClipboardData.b("", 10))
		{
			pf.FrameX = -4;
		}
		else if (halign == ClipboardData.b("", 10))
		{
			pf.FrameX = -12;
		}
		else if (halign == ClipboardData.b("", 10))
		{
			pf.FrameX = -16;
		}
		else if (halign == ClipboardData.b("", 10))
		{
			pf.FrameX = 0;
		}

		// This follows the same priority rule as the horizontal case, with vertical codes from -4
		// to -20 in steps of 4, plus 0.
		string valign = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
		if (string.IsNullOrEmpty(valign))
		{
			string yValue = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
			if (!string.IsNullOrEmpty(yValue))
			{
				pf.FrameY = (short)int.Parse(yValue);
			}
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = -4;
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = -12;
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = -8;
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = -16;
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = -20;
		}
		else if (valign == ClipboardData.b("", 10))
		{
			pf.FrameY = 0;
		}

		string wrap = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
		// Only a missing attribute is skipped here; an unmatched value leaves FrameWrapType
		// unchanged.
		if (wrap != null)
		{
			if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.Around;
			}
			else if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.None;
			}
			else if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.NotBeside;
			}
			else if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.Through;
			}
			else if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.Tight;
			}
			else if (wrap == ClipboardData.b("", 10))
			{
				pf.FrameWrapType = FrameTextWrap.Auto;
			}
		}

		string hspace = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
		if (!string.IsNullOrEmpty(hspace))
		{
			pf.FrameHorizontalDistanceFromText = (short)int.Parse(hspace);
		}

		string vspace = xmlr.GetAttribute(ClipboardData.b("", 10), ClipboardData.b("", 10));
		if (!string.IsNullOrEmpty(vspace))
		{
			pf.FrameVerticalDistanceFromText = (short)int.Parse(vspace);
		}
	}

	private void ReadTabs(XmlReader pXml, ParagraphFormat pf)
	{
		// The reader must sit on the tabs element itself; any other element is rejected with
		// XmlException.
		if (pXml.LocalName != ClipboardData.b("", 9))
		{
			throw new XmlException(ClipboardData.b("", 9));
		}

		// A self-closing element has no tab children, so the method returns with the reader still
		// on it.
		if (pXml.IsEmptyElement)
		{
			return;
		}

		bool bHasOffset = false;
		pXml.Read();
		SkipWhitespace(pXml);

		// The loop stops at the first end element or at any node whose local name equals the
		// compared value, and it leaves the reader on that node.
		while (pXml.NodeType != XmlNodeType.EndElement && pXml.LocalName != ClipboardData.b("", 9))
		{
			bHasOffset = false;
			if (pXml.NodeType == XmlNodeType.Element)
			{
				if (pXml.LocalName == ClipboardData.b("", 9))
				{
					// The tab is added before its attributes are checked, so a child with no
					// attributes still yields a default tab.
					Tab tabItem = pf.Tabs.AddTab();
					string justification = pXml.GetAttribute(ClipboardData.b("", 9), ClipboardData.b("", 9));
					// A null justification, or one equal to the compared value, keeps the new
					// tab's default justification.
					if (justification != null && justification != ClipboardData.b("", 9))
					{
						tabItem.Justification = ParseTabJustification(justification);
					}

					float ipos = ReadTwentiethAttribute(pXml, ClipboardData.b("", 9), ClipboardData.b("", 9));
					// The float.MaxValue sentinel means there is no usable position, so neither
					// position is set.
					if (ipos != float.MaxValue)
					{
						// For this justification the value is multiplied by 20 and stored in
						// DeletePosition, so 36 becomes 720; otherwise it goes unscaled into
						// Position.
						if (justification == ClipboardData.b("", 9))
						{
							tabItem.DeletePosition = ipos * 20f;
						}
						else
						{
							tabItem.Position = ipos;
						}
					}

					string tabLeader = pXml.GetAttribute(ClipboardData.b("", 9), ClipboardData.b("", 9));
					if (tabLeader != null)
					{
						tabItem.TabLeader = ParseTabLeader(tabLeader);
					}
				}

				if (!bHasOffset)
				{
					pXml.Read();
				}
			}
			else
			{
				pXml.Read();
			}

			SkipWhitespace(pXml);
		}
	}

	private TabJustification ParseTabJustification(string tabVal)
	{
		// Null and any unrecognized text both fall back to Left, so unknown values never raise an
		// error.
		if (tabVal == null)
		{
			return TabJustification.Left;
		}

		if (tabVal == ClipboardData.b("", 10))
		{
			return TabJustification.Centered;
		}

		if (tabVal == ClipboardData.b("", 10))
		{
			return TabJustification.Right;
		}

		if (tabVal == ClipboardData.b("", 10))
		{
			return TabJustification.Decimal;
		}

		if (tabVal == ClipboardData.b("", 10))
		{
			return TabJustification.Bar;
		}

		if (tabVal == ClipboardData.b("", 10))
		{
			return TabJustification.List;
		}

		return TabJustification.Left;
	}
}
