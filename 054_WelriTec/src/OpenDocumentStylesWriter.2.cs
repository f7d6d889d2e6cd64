/*
 * Writes the styles document of an OpenDocument export through one shared attribute builder:
 * WriteDocument declares namespaces, starts the document, then emits content-level styles, named
 * styles, automatic styles and master styles in that order. Sections are walked three times: first
 * to visit every header and footer in a dedicated writing stage, then to emit page layouts for
 * page-starting sections, then to emit master pages for the same sections. Each walk clears the
 * table of last-seen headers and footers, so inheritance of headers and footers restarts at the
 * first section every time. The serializer's writing stage decides whether header and footer
 * elements get their own wrapper, so each stage change has to come before the walk it governs.
 */
using System;
using System.Collections;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// This class takes care of writing the styles part of the document...
/// </summary>
internal partial class OpenDocumentStylesWriter
{
	internal const double BulletSizeRatio = 1.499;
	internal const double DefaultIndentUnit = 3d;
	/// <summary>
	/// Default page margin in inches, applied to all four sides before a section's own margin
	/// attribute, if any, overrides it.
	/// </summary>
	internal const double PageMarginInches = 0.5901574803149606;
	internal const double PageMarginTopInches = 0.5901574803149606;

	/// <summary>
	/// Builder that receives every element and attribute this class writes; nested Start/End calls
	/// on it must stay balanced.
	/// </summary>
	private readonly AttributeBuilder m_badWriter;
	private readonly OpenDocumentWriter m_serializer;
	private readonly ContentStyleWriter m_contentStyleWriter;
	private readonly OpenDocumentRunStyleContext m_runStyleContext;
	private readonly ParagraphExporter m_paragraphStyleContext;
	private readonly StyleNameGenerator m_styleNames;
	/// <summary>
	/// Maps a HeaderFooterType to the last header or footer with content seen during the current
	/// section walk; cleared at the start of each walk.
	/// </summary>
	private readonly Hashtable m_lastHeadersFooters;

	#region Constructors and disposal
	/// <summary>
	/// Initialization.
	/// </summary>
	internal OpenDocumentStylesWriter(OpenDocumentWriter writer)
	{
		// The serializer field is set before the helpers, and every helper is built from the same
		// serializer, so they all share its state and writing stage.
		m_lastHeadersFooters = new Hashtable();
		m_serializer = writer;

		m_badWriter = writer.GetBuilder("");
		m_contentStyleWriter = new ContentStyleWriter(m_serializer);
		m_runStyleContext = new OpenDocumentRunStyleContext(m_serializer);
		m_paragraphStyleContext = new ParagraphExporter(m_serializer);
		m_styleNames = new StyleNameGenerator(m_serializer);
	}
	#endregion

	#region Document top-level
	/// <summary>
	/// Write the whole styles document...
	/// </summary>
	internal void WriteDocument()
	{
		// Namespaces are declared on the builder before StartDocument so that they are in place
		// when the root element is opened.
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");
		m_badWriter.Namespaces().Declare("", "");

		// Start the document writing
		m_badWriter.StartDocument();

		m_contentStyleWriter.Write();
		WriteDocumentStyles();
		WriteAutomaticStyles();
		WriteMasterStyles();

		// End the document
		m_badWriter.EndDocument();
	}

	/// <summary>
	/// Writes the style nodes within their block
	/// </summary>
	private void WriteDocumentStyles()
	{
		// This stage is set before the section walk, so headers and footers are visited with no
		// wrapper element written and before the styles element is opened.
		m_serializer.ChangeWritingStage(OpenDocumentWritingStage.StrokeDashForHeadersFooters);
		// Clearing keeps headers and footers remembered by an earlier walk from leaking into this
		// one.
		m_lastHeadersFooters.Clear();

		// Sections are reached by walking siblings from the document's first child, so each child
		// in that chain must be a Section or the cast fails.
		Section section = (Section)m_serializer.GetDocument().FirstChild;
		while (section != null)
		{
			WriteSectionStyleHeadersFooters(section);
			section = (Section)section.NextSibling;
		}

		m_serializer.ChangeWritingStage(OpenDocumentWritingStage.StylesStyles);
		m_badWriter.StartElement("");

		WriteBulletStyles();
		WriteListLevelInfos();
		WriteGradientStyles();
		WriteStandardStyles();
		WriteOutlineStyle();
		WriteListStyles();
		WriteNoteConfigurations();
		WriteLineNumberingConfiguration();

		m_badWriter.EndElement("");
	}

