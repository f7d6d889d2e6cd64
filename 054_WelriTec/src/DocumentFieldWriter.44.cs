/*
 * Writes document-level settings and a separate web-settings part as XML, through the shared
 * writer and namespaceMap fields. The protection, variables, footnote, endnote and boolean-setting
 * methods each emit at most one element, with any children, into whatever stream the writer
 * currently targets. SaveWebSettings replaces writer and namespaceMap with a new memory-backed
 * writer, builds a whole part and stores it in archive, so any call made after it writes into that
 * new stream. WriteSection recurses over a tree of BorderNode objects for that part.
 * SaveExtraParts copies one existing part from the loaded package into archive unchanged.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Maps A_0 to an attribute value; A_1 selects between two fixed values for the second
	/// attribute. When the document's LegacyHash is nonzero, a salted hash of it and its salt are
	/// also written.
	/// </summary>
	private void WriteDocumentProtection(ProtectionType A_0, bool A_1)
	{
		// Protection types without a case keep this empty string, and the check below then returns
		// before anything is written.
		string text = string.Empty;
		switch (A_0)
		{
		case ProtectionType.AllowOnlyComments:
			text = BookmarkStart.b(52223, 5);
			break;
		case ProtectionType.AllowOnlyFormFields:
			text = BookmarkStart.b(52217, 5);
			break;
		case ProtectionType.AllowOnlyRevisions:
			text = BookmarkStart.b(52336, 5);
			break;
		case ProtectionType.AllowOnlyReading:
			text = BookmarkStart.b(52288, 5);
			break;
		}
		if (!(text != string.Empty))
		{
			return;
		}
		writer.StartElementInNamespace(BookmarkStart.b(51952, 5), namespaceMap[BookmarkStart.b(51952, 5)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51958, 5), namespaceMap[BookmarkStart.b(51958, 5)], text);
		writer.WriteEncodedAttribute(BookmarkStart.b(51967, 5), namespaceMap[BookmarkStart.b(51967, 5)], A_1 ? BookmarkStart.b(51913, 5) : BookmarkStart.b(51918, 5));
		// A LegacyHash of zero writes the element without any hash attributes.
		if (document.LegacyHash != 0)
		{
			PasswordHasher hasher = new PasswordHasher();
			writer.WriteEncodedAttribute(BookmarkStart.b(51936, 5), namespaceMap[BookmarkStart.b(51936, 5)], BookmarkStart.b(51945, 5));
			writer.WriteEncodedAttribute(BookmarkStart.b(51925, 5), namespaceMap[BookmarkStart.b(51925, 5)], BookmarkStart.b(51930, 5));
			writer.WriteEncodedAttribute(BookmarkStart.b(51897, 5), namespaceMap[BookmarkStart.b(51897, 5)], BookmarkStart.b(51902, 5));
			// The values 4 and 100000 are written as decimal text, e.g. "100000".
			writer.WriteEncodedAttribute(BookmarkStart.b(51891, 5), namespaceMap[BookmarkStart.b(51891, 5)], 4.ToString());
			writer.WriteEncodedAttribute(BookmarkStart.b(51881, 5), namespaceMap[BookmarkStart.b(51881, 5)], 100000.ToString());
			// The same 16-byte salt is both passed to HashPassword and written below, so the
			// stored salt matches the one used for the hash. In Base64, 16 bytes become 24
			// characters, ending in "==".
			byte[] array = hasher.GenerateSalt(16);
			byte[] array2 = hasher.HashPassword(array, document.LegacyHash);
			writer.WriteEncodedAttribute(BookmarkStart.b(51860, 5), namespaceMap[BookmarkStart.b(51860, 5)], Convert.ToBase64String(array2));
			writer.WriteEncodedAttribute(BookmarkStart.b(51851, 5), namespaceMap[BookmarkStart.b(51851, 5)], Convert.ToBase64String(array));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes one wrapper element, then one child per key of A_0.Items, with the key and its value
	/// as attributes. An empty collection still produces the empty wrapper.
	/// </summary>
	private void WriteDocumentVariables(VariableCollection A_0)
	{
		writer.StartElementInNamespace(BookmarkStart.b(51802, 6), namespaceMap[BookmarkStart.b(51802, 6)]);
		string text2 = string.Empty;
		// Keys come straight from Items, so each lookup below finds its key, and every child gets
		// its own value rather than the previous key's.
		foreach (string text in A_0.Items.Keys)
		{
			if (A_0.Items.ContainsKey(text))
			{
				text2 = A_0.Items[text];
			}
			writer.StartElementInNamespace(BookmarkStart.b(51790, 6), namespaceMap[BookmarkStart.b(51790, 6)]);
			writer.WriteEncodedAttribute(BookmarkStart.b(51773, 6), namespaceMap[BookmarkStart.b(51773, 6)], text);
			writer.WriteEncodedAttribute(BookmarkStart.b(51770, 6), namespaceMap[BookmarkStart.b(51770, 6)], text2);
			writer.EndElement();
		}
		writer.EndElement();
	}

	private void WriteDefaultSection()
	{
		WriteSection(null, false);
	}

	/// <summary>
	/// Writes only when the endnote position is the enum's default value; any other position writes
	/// nothing.
	/// </summary>
	private void WriteEndnoteProperties()
	{
		if (document.EndnoteOptions.Position != default(EndnotePosition))
		{
			return;
		}
		writer.StartElementInNamespace(BookmarkStart.b(51758, 13), namespaceMap[BookmarkStart.b(51758, 13)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51719, 13), namespaceMap[BookmarkStart.b(51719, 13)], BookmarkStart.b(51732, 13));
		writer.EndElement();
	}

	private void WriteFootnoteProperties()
	{
		// This position writes its own element and returns, so the endnote branch below is
		// skipped.
		if (document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			writer.StartElementInNamespace(BookmarkStart.b(51699, 5), namespaceMap[BookmarkStart.b(51699, 5)]);
			writer.WriteEncodedAttribute(BookmarkStart.b(51686, 5), namespaceMap[BookmarkStart.b(51686, 5)], BookmarkStart.b(51717, 5));
			writer.EndElement();
			return;
		}
		// With the default footnote position, output falls to WriteEndnoteProperties, which still
		// applies its own endnote-position check.
		if (document.FootnoteOptions.Position == default(FootnotePosition))
		{
			WriteEndnoteProperties();
		}
	}

	private void WriteBooleanSetting(bool A_0, int A_1)
	{
		// The element name depends on A_0, but the namespace on the next line is always looked up
		// with the false-branch key.
		string param = ((!A_0) ? BookmarkStart.b(51690, 10) : BookmarkStart.b(51706, 10));
		writer.StartElementInNamespace(param, namespaceMap[BookmarkStart.b(51690, 10)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51663, 10), namespaceMap[BookmarkStart.b(51663, 10)], A_1.ToString());
		writer.EndElement();
	}

	private void SaveWebSettings()
	{
		// Replaces the shared namespaceMap and writer; later writes on this instance go to
		// memoryStream, not to the earlier target.
		namespaceMap = document.DocxNameSpace.xjj()[3];
		MemoryStream memoryStream = new MemoryStream();
		writer = CreateXmlWriter(memoryStream);
		writer.StartFullElement(BookmarkStart.b(51597, 8), BookmarkStart.b(51576, 8), namespaceMap[BookmarkStart.b(51576, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51759, 8), BookmarkStart.b(51583, 8), null, namespaceMap[BookmarkStart.b(51583, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51621, 8), BookmarkStart.b(51616, 8), null, namespaceMap[BookmarkStart.b(51616, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51591, 8), BookmarkStart.b(51640, 8), null, namespaceMap[BookmarkStart.b(51640, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51682, 8), BookmarkStart.b(51623, 8), null, namespaceMap[BookmarkStart.b(51623, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51627, 8), BookmarkStart.b(51670, 8), null, namespaceMap[BookmarkStart.b(51670, 8)]);
		writer.WriteFullAttribute(BookmarkStart.b(51661, 8), BookmarkStart.b(51718, 8), null, BookmarkStart.b(51581, 8));
		// The list element is emitted only when neh() has items, and each item writes its whole
		// subtree through WriteSection.
		if (document.WebSettings.neh().Count > 0)
		{
			writer.StartFullElement(BookmarkStart.b(51736, 8), BookmarkStart.b(51849, 8), namespaceMap[BookmarkStart.b(51849, 8)]);
			{
				foreach (BorderNode item in document.WebSettings.neh())
				{
					WriteSection(item);
				}
			}
			writer.EndElement();
		}
		if (document.WebSettings.nek())
		{
			writer.StartFullElement(BookmarkStart.b(51744, 8), BookmarkStart.b(51818, 8), namespaceMap[BookmarkStart.b(51818, 8)]);
			// The alignment element is still written when nej() is None; only its attribute is
			// left out.
			if (document.WebSettings.nej() != ColumnAlignment.None)
			{
				writer.WriteEncodedAttribute(BookmarkStart.b(51759, 8), namespaceMap[BookmarkStart.b(51759, 8)], ToAttributeValue(document.WebSettings.nej()));
			}
			writer.EndElement();
		}
		if (document.WebSettings.nel())
		{
			writer.StartElementInNamespace(BookmarkStart.b(51704, 8), namespaceMap[BookmarkStart.b(51704, 8)]);
			writer.EndElement();
		}
		if (document.WebSettings.nen())
		{
			writer.StartElementInNamespace(BookmarkStart.b(51848, 8), namespaceMap[BookmarkStart.b(51848, 8)]);
			writer.EndElement();
		}
		if (document.WebSettings.neo())
		{
			writer.StartElementInNamespace(BookmarkStart.b(51666, 8), namespaceMap[BookmarkStart.b(51666, 8)]);
			writer.EndElement();
		}
		if (document.WebSettings.nep())
		{
			writer.StartElementInNamespace(BookmarkStart.b(51781, 8), namespaceMap[BookmarkStart.b(51781, 8)]);
			writer.EndElement();
		}
		if (document.WebSettings.nem())
		{
			writer.StartElementInNamespace(BookmarkStart.b(51793, 8), namespaceMap[BookmarkStart.b(51793, 8)]);
			writer.EndElement();
		}
		// A value of 96 writes no element; any other value, e.g. 120, is written as the text
		// "120".
		if (document.WebSettings.ner() != 96)
		{
			writer.StartElementInNamespace(BookmarkStart.b(51784, 8), namespaceMap[BookmarkStart.b(51784, 8)]);
			XmlContentWriter xmlWriter = writer;
			string param = BookmarkStart.b(51774, 8);
			int num = document.WebSettings.ner();
			xmlWriter.WriteQualifiedAttribute(param, num.ToString());
			writer.EndElement();
		}
		if (document.WebSettings.neq() != ViewLayoutMode.Size800x600)
		{
			writer.StartElementInNamespace(BookmarkStart.b(51810, 8), namespaceMap[BookmarkStart.b(51810, 8)]);
			writer.WriteQualifiedAttribute(BookmarkStart.b(51823, 8), document.WebSettings.nej(document.WebSettings.neq()));
			writer.EndElement();
		}
		writer.EndElement();
		// Flush pushes buffered XML into memoryStream before archive.tjb receives the stream.
		writer.Flush();
		archive.tjb(BookmarkStart.b(51750, 8), memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes the node's nfd() value, four single-attribute children from the sides of nfb(), the
	/// borders from nfc(), then the children from nfg() by recursion. Nesting depth in the output
	/// equals the tree's depth.
	/// </summary>
	private void WriteSection(BorderNode A_0)
	{
		writer.StartFullElement(BookmarkStart.b(51673, 12), BookmarkStart.b(51654, 12), namespaceMap[BookmarkStart.b(51654, 12)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51625, 12), namespaceMap[BookmarkStart.b(51625, 12)], A_0.nfd().ToString());
		writer.StartFullElement(BookmarkStart.b(51598, 12), BookmarkStart.b(51595, 12), namespaceMap[BookmarkStart.b(51595, 12)]);
		// Each side is multiplied by 20 before formatting, e.g. a Left of 1.5 gives 30.
		writer.WriteEncodedAttribute(BookmarkStart.b(51592, 12), namespaceMap[BookmarkStart.b(51592, 12)], FormatRoundedNumber(A_0.nfb().Left * 20f));
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b(51612, 12), BookmarkStart.b(51593, 12), namespaceMap[BookmarkStart.b(51593, 12)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51648, 12), namespaceMap[BookmarkStart.b(51648, 12)], FormatRoundedNumber(A_0.nfb().Right * 20f));
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b(51634, 12), BookmarkStart.b(51533, 12), namespaceMap[BookmarkStart.b(51533, 12)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51522, 12), namespaceMap[BookmarkStart.b(51522, 12)], FormatRoundedNumber(A_0.nfb().Top * 20f));
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b(51495, 12), BookmarkStart.b(51542, 12), namespaceMap[BookmarkStart.b(51542, 12)]);
		writer.WriteEncodedAttribute(BookmarkStart.b(51557, 12), namespaceMap[BookmarkStart.b(51557, 12)], FormatRoundedNumber(A_0.nfb().Bottom * 20f));
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b(51532, 12), BookmarkStart.b(51543, 12), namespaceMap[BookmarkStart.b(51543, 12)]);
		// Borders are written in the order top, left, bottom, right, each with the value 8.
		WriteBorder(A_0.nfc().Top, BookmarkStart.b(51572, 12), 8);
		WriteBorder(A_0.nfc().Left, BookmarkStart.b(51561, 12), 8);
		WriteBorder(A_0.nfc().Bottom, BookmarkStart.b(51552, 12), 8);
		WriteBorder(A_0.nfc().Right, BookmarkStart.b(51541, 12), 8);
		writer.EndElement();
		// With no child nodes, this EndElement closes the element opened at the start of the
		// method, keeping start and end calls balanced on the early return.
		if (A_0.nfg().Count <= 0)
		{
			writer.EndElement();
			return;
		}
		writer.StartFullElement(BookmarkStart.b(51620, 12), BookmarkStart.b(51641, 12), namespaceMap[BookmarkStart.b(51641, 12)]);
		{
			foreach (BorderNode item in A_0.nfg())
			{
				WriteSection(item);
			}
		}
		writer.EndElement();
		// The first EndElement closes the child-list element; this one closes the node's own
		// element.
		writer.EndElement();
	}

	private void SaveExtraParts()
	{
		// A document without a loaded package has no part to copy, so nothing is written.
		if (document.DocxPackage == null)
		{
			return;
		}
		PartContainer partContainer = document.DocxPackage.ahay(BookmarkStart.b(51444, 3));
		if (!partContainer.ahat().ContainsKey(BookmarkStart.b(51450, 3)))
		{
			return;
		}
		ContentPart part = partContainer.ahat()[BookmarkStart.b(51450, 3)];
		// The archive entry uses the same name as the lookup key, and the part's content from
		// fbr() is passed through unchanged.
		archive.tjb(BookmarkStart.b(51450, 3), part.fbr(), false, FileAttributes.Archive);
	}

	private string ToAttributeValue(ColumnAlignment A_0)
	{
		// None and any unlisted value both give an empty string. SaveWebSettings never passes
		// None, because it checks for it first.
		switch (A_0)
		{
		case ColumnAlignment.None:
			return string.Empty;
		case ColumnAlignment.Left:
			return BookmarkStart.b(51518, 16);
		case ColumnAlignment.Center:
			return BookmarkStart.b(51495, 16);
		case ColumnAlignment.Right:
			return BookmarkStart.b(51430, 16);
		case ColumnAlignment.Justify:
			return BookmarkStart.b(51421, 16);
		default:
			return string.Empty;
		}
	}
}
