/*
 * Reads one style element from the import reader and registers it. The style's family attribute
 * picks which concrete element object to create, and its own attributes are read into that object.
 * Each recognised child element is then passed to a property reader that fits that element type,
 * and the finished object is added to the context's style collection. Two string-to-index tables,
 * built on first use and kept in shared static fields, turn element and attribute names into
 * switch indices. The order matters: attributes must be read before the child loop moves the
 * reader on.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class StyleReader
{
	private StyleReader()
	{
	}

	/// <summary>
	/// The reader must be positioned on the style element. A_1 is passed through unchanged to the
	/// style collection's Add call.
	/// </summary>
	internal static void WriteDocument(ImportContext A_0, bool A_1)
	{
		int key = 12;
		AttributeReader reader = A_0.GetReader();
		string elementName = reader.GetName();
		// The attribute value selects the element's concrete type; CreateElement throws if the
		// attribute is absent or its value is not in the family table.
		ElementNode element = CreateElement(reader.GetAttribute(ColumnCollection.b("", key), null));
		ReadAttributes(A_0, element);
		// MoveToNextChild is given the element's own name, so the loop walks only this element's
		// children and stops at its end.
		while (reader.MoveToNextChild(elementName))
		{
			string childName = reader.GetName();
			if (childName == null)
			{
				reader.Skip();
				continue;
			}
			// The table is filled on the first call and reused afterwards; its eleven entries map
			// to indices 0 through 10, one for each case in the switch below.
			if (LookupTables.StyleChildIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(11);
				table.Add(ColumnCollection.b("", key), 0);
				table.Add(ColumnCollection.b("", key), 1);
				table.Add(ColumnCollection.b("", key), 2);
				table.Add(ColumnCollection.b("", key), 3);
				table.Add(ColumnCollection.b("", key), 4);
				table.Add(ColumnCollection.b("", key), 5);
				table.Add(ColumnCollection.b("", key), 6);
				table.Add(ColumnCollection.b("", key), 7);
				table.Add(ColumnCollection.b("", key), 8);
				table.Add(ColumnCollection.b("", key), 9);
				table.Add(ColumnCollection.b("", key), 10);
				LookupTables.StyleChildIndex = table;
			}
			int index;
			// Child names that are not in the table are skipped so the reader moves past their
			// whole subtree.
			if (!LookupTables.StyleChildIndex.TryGetValue(childName, out index))
			{
				reader.Skip();
				continue;
			}
			switch (index)
			{
			// In each case the child is read only when the created element is the type that reader
			// expects; for example, a list-level child affects only a ListItemElement.
			case 0:
				if (element is NamedStyle)
				{
					NamedStyle style = (NamedStyle)element;
					CharacterFormat format = FormatHelper.ReadCharacterFormat(A_0, style);
					// The character format is applied only if it gathered at least one property;
					// an empty format leaves the style unchanged.
					if (format.Count > 0)
					{
						style.ApplyCharacterFormat(format);
					}
				}
				break;
			case 1:
				if (element is ListItemElement)
				{
					ListStyleReader.ReadListStyle(A_0, (ListItemElement)element);
				}
				break;
			case 2:
				if (element is ContentBlock)
				{
					SectionWriter.Write(A_0, (ContentBlock)element);
				}
				break;
			case 3:
				if (element is TableOptions)
				{
					FormatApplier.ApplyRunProperties(A_0, (TableOptions)element);
				}
				break;
			case 4:
				if (element is IntLimit)
				{
					FormatApplier.ApplyPreferredWidth(A_0, (IntLimit)element);
				}
				break;
			case 5:
				if (element is ShapeElement2)
				{
					FormatApplier.ApplyRowFormat(A_0, (ShapeElement2)element);
				}
				break;
			case 6:
				if (element is PictureElement)
				{
					FormatApplier.ApplyCellFormat(A_0, (PictureElement)element);
				}
				break;
			case 7:
				if (element is Bounds)
				{
					ShapeImporter.ImportShape(A_0, (Bounds)element);
				}
				break;
			case 8:
				if (element is RowElement)
				{
					RowFormatter.Apply(A_0, (RowElement)element);
				}
				break;
			case 9:
				if (element is FieldElement)
				{
					FieldWriter.Write(A_0, (FieldElement)element);
				}
				break;
			case 10:
				if (element is ExtendedBounds)
				{
					ContentWriter2.Write(A_0, (ExtendedBounds)element);
				}
				break;
			default:
				reader.Skip();
				break;
			}
		}
		// The element is registered only after all of its children have been read, so the
		// collection receives the fully populated object.
		A_0.GetStyles().Add((FormatTarget)element, A_0.GetDocument(), A_1);
	}

	/// <summary>
	/// Maps a style family value to a new, empty element object. Indices 8 and 9 both yield Bounds,
	/// so two family strings share one type.
	/// </summary>
	private static ElementNode CreateElement(string A_0)
	{
		int key = 18;
		if (A_0 != null)
		{
			if (LookupTables.StyleFamilyIndex == null)
			{
				LookupTables.StyleFamilyIndex = new Dictionary<string, int>(12)
				{
					{
						ColumnCollection.b("", key),
						0
					},
					{
						ColumnCollection.b("", key),
						1
					},
					{
						ColumnCollection.b("", key),
						2
					},
					{
						ColumnCollection.b("", key),
						3
					},
					{
						ColumnCollection.b("", key),
						4
					},
					{
						ColumnCollection.b("", key),
						5
					},
					{
						ColumnCollection.b("", key),
						6
					},
					{
						ColumnCollection.b("", key),
						7
					},
					{
						ColumnCollection.b("", key),
						8
					},
					{
						ColumnCollection.b("", key),
						9
					},
					{
						ColumnCollection.b("", key),
						10
					},
					{
						ColumnCollection.b("", key),
						11
					}
				};
			}
			int index;
			if (LookupTables.StyleFamilyIndex.TryGetValue(A_0, out index))
			{
				switch (index)
				{
				case 0:
					return new NamedStyle();
				case 1:
					return new ListItemElement();
				case 2:
					return new ContentBlock();
				case 3:
					return new RowElement();
				case 4:
					return new TableOptions();
				case 5:
					return new IntLimit();
				case 6:
					return new ShapeElement2();
				case 7:
					return new PictureElement();
				case 8:
					return new Bounds();
				case 9:
					return new Bounds();
				case 10:
					return new FieldElement();
				case 11:
					return new ExtendedBounds();
				}
			}
		}
		// Reached when the value is null or is not in the table; the exception message is
		// formatted with the offending value.
		throw new InvalidOperationException(string.Format(ColumnCollection.b("", key), A_0));
	}

	private static void ReadAttributes(ImportContext A_0, ElementNode A_1)
	{
		int key = 0;
		AttributeReader reader = A_0.GetReader();
		reader.BeginAttributes();
		while (reader.MoveToNextAttribute())
		{
			// Attributes that the shared common-attribute reader recognises are consumed there and
			// are not checked again below.
			if (ImportContext.ReadCommonAttribute(reader, (FormatTarget)A_1))
			{
				continue;
			}
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == ColumnCollection.b("", key))
			{
				A_1.SetName(reader.GetValue());
			}
			else if (name == ColumnCollection.b("", key))
			{
				// The parent and next-style names are passed through SanitizeIdentifier, while the
				// style's own name is stored as read.
				A_1.SetParentName(ValueFormatter.SanitizeIdentifier(reader.GetValue()));
			}
			else if (name == ColumnCollection.b("", key))
			{
				// The level is set only for list elements with an integer value, and it is shifted
				// to zero-based: a value of 1 becomes level 0.
				if (A_1 is ListItemElement && StringHelper.IsInteger(reader.GetValue()))
				{
					((ListItemElement)A_1).SetLevel(reader.GetIntValue() - 1);
				}
			}
			else if (name == ColumnCollection.b("", key))
			{
				A_1.SetNextName(ValueFormatter.SanitizeIdentifier(reader.GetValue()));
			}
		}
	}
}