	private void WriteLineNumberingConfiguration()
	{
		// Only the first section's properties decide line numbering for the whole document.
		SectionProperties sectPr = m_serializer.GetDocument().Sections[0].SectPr;
		// No line-numbering attribute on the first section means no configuration element is
		// written at all.
		if (sectPr.GetDirectAttribute(2120) == null)
		{
			return;
		}

		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", sectPr.GetLineNumberingStep());
		m_badWriter.WriteAttribute("", ValueConverter.FormatLength(sectPr.GetLineNumberingDistance()));

		// The restart attribute is written only when a restart mode is set and it differs from
		// Continuous; an absent mode is treated like Continuous.
		if (sectPr.GetDirectAttribute(2110) != null
			&& (LineNumberingRestartMode)sectPr.GetDirectAttribute(2110) != LineNumberingRestartMode.Continuous)
		{
			m_badWriter.WriteAttribute("", "");
		}

		m_badWriter.EndElement("");
	}

	private void WriteListLevelInfos()
	{
		for (int i = 0; i < m_serializer.GetListLevelInfos().GetCount(); i++)
		{
			ListLevelInfo levelInfo = (ListLevelInfo)m_serializer.GetListLevelInfos().GetItem(i);

			m_badWriter.StartElement("");
			m_badWriter.WriteAttribute("", levelInfo.GetName());
			m_badWriter.WriteAttribute("", levelInfo.GetDisplayName());
			m_badWriter.WriteAttribute("", levelInfo.GetLevel());
			m_badWriter.WriteAttribute("", levelInfo.GetAlignment());
			// Indent, tab position and left margin go through WriteLengthAttribute so they can be
			// unit-converted; the other values are written as stored.
			WriteLengthAttribute("", levelInfo.GetIndent());
			m_badWriter.WriteAttribute("", levelInfo.GetPositionMode());
			WriteLengthAttribute("", levelInfo.GetTabPosition());
			WriteLengthAttribute("", levelInfo.GetMarginLeft());
			m_badWriter.EndElement("");
		}
	}

	private void WriteLengthAttribute(string name, string value)
	{
		// Conversion needs all three: the settings ask for it, the value has text and it ends with
		// the expected suffix. Otherwise, including null or empty values, the value is written
		// unchanged.
		if (m_serializer.GetSettings().ConvertsUnits()
			&& StringHelper.HasText(value)
			&& value.EndsWith(""))
		{
			// The suffix is removed, the number is parsed, divided by 10000 and formatted again
			// inside the output pattern.
			m_badWriter.WriteAttribute(name, string.Format("", UnitConverter.Format(UnitConverter.ParseValue(value.Replace("", "")) / 10000d)));
			return;
		}

		m_badWriter.WriteAttribute(name, value);
	}

	private void WriteGradientStyles()
	{
		for (int i = 0; i < m_serializer.GetGradientStyles().GetCount(); i++)
		{
			GradientStyleInfo styleInfo = (GradientStyleInfo)m_serializer.GetGradientStyles().GetItem(i);

			// WriteElement receives alternating attribute-name and value pairs, so the array must
			// keep an even length with names in the even slots.
			m_badWriter.WriteElement("", new object[]
			{
				"", styleInfo.GetName(),
				"", styleInfo.GetDisplayName(),
				"", styleInfo.GetStyle(),
				"", styleInfo.GetCenterX(),
				"", styleInfo.GetCenterY(),
				"", styleInfo.GetStartColor(),
				"", styleInfo.GetEndColor(),
				"", styleInfo.GetStartIntensity(),
				"", styleInfo.GetEndIntensity(),
				"", styleInfo.GetAngle(),
				"", styleInfo.GetBorder()
			});
		}
	}

	private void WriteBulletStyles()
	{
		for (int i = 0; i < m_serializer.GetBulletStyles().GetCount(); i++)
		{
			BulletStyleInfo styleInfo = (BulletStyleInfo)m_serializer.GetBulletStyles().GetItem(i);

			m_badWriter.WriteElement("", new object[]
			{
				"", styleInfo.GetName(),
				"", styleInfo.GetDisplayName(),
				"", styleInfo.GetViewBox(),
				"", styleInfo.GetPathData()
			});
		}
	}

