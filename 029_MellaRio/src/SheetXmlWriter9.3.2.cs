/*
 * Writes border-related style entries and label items as XML elements through the shared
 * xmlWriter. WriteBorderEntries reads five CellProperties from the worksheet and, for each one
 * that qualifies, writes a header or footer entry, then line-style entries, then a footer entry
 * for its ShapeValue. Each entry writer takes a fresh id from IdPrefix.anaj plus the
 * pre-incremented IdCounter and records it in IdMap under a ref key, so the order of calls fixes
 * which ids the keys receive. WriteLabelItems turns a coordinate's label into FormulaParser2 items
 * via ParseItemList and writes their tokens as nested elements.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Xml.XPath;
using System.Web;
using MellaRio.Core;
using MellaRio.Core.Specialized;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Charts.Trendlines;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.XmlMaps;
using z;


internal partial class SheetXmlWriter9
{
	/// <summary>
	/// The five blocks run in a fixed order, and each entry bumps IdCounter, so moving a block
	/// shifts every later id in IdMap. A line-style entry is skipped when its border's aojb()
	/// equals ColorType.pukb.
	/// </summary>
	private void WriteBorderEntries()
	{
		CellProperties top = worksheet.TopBorder();
		CellProperties bottom = worksheet.BottomBorder();
		CellProperties inner = worksheet.psb();
		CellProperties right = worksheet.RightBorder();
		CellProperties left = worksheet.LeftBorder();
		if (top.IsMerged())
		{
			WriteHeaderEntry(top, NamedRefKey);
			if (top.OutlineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(top.OutlineBorder(), ExtentRefKey, true);
			}
			if (top.LineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(top.LineBorder(), OriginRefKey, true);
			}
			WriteFooterEntry(top.ShapeValue(), PrimaryRefKey);
		}
		// The bottom block also runs when FormulaReferenceHelper.IsOperatorKind(ShapeRoot) is
		// true, even if bottom is not merged.
		if (bottom.IsMerged() || FormulaReferenceHelper.IsOperatorKind(ShapeRoot))
		{
			WriteFooterEntry(bottom, SextaryRefKey);
			if (bottom.OutlineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(bottom.OutlineBorder(), OffsetRefKey, true);
			}
			if (bottom.LineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(bottom.LineBorder(), AnchorRefKey, true);
			}
			WriteFooterEntry(bottom.ShapeValue(), SecondaryRefKey);
		}
		if (inner.IsMerged())
		{
			WriteFooterEntry(inner, ShapeRefKey);
			if (inner.OutlineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(inner.OutlineBorder(), OffsetRefKey, true);
			}
			if (inner.LineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(inner.LineBorder(), AnchorRefKey, true);
			}
			WriteFooterEntry(inner.ShapeValue(), QuinaryRefKey);
		}
		if (right.IsMerged())
		{
			WriteHeaderEntry(right, TargetRefKey);
			if (right.OutlineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(right.OutlineBorder(), StyleRefKey, true);
			}
			if (right.LineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(right.LineBorder(), ChildRefKey, true);
			}
			WriteFooterEntry(right.ShapeValue(), TertiaryRefKey);
		}
		if (left.IsMerged())
		{
			WriteFooterEntry(left, ElementRefKey);
			if (left.OutlineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(left.OutlineBorder(), TransformRefKey, true);
			}
			if (left.LineBorder().aojb() != ColorType.pukb)
			{
				WriteLineStyleEntry(left.LineBorder(), GroupRefKey, true);
			}
			WriteFooterEntry(left.ShapeValue(), QuaternaryRefKey);
		}
	}

	/// <summary>
	/// The id attribute uses the pre-incremented counter, and IdMap.Add rebuilds the id from
	/// IdCounter afterwards. The two strings match only if the nested writers leave IdCounter
	/// unchanged.
	/// </summary>
	private void WriteHeaderEntry(CellProperties properties, string key)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + ++IdCounter);
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, HeaderValue);
		WriteSheetSection(properties);
		WriteColorStyle(properties.Font().mup(), properties.Border(), properties.Font().mut());
		WriteLanguageElement(properties.ryy().ahzk());
		xmlWriter.WriteEndElement();
		IdMap.Add(key, IdPrefix.anaj + IdCounter);
	}

	/// <summary>
	/// Same shape as WriteHeaderEntry, but it marks the element with FooterValue and writes view
	/// options instead of a sheet section.
	/// </summary>
	private void WriteFooterEntry(CellProperties properties, string key)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + ++IdCounter);
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, FooterValue);
		WriteViewOptions(properties);
		WriteColorStyle(properties.Font().mup(), properties.Border(), properties.Font().mut());
		WriteLanguageElement(properties.ryy().ahzk());
		xmlWriter.WriteEndElement();
		IdMap.Add(key, IdPrefix.anaj + IdCounter);
	}

	/// <summary>
	/// Writes no header or footer marker. The nested flag is passed unchanged to
	/// WriteColorStyleNested, together with the style's aois() value.
	/// </summary>
	private void WriteLineStyleEntry(StyleSource2 style, string key, bool nested)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + ++IdCounter);
		xmlWriter.WriteAttributeString("", "", null, "");
		WriteColorStyleNested(style.aois(), style, null, nested);
		xmlWriter.WriteEndElement();
		IdMap.Add(key, IdPrefix.anaj + IdCounter);
	}

	/// <summary>
	/// Writes a HeaderValue element holding a size child built from the values 2 and 1.
	/// </summary>
	private void WriteHeaderReference(Coordinate2 coordinate)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteAttributeString("", "", null, HeaderValue);
		WriteSizeElement(2, 1);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Returns the Source of the first parsed item, or null when the label is null or parsing
	/// yields no items.
	/// </summary>
	private string WriteLabelItems(Coordinate2 coordinate)
	{
		string text = null;
		string label = coordinate.Label();
		if (label != null)
		{
			ArrayList arrayList = ParseItemList(coordinate.SecondsValue(), label);
			text = null;
			foreach (FormulaParser2 item in arrayList)
			{
				// Each item's element name comes from its ErrorClass state. Each of its tokens
				// becomes a child element named from the token's operator kind.
				xmlWriter.WriteStartElement("" + FormulaReferenceHelper.ErrorClassToText(item.State) + "");
				xmlWriter.WriteAttributeString("", "", null, item.Source);
				if (text == null)
				{
					text = item.Source;
				}
				foreach (AttributeList attributes in item.Tokens)
				{
					xmlWriter.WriteStartElement("" + FormulaReferenceHelper.OperatorKindToText(attributes.amzs));
					foreach (string[] pair in attributes.amzt)
					{
						// Each pair holds an attribute name at index 0 and its value at index 1.
						xmlWriter.WriteAttributeString("", pair[0], null, pair[1]);
					}
					string content = attributes.amzu;
					if (content != null)
					{
						xmlWriter.WriteString(content);
					}
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
		}
		return text;
	}

	private void WriteLanguageElement(Coordinate2 coordinate)
	{
		xmlWriter.WriteStartElement("");
		// The Name is split on '-' and the first two parts are written. A Name without a hyphen
		// yields a one-element array, and array[1] then throws IndexOutOfRangeException.
		string[] array = Workbook.ehz().jso().acyd().xhj()
			.Name.Split('-');
		xmlWriter.WriteAttributeString("", "", null, TypeNameValue);
		xmlWriter.WriteAttributeString("", "", null, array[0]);
		xmlWriter.WriteAttributeString("", "", null, array[1]);
		WriteSizeElement(2, 1);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// An attribute is written only for a value above zero. For example, (2, 1) writes both
	/// attributes, while (0, 1) writes only the second.
	/// </summary>
	private void WriteSizeElement(int first, int second)
	{
		xmlWriter.WriteStartElement("");
		if (first > 0)
		{
			xmlWriter.WriteAttributeString("", "", null, first.ToString());
		}
		if (second > 0)
		{
			xmlWriter.WriteAttributeString("", "", null, second.ToString());
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteTextElement(string text)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteString(text);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// An attribute for value is written only when value is neither null nor empty. When flagged is
	/// true, one more attribute follows it.
	/// </summary>
	private void WritePrefixedElement(string name, string value, bool flagged)
	{
		xmlWriter.WriteStartElement("" + name);
		if (value != null && value != "")
		{
			xmlWriter.WriteAttributeString("", "", null, value);
		}
		if (flagged)
		{
			xmlWriter.WriteAttributeString("", "", null, "");
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Builds one FormulaParser2 per part of text. An empty text with a positive code is first
	/// replaced by AuxiliaryResolver.auxa(code).
	/// </summary>
	private ArrayList ParseItemList(int code, string text)
	{
		ArrayList arrayList = new ArrayList();
		if (FormulaReferenceHelper.IsNullOrEmpty(text) && code > 0)
		{
			text = AuxiliaryResolver.auxa(code);
		}
		// If text is still empty, a positive code yields a single parser initialised from the
		// code. A zero or negative code yields an empty list.
		if (FormulaReferenceHelper.IsNullOrEmpty(text))
		{
			if (code > 0)
			{
				FormulaParser2 parser = new FormulaParser2();
				parser.InitializeFromCode(code);
				arrayList.Add(parser);
			}
			return arrayList;
		}
		if (text.IndexOf("") != -1)
		{
			AddFallbackItem(code, arrayList);
			return arrayList;
		}
		string[] array = FormulaReferenceHelper.SplitQuotedList(text);
		// A text that splits into at most one part gives a single parser whose source is built
		// from code alone.
		if (array.Length <= 1)
		{
			FormulaParser2 parser = new FormulaParser2();
			parser.ParseExpression("" + code, code, text);
			arrayList.Add(parser);
			return arrayList;
		}
		// With two or more parts, every part except the last gets a source built from code and its
		// index, plus one extra item pair. For three parts, indices 0 and 1 take indexed sources,
		// index 2 takes the code-only source, and AddAddressRows(3) then runs on the index-2
		// parser. Here current is never null at that call, since the loop runs at least twice.
		FormulaParser2 current = null;
		for (int i = 0; i < array.Length; i++)
		{
			string source;
			if (i == array.Length - 1)
			{
				source = "" + code;
			}
			else
			{
				source = "" + code + "" + i;
			}
			current = new FormulaParser2();
			current.ParseExpression(source, code, array[i]);
			if (i != array.Length - 1)
			{
				current.Items.Add(new string[2]
				{
					"",
					""
				});
			}
			arrayList.Add(current);
		}
		current.AddAddressRows(array.Length);
		return arrayList;
	}

	/// <summary>
	/// Adds one parser whose Source is built from code and whose State is ErrorClass.ehkk. It holds
	/// a single dyoe-kind AttributeList carrying one attribute pair. The parser is added to the
	/// list before it is filled, so the list sees the later changes through the same reference.
	/// </summary>
	private void AddFallbackItem(int code, ArrayList list)
	{
		FormulaParser2 parser = new FormulaParser2();
		list.Add(parser);
		parser.Source = "" + code;
		parser.State = ErrorClass.ehkk;
		AttributeList attributes = new AttributeList(ContentKind3.dyoe, null);
		parser.Tokens.Add(attributes);
		attributes.amzt.Add(new string[2]
		{
			"",
			""
		});
	}
}
