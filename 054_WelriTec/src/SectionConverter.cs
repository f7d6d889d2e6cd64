using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;

internal class SectionConverter
{
	private SectionConverter()
	{
	}

	internal static void WriteSection(Section section, IWriterContext context)
	{
		WordAttrCollection wordAttrCollection = section.SectPr;
		Utf8RtfWriter writer = context.ᜁ();
		writer.ᜊ(BookmarkStart.b("", 3));
		if (context.ᜂ())
		{
			writer.WriteAttributeString(BookmarkStart.b("", 3), HtmlColorCodec.ObjectToHex(wordAttrCollection.GetAttrValue(2250)));
		}
		WriteHeadersFooters(section, context);
		WriteSectionProperties(wordAttrCollection, false, context);
		if (wordAttrCollection.FormatRevision != null && wordAttrCollection.IsChangedFormat)
		{
			writer.WriteRunProperty(wordAttrCollection.FormatRevision, BookmarkStart.b("", 3), context.ᜃ());
			writer.ᜊ(BookmarkStart.b("", 3));
			if (context.ᜂ())
			{
				writer.WriteAttributeString(BookmarkStart.b("", 3), HtmlColorCodec.ObjectToHex(wordAttrCollection.GetAttrValue(2250)));
			}
			WriteSectionProperties(wordAttrCollection.FormatRevision.ᜀ(), true, context);
			writer.ᜐ();
			writer.Finish();
		}
		writer.WriteEnd(BookmarkStart.b("", 3));
	}