	private void WriteNoteConfigurations()
	{
		// Footnote configuration is written before endnote configuration; both are always written,
		// whatever the options hold.
		WriteNoteConfiguration(false);
		WriteNoteConfiguration(true);
	}

	private void WriteNoteConfiguration(bool isEndnote)
	{
		FootEndnoteOptions options = isEndnote
			? m_serializer.GetDocument().EndnoteOptions
			: m_serializer.GetDocument().FootnoteOptions;

		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", isEndnote ? "" : "");
		m_badWriter.WriteAttribute("", AlignmentFormatter.ToOdfValue(options.NumberFormat));

		// The written value is one less than the start number, so StartNumber 3 writes "2"; zero
		// or negative start numbers write nothing.
		if (options.StartNumber > 0)
		{
			m_badWriter.WriteAttribute("", (options.StartNumber - 1).ToString());
		}

		m_badWriter.WriteAttribute("", AlignmentFormatter.ToOdfValue(options.Position));
		m_badWriter.WriteAttribute("", AlignmentFormatter.ToOdfValue(options.RestartRule));

		// Reference and text style names come from the fixed footnote or endnote style
		// identifiers, chosen by the same flag as the options.
		WriteStyleNameAttribute("", isEndnote ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference);
		WriteStyleNameAttribute("", isEndnote ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText);

		m_badWriter.EndElement("");
	}

	private void WriteListStyles()
	{
		foreach (ListStyle listStyle in m_serializer.GetDocument().ListStyles)
		{
			WriteListStyle(listStyle);
		}
	}

	private void WriteListStyle(ListStyle listStyle)
	{
		string heldName;

		m_badWriter.StartElement("");

		// A list style name that already has an output name reuses it, so other references to that
		// list style and duplicate names in the document resolve to the same output style.
		if (m_serializer.ListStyleNames.ContainsKey(listStyle.Name))
		{
			heldName = (string)m_serializer.ListStyleNames[listStyle.Name];
		}
		else
		{
			// Generate and register/store a held style name...
			heldName = m_styleNames.NewListStyleName();
			m_serializer.ListStyleNames.Add(listStyle.Name, heldName);
		}

		m_badWriter.WriteStyleName(heldName);

		WriteListStyleLevels(listStyle);

		m_badWriter.EndElement("");
	}

	private void WriteListStyleLevels(ListStyle listStyle)
	{
		for (int i = 0; i < listStyle.Levels.Count; i++)
		{
			ListLevel listLevel = listStyle.Levels[i];
			// Both the level's own LevelNumber and its position in the collection are passed; only
			// the position, plus one, becomes the level attribute.
			WriteListStyleLevelAux(listLevel, listLevel.LevelNumber, i);
		}
	}

