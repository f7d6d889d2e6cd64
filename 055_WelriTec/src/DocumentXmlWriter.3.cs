/*
 * Writes the section-level parts of the document XML: header and footer references, the document
 * grid, form protection and text direction, each through the shared xmlWriter. Each method reads
 * one Section or HeadersFooters object and writes at most a few elements, often none, so the
 * caller decides where in the section properties each one lands. Header and footer entries get an
 * id from NextFormattedId that is passed on to AddHeaderFooter, which ties the written reference
 * to the part that id names.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteHeadersFooters(HeadersFooters header)
	{
		// True only when the document has a watermark whose type is not NoWatermark; it then
		// forces the header entries below to be written even when they have no items.
		bool flag = false;
		if (header.Document.Watermark != null)
		{
			flag = (header.Document.Watermark.Type != WatermarkType.NoWatermark);
		}
		bool flag2 = flag;
		string text = string.Empty;
		bool linkToPrevious = header.LinkToPrevious;
		// When the headers link to the previous section, nothing is written, so the previous
		// section's headers and footers apply.
		if (!linkToPrevious)
		{
			// Entries go out in a fixed order: first page, even, then odd, header before footer.
			// Headers are written when they have items or a watermark is active; footers only when
			// they have items.
			if (header.FirstPageHeader.Items.Count > 0 || flag2)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				// The same id goes into the reference attribute and into AddHeaderFooter, so the
				// reference and its content stay matched; each entry takes a fresh id.
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.FirstPageHeader, HeaderFooterType.HeaderFirstPage, text);
				this.xmlWriter.WriteEndElement();
			}
			bool flag5 = header.FirstPageFooter.Items.Count > 0;
			if (flag5)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.FirstPageFooter, HeaderFooterType.FooterFirstPage, text);
				this.xmlWriter.WriteEndElement();
			}
			if (header.EvenHeader.Items.Count > 0 || flag2)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.EvenHeader, HeaderFooterType.HeaderEven, text);
				this.xmlWriter.WriteEndElement();
			}
			bool flag4 = header.EvenFooter.Items.Count > 0;
			if (flag4)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.EvenFooter, HeaderFooterType.FooterEven, text);
				this.xmlWriter.WriteEndElement();
			}
			if (header.OddHeader.Items.Count > 0 || flag2)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.OddHeader, HeaderFooterType.HeaderOdd, text);
				this.xmlWriter.WriteEndElement();
			}
			bool flag3 = header.OddFooter.Items.Count > 0;
			if (flag3)
			{
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				text = this.NextFormattedId();
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), text);
				this.AddHeaderFooter(header.OddFooter, HeaderFooterType.FooterOdd, text);
				this.xmlWriter.WriteEndElement();
			}
		}
	}

	private void WriteDocGrid(Section section)
	{
		// A pitch of zero or less writes no grid element at all.
		bool flag4 = section.PageSetup.LinePitch > 0f;
		if (flag4)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			// Only SnapToChars, LinesOnly and CharsAndLine write a type attribute; any other pitch
			// type leaves the element with just the pitch value.
			GridPitchType pitchType = section.PageSetup.PitchType;
			bool flag = pitchType == GridPitchType.SnapToChars;
			if (flag)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			}
			else
			{
				bool flag2 = pitchType == GridPitchType.LinesOnly;
				if (flag2)
				{
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				}
				else
				{
					bool flag3 = pitchType == GridPitchType.CharsAndLine;
					if (flag3)
					{
						this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), BookmarkStart.b("", 8));
					}
				}
			}
			// The pitch is scaled by 20 and rounded before the cast, for example 15.6 becomes 312,
			// so the result has to fit in the 0 to 65535 range of ushort.
			ushort num = (ushort)Math.Round((double)(section.PageSetup.LinePitch * 20f));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), num.ToString());
			this.xmlWriter.WriteEndElement();
		}
	}

	private void WriteFormProtection(Section section)
	{
		// The element is written only when form protection is off. A protected section writes
		// nothing here.
		bool protectForm = section.ProtectForm;
		if (!protectForm)
		{
			// Uses the namespace-qualified overloads, so both the element and its attribute carry
			// an explicit prefix and namespace.
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
			this.xmlWriter.WriteEndElement();
		}
	}

	private void WriteTextDirection(Section section)
	{
		// Horizontal is the default and writes no element.
		bool flag = section.TextDirection != TextDirection.Horizontal;
		if (flag)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
			// Each of the five non-horizontal values checked below writes its own attribute. A
			// value outside these still writes the element, only without an attribute.
			TextDirection textDirection = section.TextDirection;
			bool flag2 = textDirection == TextDirection.RightToLeftRotated;
			if (flag2)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
			}
			else
			{
				bool flag3 = textDirection == TextDirection.RightToLeft;
				if (flag3)
				{
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
				}
				else
				{
					bool flag4 = textDirection == TextDirection.TopToBottomRotated;
					if (flag4)
					{
						this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
					}
					else
					{
						bool flag5 = textDirection == TextDirection.TopToBottom;
						if (flag5)
						{
							this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
						}
						else
						{
							bool flag6 = textDirection == TextDirection.LeftToRightRotated;
							if (flag6)
							{
								this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11));
							}
						}
					}
				}
			}
			// The element is closed on every path once it has been opened, including the path with
			// no attribute.
			this.xmlWriter.WriteEndElement();
		}
	}
}
