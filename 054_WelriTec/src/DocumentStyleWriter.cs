/*
 * Drives the styles output. WriteDocumentContent registers namespaces, starts the document, writes
 * paragraph styles and then runs ProcessStyles, ProcessAutomaticStyles and ProcessMasterStyles in
 * that order before ending the document. ProcessStyles first visits every section's headers and
 * footers in a separate writing stage, then writes the common styles block: list style properties,
 * list level infos, gradients, default styles, document styles, list styles, notes configuration
 * and line numbering. List styles get generated names kept in the context's ListStyleNames map, so
 * each source name maps to one generated name. Each list level is written as a picture, bullet or
 * number element with optional indent and text properties.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal partial class DocumentStyleWriter
{
    #region Fields

    internal const double LegacyIndentCm = 1.499;
    internal const double DefaultTabCount = 3d;
    private const double DefaultColumnGapFactor = 2d;
    private const double DefaultSpacingFactor = 2d;
    /// <summary>
    /// Used by GetSectionSettingsStyle as the left frame margin when a section has no margins
    /// entry; the top, bottom and right constants fill the same role for their sides.
    /// </summary>
    internal const double DefaultMarginPoints = 0.5901574803149606;
    internal const double DefaultTopMarginPoints = 0.5901574803149606;
    private const double DefaultBottomMarginPoints = 0.5901574803149606;
    private const double DefaultRightMarginPoints = 0.5901574803149606;

    //a stream to write generated xml
    private readonly XmlElementWriter _xmlStream;
    //conversion context holding the document and the shared style tables.
    private readonly OdfConversionContext _context;
    /// <summary>
    /// These helpers are created once in the constructor and share the same conversion context.
    /// </summary>
    private readonly ParagraphStyleWriter _paragraphStyleWriter;
    private readonly TextPropertiesConverter _textStyleConverter;
    private readonly AttributeCollectionWriter _attributeWriter;
    private readonly StyleNameGenerator _styleNameGenerator;

    internal DocumentStyleWriter(OdfConversionContext context)
    {
        this._context = context;
        this._xmlStream = context.GetWriter("");
        this._paragraphStyleWriter = new ParagraphStyleWriter(context);
        this._textStyleConverter = new TextPropertiesConverter(context);
        this._attributeWriter = new AttributeCollectionWriter(context);
        this._styleNameGenerator = new StyleNameGenerator(context);
    }
    #endregion

    #region Methods
    internal void WriteDocumentContent()
    {
        // All namespaces are added before StartDocument opens the output.
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.GetNamespaces().Add("", "");
        _xmlStream.StartDocument();
        _paragraphStyleWriter.Write();
        // The order is fixed: master pages written last refer to the page layouts written by
        // ProcessAutomaticStyles through their SectionN names.
        ProcessStyles();
        ProcessAutomaticStyles();
        ProcessMasterStyles();
        _xmlStream.EndDocument();
    }

    private void ProcessStyles()
    {
        // Every section's headers and footers are visited in this stage before the styles element
        // is opened; since it is not the master page stage, no wrapper elements are written.
        _context.SetWritingStage(OpenDocumentWritingStage.StrokeDashForHeadersFooters);
        // Cleared so that inheritance of empty headers and footers starts from the first section.
        _headerFooterStyleTable.Clear();
        Section section = (Section)_context.GetDocument().FirstChild;
        while (section != null)
        {
            ProcessHeadersFooters(section);
            //next section in doc
            section = (Section)section.NextSibling;
        }
        // The stage changes before the common styles are written.
        _context.SetWritingStage(OpenDocumentWritingStage.StylesStyles);
        _xmlStream.StartTag("");
        ProcessListStyleProperties();
        ProcessListLevelInfos();
        ProcessGradientStyles();
        ProcessDefaultStyles();
        ProcessDocumentStyles();
        ProcessListStyles();
        ProcessNotesConfigurationStyles();
        ProcessLineNumberingStyles();
        _xmlStream.EndTag("");
    }

    private void ProcessLineNumberingStyles()
    {
        // Line numbering is taken only from the first section and is written only when property
        // 2120 is present.
        SectionPropertiesAccessor sectionProperties = _context.GetDocument().Sections[0].SectPr;
        if (sectionProperties.GetProperty(2120) == null)
            return;

        _xmlStream.StartTag("");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", sectionProperties.GetLineNumberStep());
        _xmlStream.AddAttribute("", BookmarkChecker.ToMeasureString(sectionProperties.GetLineNumberDistance()));
        // The restart attribute is added only when property 2110 is present and is not Continuous.
        if (sectionProperties.GetProperty(2110) != null
            && (LineNumberingRestartMode)sectionProperties.GetProperty(2110) != LineNumberingRestartMode.Continuous)
        {
            _xmlStream.AddAttribute("", "");
        }
        _xmlStream.EndTag("");
    }

    private void ProcessListLevelInfos()
    {
        for (int i = 0; i < _context.GetListLevelInfos().GetCount(); i++)
        {
            ListLevelInfo info = (ListLevelInfo)_context.GetListLevelInfos().GetItem(i);
            _xmlStream.StartTag("");
            _xmlStream.AddAttribute("", info.GetName());
            _xmlStream.AddAttribute("", info.GetDisplayName());
            _xmlStream.AddAttribute("", info.GetStyle());
            _xmlStream.AddAttribute("", info.GetFirstCount());
            // Length attributes go through WriteMeasureAttribute so they can be converted.
            WriteMeasureAttribute("", info.GetFirstLength());
            _xmlStream.AddAttribute("", info.GetSecondCount());
            WriteMeasureAttribute("", info.GetSecondLength());
            WriteMeasureAttribute("", info.GetDistance());
            _xmlStream.EndTag("");
        }
    }

    private void WriteMeasureAttribute(string name, string value)
    {
        // Conversion happens only when the option is on, the value is not empty and it has the
        // expected suffix; the number left after removing the suffix is divided by 10000 and
        // rounded, so 25400 becomes 2.54.
        if (_context.GetOptions().ConvertMeasureUnits() && ChainReader.IsNotEmpty(value) && value.EndsWith(""))
        {
            _xmlStream.AddAttribute(name, string.Format("", MeasureConverter.Round(MeasureConverter.Parse(value.Replace("", "")) / 10000d)));
            return;
        }
        _xmlStream.AddAttribute(name, value);
    }

    private void ProcessGradientStyles()
    {
        for (int i = 0; i < _context.GetGradients().GetCount(); i++)
        {
            GradientInfo gradient = (GradientInfo)_context.GetGradients().GetItem(i);
            // The array lists each attribute name followed by its value, pair by pair.
            _xmlStream.WriteElement("", new object[]
            {
                "", gradient.GetName(),
                "", gradient.GetDisplayName(),
                "", gradient.GetStyle(),
                "", gradient.GetCenterX(),
                "", gradient.GetCenterY(),
                "", gradient.GetStartColor(),
                "", gradient.GetEndColor(),
                "", gradient.GetStartIntensity(),
                "", gradient.GetEndIntensity(),
                "", gradient.GetAngle(),
                "", gradient.GetBorder()
            });
        }
    }

    private void ProcessListStyleProperties()
    {
        for (int i = 0; i < _context.GetListStyleProperties().GetCount(); i++)
        {
            ListStyleProperties properties = (ListStyleProperties)_context.GetListStyleProperties().GetItem(i);
            _xmlStream.WriteElement("", new object[]
            {
                "", properties.GetName(),
                "", properties.GetDisplayName(),
                "", properties.GetViewBox(),
                "", properties.GetPath()
            });
        }
    }

    private void ProcessNotesConfigurationStyles()
    {
        // Footnote configuration is written before endnote configuration.
        ProcessNotesConfigurationStyles(false);
        ProcessNotesConfigurationStyles(true);
    }

    private void ProcessNotesConfigurationStyles(bool processingEndnote)
    {
        FootEndnoteOptions options;
        if (!processingEndnote)
            options = _context.GetDocument().FootnoteOptions;
        else
            options = _context.GetDocument().EndnoteOptions;

        //write XML
        _xmlStream.StartTag("text:notes-configuration");
        _xmlStream.AddAttribute("text:note-class", (processingEndnote) ? "endnote" : "footnote");
        // After the number format, start-value is written as StartNumber minus one, so a
        // StartNumber of 1 gives 0, and it is left out when StartNumber is not positive.
        _xmlStream.AddAttribute("style:num-format", PatternParser.Get(options.NumberFormat));

        //numbering begins at
        if (options.StartNumber > 0)
            _xmlStream.AddAttribute("text:start-value", (options.StartNumber - 1).ToString());

        _xmlStream.AddAttribute("text:footnotes-position", PatternParser.Get(options.Position));
        _xmlStream.AddAttribute("text:start-numbering-at", PatternParser.Get(options.RestartRule));

        // The citation and default text style references switch between the endnote and footnote
        // identifiers.
        WriteStyleReference("text:citation-style-name", (processingEndnote) ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference);
        WriteStyleReference("text:default-style-name", (processingEndnote) ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText);

        _xmlStream.EndTag("text:notes-configuration");
    }

    private void ProcessListStyles()
    {
        foreach (ListStyle listStyle in _context.GetDocument().ListStyles)
        {
            ProcessListStyle(listStyle);
        }
    }

    private void ProcessListStyle(ListStyle listStyle)
    {
        _xmlStream.StartTag("");
        String generatedName;
        // A name already in the map is reused, so the same list style name always gets the same
        // generated name.
        if (!_context.ListStyleNames.ContainsKey(listStyle.Name))
        {
            String originalUserDefinedName = listStyle.Name;
            generatedName = this._styleNameGenerator.GenerateName();
            this._context.ListStyleNames.Add(originalUserDefinedName, generatedName);
        }
        else
        {
            generatedName = (String)this._context.ListStyleNames[listStyle.Name];
        }
        //write xml
        this._xmlStream.AddStyleName(generatedName);
        ProcessListStyleLs(listStyle);
        _xmlStream.EndTag("");
    }

    private void ProcessListStyleLs(ListStyle listStyle)
    {
        // The position i in the list style is passed separately from the level's own LevelNumber.
        for (int i = 0; i < listStyle.Levels.Count; i++)
        {
            ListLevel level = listStyle.Levels[i];
            //write xml
            ProcessListStyle(level, level.LevelNumber, i);
        }
    }

    /// <summary>
    /// Convert list level style.
    /// </summary>
    /// <param name="listLevel"></param>
    /// <param name="listLevelNumber"></param>
    /// <param name="listLevelIndex">position of the level in its list style.</param>
    private void ProcessListStyle(ListLevel listLevel, int listLevelNumber, int listLevelIndex)
    {
        string elementName;
        // A picture bullet takes priority over the pattern type; otherwise the level is a bullet
        // or a numbered level.
        if (listLevel.HasPictureBullet)
        {
            elementName = "";
            _xmlStream.StartTag(elementName);
            PictureBulletWriter pictureWriter = new PictureBulletWriter(_context);
            pictureWriter.Write(elementName, (ShapeObject)listLevel.PicBullet);
        }
        else
        {
            if (listLevel.PatternType == ListPatternType.Bullet)
            {
                elementName = "";
                // The bullet code is escaped first and only its first character is kept.
                String bulletCharacter = _xmlStream.EscapeBulletCode(listLevel.BulletCharacter);
                _xmlStream.StartTag(elementName);
                String bullet;
                if (ChainReader.IsNotEmpty(bulletCharacter))
                {
                    bullet = bulletCharacter.Substring(0, 1);
                }
                else
                {
                    bullet = "";
                }
                _xmlStream.AddAttribute("text:bullet-char", bullet);
            }
            else
            {
                elementName = "";
                _xmlStream.StartTag(elementName);
                string numberFormat = PatternParser.Get(listLevel.PatternType);
                _xmlStream.AddOptionalAttribute("", numberFormat ?? "");
                //write start value
                if (listLevel.StartAt > 1)
                {
                    // start-value is written only for start values above 1.
                    this._xmlStream.AddAttribute("text:start-value", listLevel.StartAt.ToString());
                }
            }

            //set number prefix, suffix
            int showNumbersWithChildLevel = listLevel.LevelText.Length - listLevel.LevelText.Replace("", "").Length;
            // The count is how much LevelText shrinks when the marker text is removed; above one,
            // it is written in place of the number prefix.
            if (showNumbersWithChildLevel > 1)
            {
                _xmlStream.AddAttribute("", showNumbersWithChildLevel);
            }
            else
            {
                _xmlStream.AddAttribute("", listLevel.NumberPrefix);
            }
            _xmlStream.AddAttribute("", listLevel.NumberSufix);
        }

        // The level attribute is the one-based position within the list style.
        _xmlStream.AddAttribute("", listLevelIndex + 1);
        // Prepare reports whether the character format has text properties to write.
        bool hasTextProperties = _textStyleConverter.Prepare((IRunAttrSource)null, listLevel.CharacterFormat);

        //check indent
        if (listLevel.TextPosition != 0f || listLevel.NumberPosition != 0f
            || listLevel.NumberAlignment != ListNumberAlignment.Left || listLevel.HasPictureBullet)
        {
            // The indent element is written when there is a text or number position, the alignment
            // is not left, or there is a picture bullet, whose size is written inside it.
            ProcessListLevelsIndent(listLevel);
        }
        // Text properties are left out for picture bullets.
        if (hasTextProperties && !listLevel.HasPictureBullet)
        {
            _textStyleConverter.WriteProperties(false);
        }
        _xmlStream.EndTag(elementName);
    }

    private void ProcessListLevelsIndent(ListLevel listLevel)
    {
        _xmlStream.StartTag("");
        //check the alignment of list
        if (listLevel.NumberAlignment != ListNumberAlignment.Right)
        {
            // With left or centred numbers, text-indent is TextPosition plus NumberPosition and
            // space-before is minus NumberPosition, so positions 36 and -18 give 18 for both.
            _xmlStream.AddAttribute("fo:text-indent", BookmarkChecker.ToCm(listLevel.TextPosition + listLevel.NumberPosition));
            _xmlStream.AddAttribute("text:space-before", BookmarkChecker.ToCm(0f - listLevel.NumberPosition));
        }
        else
        {
            // With right-aligned numbers, text-indent is TextPosition and space-before is
            // TextPosition minus NumberPosition.
            _xmlStream.AddAttribute("fo:text-indent", BookmarkChecker.ToCm(listLevel.TextPosition));
            _xmlStream.AddAttribute("text:space-before", BookmarkChecker.ToCm(listLevel.TextPosition - listLevel.NumberPosition));
        }
        _xmlStream.AddAttribute("text:label-followed-by", PatternParser.Get(listLevel.NumberAlignment));
        ProcessListLevelNumberSize(listLevel);
        _xmlStream.EndTag("");
    }

    private void ProcessListLevelNumberSize(ListLevel listLevel)
    {
        // Only picture bullets get a size.
        if (!listLevel.HasPictureBullet)
            return;

        double bulletsize = listLevel.CharacterFormat.FontSize;
        double height = listLevel.PicBullet.Size.Height;
        double width = listLevel.PicBullet.Size.Width;
        // A picture taller than the font size is scaled down keeping its aspect, so a 48 wide by
        // 24 high picture with a 12 pt font becomes 24 by 12; smaller pictures keep their size.
        if (bulletsize < height)
        {
            width *= bulletsize / height;
            height = bulletsize;
        }
        _xmlStream.AddAttribute("style:width", BookmarkChecker.ToCm(width));
        _xmlStream.AddAttribute("style:height", BookmarkChecker.ToCm(height));
        _xmlStream.AddAttribute("fo:text-align", "center");
        _xmlStream.AddAttribute("fo:text-align-last", "center");
    }

    private void ProcessDefaultStyles()
    {
        // Default styles are written in this order, starting with the combined paragraph and
        // character default.
        ProcessTextAndParagraphStyle();
        ProcessGraphicDefaultStyle();
        ProcessTableDefaultStyle();
        ProcessRowDefaultStyle();
        ProcessCellDefaultStyle();
        ProcessTextStyles();
    }

    /// <summary>
    /// Default Paragraph (text &amp; paragraph) and Character Styles Convert.
    /// </summary>
    private void ProcessTextAndParagraphStyle()
    {
        // The default paragraph and character formats share one style, and each is written only
        // when the document has it.
        _styleNameGenerator.StartStyle("");
        if (_context.GetDocument().DefParaFormat != null)
            _attributeWriter.WriteStyle((StyleWrapper)_context.GetDocument().Styles.DefaultParaStyle, (FormatBase)_context.GetDocument().DefParaFormat, true);
        if (_context.GetDocument().DefCharFormat != null)
            _textStyleConverter.Write((IRunAttrSource)_context.GetDocument().Styles.DefaultParaStyle, _context.GetDocument().DefCharFormat, true);
        _xmlStream.EndTag("");
    }

    private static void ProcessTextStyles()
    {
    }

    private void ProcessGraphicDefaultStyle()
    {
        // The graphic, table, row and cell defaults write fixed attributes and take nothing from
        // the document.
        _styleNameGenerator.StartStyle("");
        _xmlStream.StartTag("");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.EndTag("");
        _xmlStream.EndTag("");
    }

    private void ProcessTableDefaultStyle()
    {
        _styleNameGenerator.StartStyle("");
        _xmlStream.StartTag("");
        _xmlStream.AddAttribute("", "");
        _xmlStream.EndTag("");
        _xmlStream.EndTag("");
    }

    private void ProcessRowDefaultStyle()
    {
        _styleNameGenerator.StartStyle("");
        _xmlStream.StartTag("");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.EndTag("");
        _xmlStream.EndTag("");
    }

    private void ProcessCellDefaultStyle()
    {
        _styleNameGenerator.StartStyle("");
        _xmlStream.StartTag("");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.AddAttribute("", "");
        _xmlStream.EndTag("");
        _xmlStream.EndTag("");
    }
    #endregion
}