	private void WriteListStyleLevelAux(ListLevel listLevel, int levelNumber, int levelIndex)
	{
		string elementName;

		// Picture bullets skip the prefix, suffix and placeholder-count attributes and delegate
		// their content to PictureBulletWriter.
		if (listLevel.HasPictureBullet)
		{
			elementName = "";
			m_badWriter.StartElement(elementName);
			PictureBulletWriter pictureWriter = new PictureBulletWriter(m_serializer);
			pictureWriter.Write(elementName, listLevel.PicBullet);
		}
		else
		{
			if (listLevel.PatternType == ListPatternType.Bullet)
			{
				elementName = "";
				// Only the first character of the normalized bullet is written; a null or empty
				// result falls back to a fixed value.
				string bulletStyle = m_badWriter.NormalizeCharacter(listLevel.BulletCharacter);
				m_badWriter.StartElement(elementName);

				m_badWriter.WriteAttribute("",
					StringHelper.HasText(bulletStyle)
						? bulletStyle.Substring(0, 1) : "");
			}
			else
			{
				elementName = "";
				m_badWriter.StartElement(elementName);
				m_badWriter.WriteRawAttribute("", AlignmentFormatter.ToOdfValue(listLevel.PatternType) ?? "");

				// A start value is written only above 1, so 0 and 1 both leave the default start.
				if (listLevel.StartAt > 1)
				{
					m_badWriter.WriteAttribute("", listLevel.StartAt.ToString());
				}
			}

			// Placeholders are counted as the length lost when they are removed from LevelText,
			// which equals the occurrence count for a one-character token; three placeholders give
			// 3, so the count is written instead of the prefix.
			int placeholderCount = listLevel.LevelText.Length - listLevel.LevelText.Replace("", "").Length;
			if (placeholderCount > 1)
			{
				m_badWriter.WriteAttribute("", placeholderCount);
			}
			else
			{
				m_badWriter.WriteAttribute("", listLevel.NumberPrefix);
			}

			m_badWriter.WriteAttribute("", listLevel.NumberSufix);
		}

		m_badWriter.WriteAttribute("", levelIndex + 1);
		bool hasTextProperties = m_runStyleContext.HasAppliedAttributes(null, listLevel.CharacterFormat);

		// Position properties are written only when a position is non-zero, the number is not left
		// aligned, or the level has a picture bullet, since the picture size is written inside
		// that element.
		if (listLevel.TextPosition != 0f
			|| listLevel.NumberPosition != 0f
			|| listLevel.NumberAlignment != ListNumberAlignment.Left
			|| listLevel.HasPictureBullet)
		{
			WriteListLevelProperty(listLevel);
		}

		// Text properties from the level's character format are skipped for picture bullets even
		// when some are applied.
		if (hasTextProperties && !listLevel.HasPictureBullet)
		{
			m_runStyleContext.WriteProperties(false);
		}

		m_badWriter.EndElement(elementName);
	}

	private void WriteListLevelProperty(ListLevel listLevel)
	{
		m_badWriter.StartElement("");

		// For right alignment the text position and text minus number position are written;
		// otherwise text plus number position and the negated number position. Example with text
		// 0.5 and number 0.25: right gives 0.5 and 0.25, left gives 0.75 and -0.25.
		if (listLevel.NumberAlignment == ListNumberAlignment.Right)
		{
			m_badWriter.WriteAttribute("", ValueConverter.FormatInches(listLevel.TextPosition));
			m_badWriter.WriteAttribute("", ValueConverter.FormatInches(listLevel.TextPosition - listLevel.NumberPosition));
		}
		else
		{
			m_badWriter.WriteAttribute("", ValueConverter.FormatInches(listLevel.TextPosition + listLevel.NumberPosition));
			m_badWriter.WriteAttribute("", ValueConverter.FormatInches(0f - listLevel.NumberPosition));
		}

		m_badWriter.WriteAttribute("", AlignmentFormatter.ToOdfValue(listLevel.NumberAlignment));
		WriteListLevelPropertyChildElement(listLevel);

		m_badWriter.EndElement("");
	}

	private void WriteListLevelPropertyChildElement(ListLevel listLevel)
	{
		// Only picture bullets get size attributes; other levels return with the properties
		// element left empty.
		if (!listLevel.HasPictureBullet)
		{
			return;
		}

		double fontSize = listLevel.CharacterFormat.FontSize;
		double height = listLevel.PicBullet.Size.Height;
		double width = listLevel.PicBullet.Size.Width;

		// Shrink the picture to the font size, keeping its proportions
		if (fontSize < height)
		{
			width *= fontSize / height;
			height = fontSize;
		}

		m_badWriter.WriteAttribute("", ValueConverter.FormatInches(width));
		m_badWriter.WriteAttribute("", ValueConverter.FormatInches(height));
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
	}

	private void WriteStandardStyles()
	{
		// The default styles come first, followed by the fixed standard, text body, header and
		// footer styles.
		WriteDefaultStyles();
		WriteStandardParagraphStyle();
		WriteTextBodyStyle();
		WriteHeaderStyle();
		WriteFooterStyle();
	}

	/// <summary>
	/// Writes the default paragraph and text properties.
	/// </summary>
	private void WriteDefaultStyles()
	{
		// StartStyle opens the style element that the final EndElement of this method closes.
		m_styleNames.StartStyle("");

		// Paragraph and run defaults are each written only when the document defines them; with
		// neither, an empty default style is written.
		if (m_serializer.GetDocument().DefParaFormat != null)
		{
			m_paragraphStyleContext.WriteElement((ContentNode)m_serializer.GetDocument().Styles.DefaultParaStyle, (AttrCollection)m_serializer.GetDocument().DefParaFormat, true);
		}

		if (m_serializer.GetDocument().DefCharFormat != null)
		{
			m_runStyleContext.ApplyRunAttributes((IRunAttrSource)m_serializer.GetDocument().Styles.DefaultParaStyle, m_serializer.GetDocument().DefCharFormat, true);
		}

		// End the default styles
		m_badWriter.EndElement("");
	}

