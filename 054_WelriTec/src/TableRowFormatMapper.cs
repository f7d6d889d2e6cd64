/*
 * Reads the child elements of the reader's current element and applies each recognised one to a
 * RowFormat. Element names are mapped to case numbers through a dictionary built on first use and
 * kept in LookupTables.RowPropertyMap. Unknown or unnamed elements are skipped. Widths pass
 * through CopyWidth, height attributes through ReadRowHeight, and one element hands the whole
 * context to AttributeWriter.ReadRowFormat.
 */
using WelriTec;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Linq;

internal class TableRowFormatMapper
{
	private TableRowFormatMapper()
	{
	}

    internal static void ApplyRowFormat(RowFormat A_0, DocumentContext4 A_1)
	{
        DocumentReader @this = A_1.GetReader();
		// The parent's name is captured before the loop, because ReadInside needs it to know when
		// the row properties end.
		string elementName = @this.LocalName();
		while (@this.ReadInside(elementName))
		{
			string opt = @this.LocalName();
			if (opt == null)
			{
				@this.Skip();
				continue;
			}
			// Built only when the shared map is null and then reused by later calls.
			if (LookupTables.RowPropertyMap == null)
			{
				var dictionary = new Dictionary<string, int>(12);
				dictionary.Add(BookmarkStart.b("☯縱郳둵⽍", 2), 0);
				dictionary.Add(BookmarkStart.b("☯縱郳둵", 2), 1);
				dictionary.Add(BookmarkStart.b("☯縱郳둵㿍", 2), 2);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䡍", 2), 3);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䧍", 2), 4);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䍍", 2), 5);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䳍", 2), 6);
				dictionary.Add(BookmarkStart.b("☯縱郳둵乍", 2), 7);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䉍", 2), 8);
				dictionary.Add(BookmarkStart.b("☯縱郳둵䷍", 2), 9);
				dictionary.Add(BookmarkStart.b("☯縱郳둵んꑤ", 2), 10);
				dictionary.Add(BookmarkStart.b("☯縱郳둵㔍", 2), 11);
				LookupTables.RowPropertyMap = dictionary;
			}
			if (!LookupTables.RowPropertyMap.TryGetValue(opt, out int length))
			{
				@this.Skip();
				continue;
			}
			switch (length)
			{
				case 0:
				{
					@this.Finish();
					break;
				}
				case 1:
				{
					@this.Skip();
					break;
				}
				case 2:
				{
					CopyWidth(A_0.GridBeforeWidth, @this.ReadPreferredWidth());
					break;
				}
				case 3:
				{
					CopyWidth(A_0.GridAfterWidth, @this.ReadPreferredWidth());
					break;
				}
				case 4:
				{
					A_0.GridBefore = @this.ReadInt();
					break;
				}
				case 5:
				{
					A_0.GridAfter = @this.ReadInt();
					break;
				}
				case 6:
				{
					// The value read is inverted: a true value in the source sets
					// IsBreakAcrossPages to false.
					A_0.IsBreakAcrossPages = !@this.ReadBool();
					break;
				}
				case 7:
				{
					ReadRowHeight(A_0, @this);
					break;
				}
				case 8:
				{
					A_0.IsHeader = @this.ReadBool();
					break;
				}
				case 9:
				{
					A_0.CellSpacingEx = @this.ReadLineWidth();
					break;
				}
				case 10:
				{
					A_0.HorizontalAlignment = EnumTextConverter.ParseRowAlignment(@this.ReadValue());
					break;
				}
				case 11:
				{
					// Receives the whole context rather than the reader, so that method does its
					// own reading.
					AttributeWriter.ReadRowFormat(A_1, A_0);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies a preferred width into the other width type; Twip and Percentage map across, and any
	/// other type, Auto included, ends as Auto. The value is narrowed to float.
	/// </summary>
	private static void CopyWidth(PreferredWidth2 A_0, WelriTec.PreferredWidth A_1)
	{
		WidthType2 widthType = WidthType2.Auto;
		switch (A_1.Type)
		{
			case WelriTec.WidthType.Twip:
			{
				widthType = WidthType2.Twip;
				break;
			}
			case WelriTec.WidthType.Percentage:
			{
				widthType = WidthType2.Percentage;
				break;
			}
		}
		A_0.SetType(widthType);
		A_0.SetValue((float)A_1.Value);
	}

	/// <summary>
	/// Walks the current element's attributes: two attribute names set HeightType and a third sets
	/// Height in points. If a height arrives without either type attribute, HeightType defaults to
	/// AtLeast; for example, a lone height attribute gives that height with AtLeast. With both type
	/// attributes present, the later one wins.
	/// </summary>
	private static void ReadRowHeight(RowFormat A_0, DocumentReader A_1)
	{
		bool HeightSetted = false;
		bool hasHeight = false;
		string opt;
		while (A_1.MoveToNextAttribute())
		{
			if ((opt = A_1.LocalName()) == null)
				continue;
			if (opt == BookmarkStart.b("☯縱郳듵鱽鉙", 15))
			{
				A_0.HeightType = EnumTextConverter.ParseRowHeightType(A_1.Value());
				HeightSetted = true;
				continue;
			}
			if (opt == BookmarkStart.b("☯縱郳듵ἵ鉙", 15))
			{
				A_0.HeightType = EnumTextConverter.ParseRowHeightType(A_1.Value());
				HeightSetted = true;
				continue;
			}
			if (opt == BookmarkStart.b("☯縱郳듵ⅵ鉙", 15))
			{
				A_0.Height = A_1.ReadSpacingPoints();
				hasHeight = true;
			}
		}
		if (hasHeight && !HeightSetted)
			A_0.HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
	}
}