	private static void WriteSectionProperties(WordAttrCollection attrs, bool isRevision, IWriterContext context)
	{
		Utf8RtfWriter writer = context.ᜁ();
		bool isOoxml = context.ᜂ();
		string pageWidth = null;
		string pageHeight = null;
		string orientation = null;
		string paperCode = null;
		string marginTop = null;
		string marginRight = null;
		string marginBottom = null;
		string marginLeft = null;
		string headerDistance = null;
		string footerDistance = null;
		string gutter = null;
		string firstPageTray = null;
		string otherPagesTray = null;
		string borderZOrder = null;
		string borderDisplay = null;
		string borderOffsetFrom = null;
		WelriTec.Formatting.Border borderTop = null;
		WelriTec.Formatting.Border borderLeft = null;
		WelriTec.Formatting.Border borderBottom = null;
		WelriTec.Formatting.Border borderRight = null;
		string lineCountBy = null;
		string lineStart = null;
		string lineDistance = null;
		string lineRestart = null;
		string pageNumberFormat = null;
		string pageNumberStart = null;
		string chapterStyle = null;
		string chapterSeparator = null;
		object columnSeparator = null;
		string columnSpacing = null;
		string columnCount = null;
		object equalWidth = null;
		ColumnCollection columnCollection = null;
		string gridType = null;
		string gridLinePitch = null;
		string gridCharSpace = null;
		string sectionType = null;
		string verticalAlignment = null;
		object rtlGutter = null;
		object gutterOption = null;
		object bidi = null;
		object formsUnlocked = null;
		object titlePage = null;
		object textFlow = null;
		for (int i = 0; i < attrs.Count; i++)
		{
			int key = attrs.GetKeyAt(i);
			object value = attrs.GetValueAt(i);
			switch (key)
			{
			case 1990:
				borderBottom = (value as WelriTec.Documents.Borders).Bottom;
				borderLeft = (value as WelriTec.Documents.Borders).Left;
				borderTop = (value as WelriTec.Documents.Borders).Top;
				borderRight = (value as WelriTec.Documents.Borders).Right;
				break;
			case 2000:
			{
				MarginsF margins = (MarginsF)value;
				marginTop = context.ᜁ().ScaleValue(margins.Top, 20f).ToString();
				marginLeft = context.ᜁ().ScaleValue(margins.Left, 20f).ToString();
				marginRight = context.ᜁ().ScaleValue(margins.Right, 20f).ToString();
				marginBottom = context.ᜁ().ScaleValue(margins.Bottom, 20f).ToString();
				gutter = context.ᜁ().ScaleValue(margins.Gutter, 20f).ToString();
				break;
			}
			case 2010:
#if WELRITEC_UNSETTLED_BORDERTYPECONVERTER // BorderMapper2 held nowhere (BorderTypeConverter/EnumTextMapper/BorderStyleConverter in out renderings; value tables hidden in all)
				pageNumberFormat = BorderMapper2.GetLabel((object)(WelriTec.Documents.ListPatternType)value);
				break;
#else
				throw new NotSupportedException("The page number format of a section cannot be written to WordML: its value converter is not built.");
#endif
			case 2020:
				chapterSeparator = EnumTextConverter.FormatChapterPageSeparator((WelriTec.Fields.Shape.ChapterPageSeparator)value, isOoxml);
				break;
			case 2030:
				sectionType = EnumTextConverter.FormatSectionBreakType((WelriTec.Documents.SectionBreakType)value, isOoxml);
				break;
			case 2040:
				bidi = value;
				break;
			case 2060:
				equalWidth = value;
				break;
			case 2070:
				firstPageTray = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2080:
				otherPagesTray = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2090:
				paperCode = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2100:
				titlePage = value;
				break;
			case 2110:
				lineRestart = EnumTextConverter.FormatLineNumberingRestartMode((LineNumberingRestartMode)value, isOoxml);
				break;
			case 2120:
				lineCountBy = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2170:
				gridLinePitch = context.ᜁ().ScaleValue(value, 20f).ToString();
				break;
			case 2180:
				lineStart = ValueConverter2.FormatIntegerDefault((int)value - 1);
				break;
			case 2190:
				chapterStyle = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2200:
				if ((bool)attrs.GetAttr(2050))
				{
					pageNumberStart = ValueConverter2.FormatIntegerDefault((int)value);
				}
				break;
			case 2210:
				orientation = EnumTextConverter.FormatPageOrientation((WelriTec.Documents.PageOrientation)value);
				break;
			case 2220:
				borderDisplay = EnumTextConverter.FormatPageBordersApplyType((PageBordersApplyType)value, isOoxml);
				break;
			case 2230:
				borderZOrder = (bool)value ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15);
				break;
			case 2240:
				borderOffsetFrom = EnumTextConverter.FormatPageBorderOffsetFrom((PageBorderOffsetFrom)value);
				break;
			case 2260:
				pageWidth = context.ᜁ().ScaleValue(value, 20f).ToString();
				break;
			case 2270:
				pageHeight = context.ᜁ().ScaleValue(value, 20f).ToString();
				break;
			case 2320:
				headerDistance = context.ᜁ().ScaleValue(value, 20f).ToString();
				break;
			case 2330:
				footerDistance = context.ᜁ().ScaleValue(value, 20f).ToString();
				break;
			case 2340:
				verticalAlignment = EnumTextConverter.FormatPageAlignment((WelriTec.Documents.PageAlignment)value);
				break;
			case 2350:
				columnCount = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2360:
				columnSeparator = value;
				break;
			case 2370:
				columnSpacing = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2380:
				columnCollection = (ColumnCollection)value;
				columnCount = columnCollection.Count.ToString();
				break;
			case 2390:
				formsUnlocked = !(bool)value;
				break;
			case 2400:
				lineDistance = ValueConverter2.FormatUnsignedDefault(Convert.ToUInt32(value));
				break;
			case 2410:
				gutterOption = value;
				break;
			case 2420:
				gridCharSpace = ValueConverter2.FormatIntegerDefault((int)value);
				break;
			case 2430:
				gridType = EnumTextConverter.FormatGridPitchType((WelriTec.Documents.GridPitchType)value, isOoxml);
				break;
			case 2440:
#if WELRITEC_UNSETTLED_BORDERTYPECONVERTER // BorderMapper2 held nowhere (as case 2010)
				textFlow = BorderMapper2.GetLabel((WelriTec.Documents.TextDirection)value);
				break;
#else
				throw new NotSupportedException("The text direction of a section cannot be written to WordML: its value converter is not built.");
#endif
			case 2450:
				rtlGutter = value;
				break;
			}
		}
		if (!isRevision)
		{
			if (headerDistance == null)
			{
				headerDistance = context.ᜁ().ScaleValue((float)attrs.GetAttr(2320), 20f).ToString();
			}
			if (footerDistance == null)
			{
				footerDistance = context.ᜁ().ScaleValue((float)attrs.GetAttr(2330), 20f).ToString();
			}
			if (columnSpacing == null && columnCollection != null && columnCollection.Count > 0)
			{
				columnSpacing = (columnCollection[0].Space * 20f).ToString();
			}
		}
		((WordMlWriter)context).WriteAttributes(attrs, false);
		writer.ᜆ(BookmarkStart.b("", 15), sectionType);
		bool landscape = (WelriTec.Documents.PageOrientation)attrs[2210] == WelriTec.Documents.PageOrientation.Landscape;
		string w = pageWidth;
		string h = pageHeight;
		float formatWidth = (attrs as SectionFormat).GetPageWidth() * 20f;
		float formatHeight = (attrs as SectionFormat).GetPageHeight() * 20f;
		if (landscape && formatWidth < formatHeight)
		{
			w = formatHeight.ToString();
			h = formatWidth.ToString();
		}
		writer.WriteElement(BookmarkStart.b("", 15), new object[8]
		{
			BookmarkStart.b("", 15),
			w,
			BookmarkStart.b("", 15),
			h,
			BookmarkStart.b("", 15),
			orientation,
			BookmarkStart.b("", 15),
			paperCode
		});
		writer.WriteElement(BookmarkStart.b("", 15), new object[14]
		{
			BookmarkStart.b("", 15),
			marginTop,
			BookmarkStart.b("", 15),
			marginRight,
			BookmarkStart.b("", 15),
			marginBottom,
			BookmarkStart.b("", 15),
			marginLeft,
			BookmarkStart.b("", 15),
			headerDistance,
			BookmarkStart.b("", 15),
			footerDistance,
			BookmarkStart.b("", 15),
			gutter
		});
		writer.WriteElement(BookmarkStart.b("", 15), new object[4]
		{
			BookmarkStart.b("", 15),
			firstPageTray,
			BookmarkStart.b("", 15),
			otherPagesTray
		});
		if (borderTop != null || borderLeft != null || borderBottom != null || borderRight != null)
		{
			writer.ᜊ(BookmarkStart.b("", 15));
			writer.WriteAttributeString(isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15), borderZOrder);
			writer.WriteAttributeString(BookmarkStart.b("", 15), borderDisplay);
			writer.WriteAttributeString(isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15), borderOffsetFrom);
			writer.WriteBorder(BookmarkStart.b("", 15), borderTop, isOoxml);
			writer.WriteBorder(BookmarkStart.b("", 15), borderLeft, isOoxml);
			writer.WriteBorder(BookmarkStart.b("", 15), borderBottom, isOoxml);
			writer.WriteBorder(BookmarkStart.b("", 15), borderRight, isOoxml);
			writer.ᜐ();
		}
		writer.WriteElement(BookmarkStart.b("", 15), new object[8]
		{
			isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15),
			lineCountBy,
			BookmarkStart.b("", 15),
			lineStart,
			BookmarkStart.b("", 15),
			lineDistance,
			BookmarkStart.b("", 15),
			lineRestart
		});
		writer.WriteElement(BookmarkStart.b("", 15), new object[8]
		{
			BookmarkStart.b("", 15),
			pageNumberFormat,
			BookmarkStart.b("", 15),
			pageNumberStart,
			isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15),
			chapterStyle,
			isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15),
			chapterSeparator
		});
		if (writer.ᜁ(BookmarkStart.b("", 15), new object[8]
		{
			BookmarkStart.b("", 15),
			columnCount,
			BookmarkStart.b("", 15),
			equalWidth,
			BookmarkStart.b("", 15),
			columnSpacing,
			BookmarkStart.b("", 15),
			columnSeparator
		}))
		{
			if (columnCollection != null)
			{
				for (int j = 0; j < columnCollection.Count; j++)
				{
					writer.WriteElement(BookmarkStart.b("", 15), new object[4]
					{
						BookmarkStart.b("", 15),
						columnCollection[j].Width > 0f ? ((columnCollection[j].Width * 20f)) : null,
						BookmarkStart.b("", 15),
						columnCollection[j].Space > 0f ? ((columnCollection[j].Space * 20f)) : null
					});
				}
			}
			writer.ᜐ();
		}
		writer.WriteValue(BookmarkStart.b("", 15), formsUnlocked);
		writer.ᜆ(BookmarkStart.b("", 15), verticalAlignment);
		writer.WriteValue(BookmarkStart.b("", 15), titlePage);
		writer.WriteValue(BookmarkStart.b("", 15), bidi);
		writer.WriteValue(isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15), textFlow);
		writer.WriteValue(BookmarkStart.b("", 15), rtlGutter);
		writer.WriteValue(BookmarkStart.b("", 15), gutterOption);
		writer.WriteElement(BookmarkStart.b("", 15), new object[6]
		{
			BookmarkStart.b("", 15),
			gridType,
			isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15),
			gridLinePitch,
			isOoxml ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15),
			gridCharSpace
		});
	}

	private static void WriteHeadersFooters(Section section, IWriterContext context)
	{
		WriteHeaderFooter(section, HeaderFooterType.HeaderEven, context);
		WriteHeaderFooter(section, HeaderFooterType.HeaderOdd, context);
		WriteHeaderFooter(section, HeaderFooterType.HeaderFirstPage, context);
		WriteHeaderFooter(section, HeaderFooterType.FooterEven, context);
		WriteHeaderFooter(section, HeaderFooterType.FooterOdd, context);
		WriteHeaderFooter(section, HeaderFooterType.FooterFirstPage, context);
	}

	private static void WriteHeaderFooter(Section section, HeaderFooterType type, IWriterContext context)
	{
		HeaderFooter headerFooter = section.HeadersFooters[type];
		if (headerFooter != null && headerFooter.ChildObjects.Count > 0)
		{
			context.ᜀ(headerFooter);
		}
	}
}