	private void WriteStandardParagraphStyle()
	{
		// Each fixed style opens a style and a properties element and closes them in reverse order
		// with two EndElement calls.
		m_styleNames.StartStyle("");
		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.EndElement("");
		m_badWriter.EndElement("");
	}

	private void WriteTextBodyStyle()
	{
		m_styleNames.StartStyle("");
		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.EndElement("");
		m_badWriter.EndElement("");
	}

	private void WriteHeaderStyle()
	{
		m_styleNames.StartStyle("");
		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.EndElement("");
		m_badWriter.EndElement("");
	}

	private void WriteFooterStyle()
	{
		m_styleNames.StartStyle("");
		m_badWriter.StartElement("");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.WriteAttribute("", "");
		m_badWriter.EndElement("");
		m_badWriter.EndElement("");
	}

	private void WriteAutomaticStyles()
	{
		m_serializer.ChangeWritingStage(OpenDocumentWritingStage.StylesAutomaticStyles);
		// The style scope is toggled on entry and again on exit, so automatic styles are written
		// in the other scope and the original scope is restored for what follows.
		m_serializer.ToggleStyleScope();
		m_lastHeadersFooters.Clear();

		// Automatic styles
		m_badWriter.StartElement("");

		Section sectToBeWritten = (Section)m_serializer.GetDocument().FirstChild;

		while (sectToBeWritten != null)
		{
			// Only sections that start a new page, plus the first section, get a page layout;
			// WriteMasterStyle uses the same test, so every master page refers to a layout that
			// exists.
			if (sectToBeWritten.BreakCode == SectionBreakType.NewPage || sectToBeWritten.PreviousSibling == null)
			{
				WritePageLayout(sectToBeWritten);
				WriteSectionStyleHeadersFooters(sectToBeWritten);
			}

			sectToBeWritten = (Section)sectToBeWritten.NextSibling;
		}

		m_badWriter.EndElement("");

		m_serializer.ToggleStyleScope();
	}

	private void WriteSectionStyleHeadersFooters(Section section)
	{
		// A first-page header and footer are visited only when the section asks for a different
		// first page; the regular ones are always visited.
		if (section.PageSetup.DifferentFirstPageHeaderFooter)
		{
			WriteSectionStyleHeaderFooter(section, false);
		}

		WriteSectionStyleHeaderFooter(section, true);
	}

	/// <summary>
	/// Writes a page layout with its properties and its header and footer styles.
	/// </summary>
	private void WritePageLayout(Section section)
	{
		m_badWriter.StartElement("");
		// The layout name is built from the section index, so the master page for the same section
		// computes the same name.
		m_badWriter.WriteAttribute("", GetPageLayoutName(section));

		WritePageLayoutProperties(section);
		// The header style is written before the footer style inside the page layout.
		WriteHeaderFooterStyle(section, true);
		WriteHeaderFooterStyle(section, false);

		m_badWriter.EndElement("");
	}

	/// <summary>
	/// Writes a master page for the section, unless it continues the previous page.
	/// </summary>
	private void WriteMasterStyle(Section section, string masterPageName)
	{
		if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
		{
			return;
		}

		m_serializer.ChangeWritingStage(OpenDocumentWritingStage.StylesMasterPage);
		bool differentFirstPage = section.PageSetup.DifferentFirstPageHeaderFooter;

		// Without an explicit name, the master page name comes from the name generator for this
		// section.
		string name = masterPageName ?? StyleNameGenerator.GetMasterPageName(m_serializer, section);
		// The following page name is built from the zero-based section index, while page layout
		// names use the index plus one.
		string followingName = string.Format("", m_serializer.GetDocument().Sections.IndexOf(section));

		// A different first page produces two master pages: a first-page one holding the
		// first-page headers and footers and naming the following page as its next style, then the
		// regular page under that following name.
		if (differentFirstPage)
		{
			WriteMasterPage(section, name, followingName, false);
		}

		WriteMasterPage(section, differentFirstPage ? followingName : name, null, true);
	}

