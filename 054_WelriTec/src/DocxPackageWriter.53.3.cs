/*
 * Writes paragraph and character formatting, and their revision marks, as XML through the shared
 * writer, reading each setting from the format objects. A setting is written only when its key is
 * present (HasKey or HasValue), so unset properties produce no output. Each element opened with
 * vcr is later matched by a parameterless vcq(), and some helpers leave their element open for the
 * caller to close. Revision elements take sequential ids from the adli counter through NextId2, so
 * ids follow the order in which revisions are written.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes the element only when key 1145 is present; a true MirrorIndents writes it bare, while
	/// false adds an explicit attribute.
	/// </summary>
	private void WriteMirrorIndents(ParagraphFormat format)
	{
		if (format.HasValue(1145))
		{
			this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
			if (!format.MirrorIndents)
			{
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
			}
			this.writer.vcq();
		}
	}

	/// <summary>
	/// Same pattern as WriteMirrorIndents: key 1410 gates the element, and the attribute is added
	/// only when SuppressAutoHyphens is false.
	/// </summary>
	private void WriteAutoHyphenSuppression(ParagraphFormat format)
	{
		if (format.HasValue(1410))
		{
			this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
			if (!format.SuppressAutoHyphens)
			{
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
			}
			this.writer.vcq();
		}
	}

	/// <summary>
	/// Returns the counter's current value and then increments it, so if adli is 5 the result is
	/// "5" and the next call gets "6".
	/// </summary>
	internal string NextId2()
	{
		int num = this.adli;
		this.adli = num + 1;
		return num.ToString();
	}

	/// <summary>
	/// Insert is checked before delete, so an item flagged as both is written as an insert. A true
	/// result means an element was opened and left open for the caller to close.
	/// </summary>
	private bool TryWriteRevision(WelriTec.Fields.ParagraphBase item)
	{
		bool result;
		if (item.IsInsertRevision)
		{
			this.WriteRevisionProperties(WelriTec.Documents.XmlTags.uxp, item);
			result = true;
		}
		else
		{
			if (item.IsDeleteRevision)
			{
				this.WriteRevisionProperties(WelriTec.Documents.XmlTags.uxp, item);
				result = true;
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Opens the element and writes its id, author and date, but leaves it open for the caller's
	/// vcq(). With a null item, only the id and the document author are written.
	/// </summary>
	private void WriteRevisionProperties(string elementName, WelriTec.Fields.ParagraphBase item)
	{
		this.writer.vcr(elementName, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
		this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.NextId2());
		// Whether the revision is an insert is read from CharacterFormat, not from the item, and
		// any item that is not a character insert reads DeleteRevision.
		bool isInsertRevision = item != null && item.CharacterFormat.IsInsertRevision;
		string str = null;
		if (item != null)
		{
			string val;
			if (isInsertRevision)
			{
				val = item.CharacterFormat.InsertRevision.egq();
			}
			else
			{
				val = item.CharacterFormat.DeleteRevision.egq();
			}
			if (!string.IsNullOrEmpty(val))
			{
				str = val;
			}
		}
		// Falls back to the document's Author when the revision has none, and to empty when there
		// are no document properties.
		if (string.IsNullOrEmpty(str))
		{
			if (this.adit.BuiltinDocumentProperties != null)
			{
				str = this.adit.BuiltinDocumentProperties.Author;
			}
			else
			{
				str = string.Empty;
			}
		}
		// An empty author writes no attribute at all rather than an empty one.
		bool flag2 = !string.IsNullOrEmpty(str);
		if (flag2)
		{
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], str);
		}
		// A date is written only with an item, so a revision from WriteEmptyRevision carries no
		// date.
		if (item != null)
		{
			DateTime dateTime;
			if (isInsertRevision)
			{
				dateTime = item.CharacterFormat.InsertRevision.egs();
			}
			else
			{
				dateTime = item.CharacterFormat.DeleteRevision.egs();
			}
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], NumberParser.vzy(dateTime));
		}
	}

	private void WriteEmptyRevision(string elementName)
	{
		this.WriteRevisionProperties(elementName, null);
	}

	/// <summary>
	/// Writes the id, author and date unconditionally and leaves the element open; both callers
	/// close it after writing the earlier formatting.
	/// </summary>
	private void WriteRevisionDetails(string elementName, CellAttributes revision)
	{
		this.writer.vcr(elementName, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
		this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.NextId2());
		this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], revision.egq());
		this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], NumberParser.vzy(revision.egs()));
	}

	/// <summary>
	/// The nested vcr opens an inner element for the earlier paragraph format; the first vcq()
	/// closes that inner element and the second closes the revision element.
	/// </summary>
	private void WriteFormatRevision(ParagraphFormat format)
	{
		this.WriteRevisionDetails(WelriTec.Documents.XmlTags.uxp, format.FormatRevision);
		this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
		this.WriteParagraph(format.FormatRevision.egv() as ParagraphFormat, null, true);
		this.writer.vcq();
		this.writer.vcq();
	}

	private void WriteCharacterFormatRevision(CharacterFormat format)
	{
		this.WriteRevisionDetails(WelriTec.Documents.XmlTags.uxp, format.FormatRevision);
		this.WriteCharacterFormat(format.FormatRevision.egv() as CharacterFormat);
		this.writer.vcq();
	}

	/// <summary>
	/// The revision element opened by WriteEmptyRevision is closed by the second vcq() at the end
	/// of this method.
	/// </summary>
	private void WriteCharacterProperties(CharacterFormat format)
	{
		this.WriteEmptyRevision(WelriTec.Documents.XmlTags.uxp);
		this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
		// Keys 380 and 390 lead to the same call, so WriteLocale runs once when either or both are
		// present.
		if (format.HasValue(380))
		{
			this.WriteLocale(format);
		}
		else
		{
			if (format.HasValue(390))
			{
				this.WriteLocale(format);
			}
		}

		this.writer.vcq();
		this.writer.vcq();
	}

	/// <summary>
	/// Nothing is written unless uyy() returns true. The loop copies only element nodes from
	/// XmlProps, skipping text, comments and other kinds, straight into the XmlWriter that vco()
	/// returns.
	/// </summary>
	private void WriteXmlProperties(FormatBase format)
	{
		if (!format.uyy())
		{
			return;
		}
		int i = 0;
		int count = format.XmlProps.Count;
		while (i < count)
		{
			XmlNode xmlNode = format.XmlProps[i];
			bool flag = xmlNode.NodeType != XmlNodeType.Element;
			if (!flag)
			{
				xmlNode.WriteTo(this.writer.vco());
			}
			i++;
		}
	}

	private void WriteParagraphAlignment(ParagraphFormat format, IParagraphStyle style)
	{
		// Uses HasKey where the other paragraph helpers use HasValue.
		bool flag = format.HasKey(1020);
		if (flag)
		{
			this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
			HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
			switch (horizontalAlignment)
			{
			case HorizontalAlignment.Center:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.Right:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.Justify:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.Distribute:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.HightKashida:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.LowKashida:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			case HorizontalAlignment.MediumKashida:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			// Any alignment not listed above, such as Left, falls through to this branch.
			default:
				this.writer.vcp(WelriTec.Documents.XmlTags.uxp, WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], WelriTec.Documents.XmlTags.uxp);
				break;
			}
			this.writer.vcq();
		}
	}

	private void WriteParagraphIndents(ParagraphFormat format)
	{
		// The element is written only when at least one of the six indent keys is present; with
		// none, nothing is written.
		if (!format.HasKey(1160) && !format.HasKey(1150) && !format.HasKey(1170) && !format.HasKey(1165) && !format.HasKey(1155) && !format.HasKey(1175))
		{
			return;
		}
		this.writer.vcr(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp]);
		if (format.HasKey(1165))
		{
			// Character-unit indents are scaled by 100, so 1.5 chars gives 150, and each is
			// written before its absolute counterpart.
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.LeftIndentChars * 100f));
		}
		if (format.HasKey(1160))
		{
			// Absolute indents are scaled by 20, so 36 gives 720.
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.LeftIndent * 20f));
		}
		if (format.HasKey(1155))
		{
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.RightIndentChars * 100f));
		}
		if (format.HasKey(1150))
		{
			this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.RightIndent * 20f));
		}
		if (format.HasKey(1175))
		{
			// Only the magnitude is written. A negative first-line value such as -2 chars gives
			// 200, the same as +2, in a separate vcq call from the positive case.
			if (format.FirstLineIndentChars < 0f)
			{
				this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(-1f * format.FirstLineIndentChars * 100f));
			}
			else
			{
				this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.FirstLineIndentChars * 100f));
			}
		}
		if (format.HasKey(1170))
		{
			// The same split applies to the absolute first-line indent, so -18 gives 360 in the
			// negative branch and 18 gives 360 in the positive one.
			if (format.FirstLineIndent < 0f)
			{
				this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(-1f * format.FirstLineIndent * 20f));
			}
			else
			{
				this.writer.vcq(WelriTec.Documents.XmlTags.uxp, this.namespaceMap[WelriTec.Documents.XmlTags.uxp], this.ToRoundedString(format.FirstLineIndent * 20f));
			}
		}
		this.writer.vcq();
	}
}
