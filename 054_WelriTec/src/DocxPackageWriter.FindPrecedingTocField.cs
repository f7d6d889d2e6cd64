/*
 * Helpers for the document package writer. One walks backward through a paragraph's siblings to
 * find the field that encloses it, balancing nested field ends. Another rescans an XML stream from
 * its start and gathers non-empty attribute values from elements named in a lookup table that is
 * built on first use. A third checks whether two named styles are table styles, and the static
 * constructor fills the shared hexadecimal digit table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Returns the nearest preceding Field, or the TOCField of a preceding TableOfContent, that no
	/// later field end has closed; returns null once the start of the sibling chain is passed.
	/// </summary>
	private WelriTec.Fields.ParagraphBase FindPrecedingTocField(WelriTec.Fields.ParagraphBase paragraphItem)
	{
		// Counts field ends passed whose opening field has not been met yet. Trace: siblings F1,
		// F2, End, paragraph; walking back, End raises this to 1, F2 lowers it to 0, and F1 is
		// returned.
		int num = 0;
		WelriTec.Interface.IDocumentObject documentObject = paragraphItem.PreviousSibling;
		while (documentObject != null)
		{
			WelriTec.Fields.Field field = documentObject as WelriTec.Fields.Field;
			WelriTec.Fields.TableOfContent tableOfContent = documentObject as WelriTec.Fields.TableOfContent;
			WelriTec.Fields.FieldMark fieldMark = documentObject as WelriTec.Fields.FieldMark;
			// A field start met while the count is above zero belongs to a nested field that
			// closed before the paragraph, so it only cancels one pending end.
			if (field != null || tableOfContent != null)
			{
				if (num == 0)
				{
					if (tableOfContent != null)
					{
						return tableOfContent.TOCField;
					}
					return field;
				}
				num--;
			}
			// Only FieldEnd marks raise the count; other mark types are passed over.
			if (fieldMark != null && fieldMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
			{
				num++;
			}
			documentObject = documentObject.PreviousSibling;
		}
		return null;
	}

	/// <summary>
	/// The reader starts at position zero, so the stream must be seekable. The result keeps
	/// document order, and empty attribute values are never added.
	/// </summary>
	private List<string> ReadXmlTextValues(Stream stream)
	{
		int n = 2;
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		List<string> list = new List<string>();
		bool flag;
		do
		{
			flag = false;
			xmlReader.Read();
			string text = string.Empty;
			string text2 = string.Empty;
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				string id = xmlReader.LocalName;
				if (id != null)
				{
					// The nine-name table is built once, on first use, and kept in the shared
					// LookupTables field for later calls.
					if (LookupTables.ElementKinds == null)
					{
						LookupTables.ElementKinds = new Dictionary<string, int>(9)
						{
							{
								ColumnCollection.b("", n),
								0
							},
							{
								ColumnCollection.b("", n),
								1
							},
							{
								ColumnCollection.b("", n),
								2
							},
							{
								ColumnCollection.b("", n),
								3
							},
							{
								ColumnCollection.b("", n),
								4
							},
							{
								ColumnCollection.b("", n),
								5
							},
							{
								ColumnCollection.b("", n),
								6
							},
							{
								ColumnCollection.b("", n),
								7
							},
							{
								ColumnCollection.b("", n),
								8
							}
						};
					}
					int value;
					if (LookupTables.ElementKinds.TryGetValue(id, out value))
					{
						switch (value)
						{
						// Kinds 0 to 6 can yield two values per element: one matching attribute
						// name fills text and another fills text2. If an attribute repeats, the
						// last one read wins.
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						{
							int attributeCount = xmlReader.AttributeCount;
							for (int position = 0; position < attributeCount; position++)
							{
								xmlReader.MoveToAttribute(position);
								if (xmlReader.Prefix == ColumnCollection.b("", n))
								{
									if (xmlReader.LocalName == ColumnCollection.b("", n))
									{
										text = xmlReader.Value;
									}
									else if (xmlReader.LocalName == ColumnCollection.b("", n))
									{
										text2 = xmlReader.Value;
									}
								}
							}
							break;
						}
						// Kind 7 yields at most one value per element.
						case 7:
						{
							int attributeCount = xmlReader.AttributeCount;
							for (int position = 0; position < attributeCount; position++)
							{
								xmlReader.MoveToAttribute(position);
								if (xmlReader.Prefix == ColumnCollection.b("", n) && xmlReader.LocalName == ColumnCollection.b("", n))
								{
									text = xmlReader.Value;
								}
							}
							break;
						}
						// Kind 8 adds each matching attribute at once, in attribute order, instead
						// of keeping only the last one.
						case 8:
						{
							int attributeCount = xmlReader.AttributeCount;
							for (int position = 0; position < attributeCount; position++)
							{
								xmlReader.MoveToAttribute(position);
								if (xmlReader.Prefix != ColumnCollection.b("", n))
								{
									continue;
								}
								if (xmlReader.LocalName == ColumnCollection.b("", n))
								{
									text = xmlReader.Value;
								}
								else if (xmlReader.LocalName == ColumnCollection.b("", n))
								{
									text = xmlReader.Value;
								}
								else if (xmlReader.LocalName == ColumnCollection.b("", n))
								{
									text = xmlReader.Value;
								}
								else if (xmlReader.LocalName == ColumnCollection.b("", n))
								{
									text = xmlReader.Value;
								}
								else
								{
									continue;
								}
								if (!string.IsNullOrEmpty(text))
								{
									list.Add(text);
								}
							}
							// Marks the element as handled so the shared add below does not append
							// the last value a second time.
							flag = true;
							break;
						}
						}
					}
				}
			}
			// Runs after every node, so text from kinds 0 to 7 is added before text2.
			if (!string.IsNullOrEmpty(text) && !flag)
			{
				list.Add(text);
			}
			if (!string.IsNullOrEmpty(text2))
			{
				list.Add(text2);
			}
		}
		while (!xmlReader.EOF);
		return list;
	}

	/// <summary>
	/// Returns true when either of the two names resolves to a style of the table style type.
	/// Missing styles are skipped, and false means neither name is a table style.
	/// </summary>
	private bool HasNoNonTableStyle()
	{
		WelriTec.Documents.Style style = adit.Styles.FindByName("normal");
		if (style != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		style = adit.Styles.FindByName("head 1");
		if (style != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		style = adit.Styles.FindByName("normal");
		if (style != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		style = adit.Styles.FindByName("head 1");
		if (style != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// HexDigits maps a value from 0 to 15 to its uppercase hexadecimal character, so 10 gives 'A'
	/// and 15 gives 'F'.
	/// </summary>
	static DocxPackageWriter()
	{
		HexDigits = new char[16]
		{
			'0',
			'1',
			'2',
			'3',
			'4',
			'5',
			'6',
			'7',
			'8',
			'9',
			'A',
			'B',
			'C',
			'D',
			'E',
			'F'
		};
	}
}