	private void WriteMasterPage(Section section, string name, string nextStyleName, bool isRegular)
	{
		m_badWriter.StartElement("");
		m_badWriter.WriteStyleName(name);
		m_badWriter.WriteAttribute("", GetPageLayoutName(section));
		m_badWriter.WriteAttribute("", nextStyleName);

		// Headers and footers are written only for a master page that has a name.
		if (name != "")
		{
			WriteSectionStyleHeaderFooter(section, isRegular);
		}

		m_badWriter.EndElement("");
	}

	private void WriteHeaderFooterStyle(Section section, bool isHeader)
	{
		string elementName = isHeader ? "" : "";

		m_badWriter.StartElement(elementName);
		m_badWriter.StartElement("");

		if (isHeader)
		{
			// Header height is the top margin minus the header distance, and footer height is the
			// bottom margin minus the footer distance, both formatted as lengths.
			string headerHeight = ValueConverter.FormatLength(section.SectPr.GetMargins().Top - section.SectPr.GetHeaderDistance());
			m_badWriter.WriteAttribute("", headerHeight);
		}
		else
		{
			string footerHeight = ValueConverter.FormatLength(section.SectPr.GetMargins().Bottom - section.SectPr.GetFooterDistance());
			m_badWriter.WriteAttribute("", footerHeight);
		}

		m_badWriter.WriteAttribute("", "");
		m_badWriter.EndElement("");
		m_badWriter.EndElement(elementName);
	}

	private void WriteMasterStyles()
	{
		m_badWriter.StartElement("");
		m_lastHeadersFooters.Clear();

		Section section = (Section)m_serializer.GetDocument().FirstChild;
		while (section != null)
		{
			WriteMasterStyle(section);
			section = (Section)section.NextSibling;
		}

		// When the serializer asks for it, one more master page is written for the last section
		// under an explicit name instead of a generated one.
		if (m_serializer.NeedsTrailingMasterPage())
		{
			WriteMasterStyle(m_serializer.GetDocument().LastSection, "");
		}

		m_badWriter.EndElement("");
	}

	/// <summary>
	/// Writes a master page.
	/// </summary>
	private void WriteMasterStyle(Section section)
	{
		// Passing null makes WriteMasterStyle generate the name from the section.
		WriteMasterStyle(section, null);
	}

	private void WriteSectionStyleHeaderFooter(Section section, bool isRegular)
	{
		// The regular flag picks the odd header and footer or the first-page ones; even ones are
		// added only when odd and even pages differ.
		WriteHeaderFooter(section, isRegular ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage, "");
		WriteHeaderFooter(section, isRegular ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage, "");

		if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
		{
			WriteHeaderFooter(section, HeaderFooterType.HeaderEven, "");
			WriteHeaderFooter(section, HeaderFooterType.FooterEven, "");
		}
	}

	private void WriteHeaderFooter(Section section, HeaderFooterType headerFooterType, string elementString)
	{
		HeaderFooter headerFooter = GetDefaultHeaderFooter(section, headerFooterType);

		// Headers and footers are visited by the serializer in every stage, but get their own
		// wrapper element only during the master page stage.
		bool writeElement = headerFooter != null
			&& m_serializer.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage;

		if (writeElement)
		{
			m_badWriter.StartElement(elementString);
		}

		if (headerFooter != null)
		{
			headerFooter.Accept(m_serializer);
		}

		if (writeElement)
		{
			m_badWriter.CloseElement();
		}
	}

	/// <summary>
	/// Returns the section's own header/footer, or the last one seen of that type when the section has none.
	/// </summary>
	private HeaderFooter GetDefaultHeaderFooter(Section section, HeaderFooterType type)
	{
		HeaderFooter headerFooter = section.HeadersFooters[type];

		// Only a header or footer with content is remembered and used; a missing or empty one
		// falls back to the last one with content of this type in the current walk, or null if
		// none has been seen.
		if (headerFooter != null && headerFooter.HasChildElements)
		{
			m_lastHeadersFooters[headerFooter.Type] = headerFooter;
			return headerFooter;
		}

		return (HeaderFooter)m_lastHeadersFooters[type];
	}

	private string GetPageLayoutName(Section section)
	{
		// Example: the section at index 2 gets a layout name built from the number 3.
		return string.Format("", m_serializer.GetDocument().Sections.IndexOf(section) + 1);
	}

	private void WritePageLayoutProperties(Section section)
	{
		m_badWriter.StartElement("");

		WritePageLayoutAttributes(section);

		BackgroundWriter backgroundWriter = new BackgroundWriter(m_serializer);
		BackgroundInfo background = backgroundWriter.Collect(section, (WordAttrCollection)section.SectPr);

		// Background properties are written only when the collector gathered more than one entry.
		if (background.Entries.Count > 1)
		{
			backgroundWriter.Write();
		}

		// The document background shape is written only when the view setup displays it.
		if (m_serializer.GetDocument().BackgroundShape != null
			&& m_serializer.GetDocument().ViewSetup.DisplayBackgroundShape)
		{
			PictureBulletWriter pictureWriter = new PictureBulletWriter(m_serializer);
			pictureWriter.Write("", m_serializer.GetDocument().BackgroundShape);
		}

		m_badWriter.EndElement("");
	}

	private void WritePageLayoutAttributes(Section section)
	{
		PageLayoutInfo layout = GetPageLayout(section);

		m_badWriter.WriteAttribute("", layout.Orientation);
		m_badWriter.WriteAttribute("", layout.PageWidth);
		m_badWriter.WriteAttribute("", layout.PageHeight);
		m_badWriter.WriteAttribute("", layout.WritingMode);
		m_badWriter.WriteAttribute("", layout.NumberFormat);
		m_badWriter.WriteAttribute("", layout.GridMode);
		m_badWriter.WriteAttribute("", layout.GridLines);

		Color backgroundColor = m_serializer.GetDocument().Background.Color;
		// A background colour is written only when it is set and either the background shape is
		// displayed or the document is in web layout.
		if (!backgroundColor.IsEmpty
			&& (m_serializer.GetDocument().ViewSetup.DisplayBackgroundShape
				|| m_serializer.GetDocument().ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
		{
			// FromArgb(ToArgb()) rebuilds the colour from its ARGB value alone, dropping any
			// known-colour identity before formatting.
			m_badWriter.WriteAttribute("", ValueConverter.FormatColor(Color.FromArgb(m_serializer.GetDocument().Background.Color.ToArgb())));
		}

		layout.PageBorders.Write(m_badWriter);
	}

	/// <summary>
	/// Collects the page layout values from the section's attributes.
	/// </summary>
	private PageLayoutInfo GetPageLayout(Section section)
	{
		// The section properties are cloned, so reading them here leaves the section untouched.
		WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
		PageLayoutInfo layout = new PageLayoutInfo();

		layout.PageBorders.Right.Margin = PageMarginInches;
		layout.PageBorders.Left.Margin = PageMarginInches;
		layout.PageBorders.Top.Margin = PageMarginInches;
		layout.PageBorders.Bottom.Margin = PageMarginInches;

		// Right-to-left text sets an initial writing mode, which the text-flow and direction
		// checks after the loop can overwrite.
		if (section.TextDirection == TextDirection.RightToLeft)
		{
			layout.WritingMode = "";
		}

		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKeyAt(i);
			object value = attributes.GetValueAt(i);

			// Null values are skipped, and keys without a case are ignored, so such attributes
			// keep the defaults set above.
			if (value == null)
			{
				continue;
			}

			switch (key)
			{
				case 1990:
					layout.PageBorders.Top.Border = (value as Borders).Top;
					layout.PageBorders.Bottom.Border = (value as Borders).Bottom;
					layout.PageBorders.Left.Border = (value as Borders).Left;
					layout.PageBorders.Right.Border = (value as Borders).Right;
					break;
				case 2000:
					MarginsF margins = (MarginsF)value;
					// Margins are multiplied by 20 before TwipsToInches, so they are read as
					// points at 20 twips each; 72 points become 1440 twips, one inch.
					layout.PageBorders.Top.Margin = ValueConverter.TwipsToInches(margins.Top * 20f);
					layout.PageBorders.Bottom.Margin = ValueConverter.TwipsToInches(margins.Bottom * 20f);
					layout.PageBorders.Left.Margin = ValueConverter.TwipsToInches(margins.Left * 20f);
					layout.PageBorders.Right.Margin = ValueConverter.TwipsToInches(margins.Right * 20f);
					break;
				case 2010:
					// The Arabic page number style writes no number format; any other style is
					// mapped to its ODF value.
					if ((PageNumberStyle)value != PageNumberStyle.Arabic)
					{
						layout.NumberFormat = AlignmentFormatter.ToOdfValue((PageNumberStyle)value);
					}
					break;
				case 2170:
					// Only the raw grid-line value is stored here; when set, it is replaced by a
					// computed line count after the loop.
					layout.GridLines = value.ToString();
					break;
				case 2210:
					layout.Orientation = AlignmentFormatter.ToOdfValue((PageOrientation)value);
					break;
				case 2240:
					layout.PageBorders.FromPageEdge = (PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge;
					break;
				case 2260:
					layout.PageWidth = ValueConverter.FormatLength(value);
					break;
				case 2270:
					layout.PageHeight = ValueConverter.FormatLength(value);
					break;
				case 2320:
					layout.PageBorders.Top.Spacing = ValueConverter.PointsToInches((float)value);
					break;
				case 2330:
					layout.PageBorders.Bottom.Offset = ValueConverter.PointsToInches((float)value);
					break;
				case 2430:
					string gridMode = value.ToString();
					if (gridMode == "")
					{
						layout.GridMode = "";
					}
					else if (gridMode == "")
					{
						layout.GridMode = "";
					}
					break;
				case 2440:
					layout.TextFlow = (WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward ? "" : "";
					break;
				case 2450:
					layout.Direction = (bool)value ? "" : "";
					break;
			}
		}

		// Writing mode is derived from text flow and direction together, checking the combined
		// case before each one alone; the last branch applies when either was set but no earlier
		// case matched.
		if (layout.TextFlow == "" && layout.Direction == "")
		{
			layout.WritingMode = "";
		}
		else if (layout.TextFlow == "")
		{
			layout.WritingMode = "";
		}
		else if (layout.Direction == "")
		{
			layout.WritingMode = "";
		}
		else if (layout.Direction != null || layout.TextFlow != null)
		{
			layout.WritingMode = "";
		}

		// A top spacing still not set (NaN) falls back to the header distance, converted from
		// points to inches.
		if (double.IsNaN(layout.PageBorders.Top.Spacing))
		{
			layout.PageBorders.Top.Spacing = ValueConverter.PointsToInches(section.SectPr.GetHeaderDistance());
		}

		if (double.IsNaN(layout.PageBorders.Bottom.Spacing))
		{
			layout.PageBorders.Bottom.Offset = ValueConverter.PointsToInches(section.SectPr.GetFooterDistance());
		}

		// Borders are normalized only after margins, spacing and offsets are final, because they
		// are read again for the grid line count.
		layout.PageBorders.Normalize(true, true);

		if (layout.GridLines != null)
		{
			// The grid-line count uses the normalized borders' padding and widths, so it has to
			// come after Normalize.
			layout.GridLines = GetGridLineCount(section.SectPr, layout);
		}

		return layout;
	}

	/// <summary>
	/// Counts the grid lines that fit into the page height left over by the top and bottom borders.
	/// </summary>
	private static string GetGridLineCount(SectionProperties sectPr, PageLayoutInfo layout)
	{
		// The content height is reduced by the top and bottom padding and border widths, each only
		// when set.
		double height = sectPr.GetContentHeight();

		if (layout.PageBorders.Top.Padding != null)
		{
			height -= ValueConverter.ParseLength(layout.PageBorders.Top.Padding);
		}

		if (layout.PageBorders.Top.BorderWidth != null)
		{
			height -= ValueConverter.ParseLength(layout.PageBorders.Top.BorderWidth);
		}

		if (layout.PageBorders.Bottom.Padding != null)
		{
			height -= ValueConverter.ParseLength(layout.PageBorders.Bottom.Padding);
		}

		if (layout.PageBorders.Bottom.BorderWidth != null)
		{
			height -= ValueConverter.ParseLength(layout.PageBorders.Bottom.BorderWidth);
		}

		// The remaining height divided by the grid-line value read with double.Parse is cut to a
		// whole number by the int cast; a height of 8.5 with a value of 0.25 gives 34 lines.
		int lineCount = (int)(height / double.Parse(layout.GridLines));
		return lineCount.ToString();
	}
	#endregion
}
