/// <summary>
/// Copies a settings element from a DocumentReader into a document's options, view setup, layout
/// settings, variables and footnote and endnote formats. LoadDocument walks the children of the
/// "CompatibilityMode" element. It maps each child name to a case number through a dictionary
/// cached in LookupTables, then either reads one value into a property or hands the reader to a
/// private helper for a nested element. The helpers either loop on jhw() and compare names as
/// strings, or, like ReadLayout and ReadSectionAttribute, repeat the dictionary-and-switch pattern
/// with their own names. LoadDocument and all the helpers share one reader, so where it stands when
/// each call returns decides what the next read sees.
/// </summary>
internal class DocumentLoader
{
    /// <summary>
    /// The constructor is private, so the class cannot be created from outside and is used only
    /// through its static methods.
    /// </summary>
    private DocumentLoader()
    {
    }

    /// <summary>
    /// Takes the reader and the document from the loader's two accessors and writes each value it
    /// finds straight into the document's objects; nothing is returned. A property with no matching
    /// child keeps the value it had, except UseAutoFormat, which is reset below.
    /// </summary>
    internal static void LoadDocument(DocumentLoader2 loader)
    {
        DocumentReader reader = loader.__nb17ef6d19c7a5b1ee83b907c();
        WelriTec.Document document = loader.__n5feceb66ffc86f38d952786c();
        // Options and view setup are captured once, so every case in the loop writes to the same
        // two objects.
        DocumentOptions options = document.Settings;
        WelriTec.Formatting.ViewSetup viewSetup = document.ViewSetup;
        // The argument-free znm() runs on the options' layout before any child is read, so it
        // comes before every layout value that case 61 later sets through ReadLayout.
        options.GetLayout().znm();
        // The layout is taken from document.Settings, the same reference held in options, and kept
        // for case 61.
        LayoutSettings layout = document.Settings.GetLayout();
        // UseAutoFormat is cleared first, so after loading it is false unless an add_MPDBT child
        // (case 53) sets it from the stream.
        options.UseAutoFormat = false;
        // Each pass handles one child, and the loop runs for as long as jht with the container
        // name returns true.
        while (reader.jht("CompatibilityMode"))
        {
            // jhl() gives the current child's name. A null name has nothing to dispatch on, so the
            // reader gets the argument-free jht() call and the loop goes on.
            string name = reader.jhl();
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // The name-to-index table is built only when the static field is still null and is
            // then stored in LookupTables.ahzz, so later calls and later documents reuse it. The
            // capacity of 72 matches the 72 keys. The default string comparer is case-sensitive,
            // so "add_alic" would not match "add_ALIC".
            if (LookupTables.ahzz == null)
            {
                System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(72);
                keys.Add("add_addExtLst", 0);
                keys.Add("add_ALIC", 1);
                keys.Add("add_ALIO", 2);
                keys.Add("add_allowBracket", 3);
                keys.Add("add_allowBreakingTables", 4);
                keys.Add("add_allowCallsOut", 5);
                keys.Add("add_allowCommas", 6);
                keys.Add("add_allowRectangles", 7);
                keys.Add("add_allowSlash", 8);
                keys.Add("add_allowSpaceOfSameStyleInTable", 9);
                keys.Add("add_allowSpecialArrow", 10);
                keys.Add("add_allowSymbl", 11);
                keys.Add("add_allowTabAfterNumbering", 12);
                keys.Add("add_allowUsingMarginsForDrawingArea", 13);
                keys.Add("add_ApplyNextParagraphStyle", 14);
                keys.Add("add_ApplyNumberingRules", 15);
                keys.Add("add_applysBrk", 16);
                keys.Add("add_avoidTableRowSplitting", 17);
                keys.Add("add_AYS", 18);
                keys.Add("add_displaySpaceDot", 19);
                keys.Add("add_doNotVertAlignSingleCellCharExten", 20);
                keys.Add("add_doNotVertAlignTextLine", 21);
                keys.Add("add_doNotVertOriginTextLine", 22);
                keys.Add("add_DSB", 23);
                keys.Add("add_ECNVEST", 24);
                keys.Add("add_enableStraightLineText", 25);
                keys.Add("add_expandCellMarginSize", 26);
                keys.Add("add_FAL", 27);
                keys.Add("add_FCN", 28);
                keys.Add("add_forbiddenStyleSymbols", 29);
                keys.Add("add_HGL", 30);
                keys.Add("add_HRSB", 31);
                keys.Add("add_HRSD", 32);
                keys.Add("add_HSR", 33);
                keys.Add("add_JAS", 34);
                keys.Add("add_jBrk", 35);
                keys.Add("add_jFAlig", 36);
                keys.Add("add_JPS", 37);
                keys.Add("add_kana_", 38);
                keys.Add("add_KPS", 39);
                keys.Add("add_KRTXC", 40);
                keys.Add("add_KSA", 41);
                keys.Add("add_kulok_ranges", 42);
                keys.Add("add_lBrk", 43);
                keys.Add("add_LFA", 44);
                keys.Add("add_LNSD", 45);
                keys.Add("add_lockVML", 46);
                keys.Add("add_MHDY", 47);
                keys.Add("add_MJT", 48);
                keys.Add("add_MKTXC", 49);
                keys.Add("add_MLPG", 50);
                keys.Add("add_MLSA", 51);
                keys.Add("add_MNJ", 52);
                keys.Add("add_MPDBT", 53);
                keys.Add("add_MPI", 54);
                keys.Add("add_MPIV", 55);
                keys.Add("add_MPSD", 56);
                keys.Add("add_MSA", 57);
                keys.Add("add_MSAT", 58);
                keys.Add("add_MSK", 59);
                keys.Add("add_NJB", 60);
                keys.Add("add_NLM", 61);
                keys.Add("add_pmAHb", 62);
                keys.Add("add_pmP1D4_", 63);
                keys.Add("add_pmPAMH", 64);
                keys.Add("add_pmQBM", 65);
                keys.Add("add_pmSSR_", 66);
                keys.Add("add_PPT", 67);
                keys.Add("add_printColBlack", 68);
                keys.Add("add_printerExtension", 69);
                keys.Add("add_PSB", 70);
                keys.Add("add_PSB0", 71);
                LookupTables.ahzz = keys;
            }
            int index;
            // A name missing from the table gets the same argument-free jht() call as the switch
            // default, then the next child is read.
            if (!LookupTables.ahzz.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            // Worked example: a child named add_allowCommas looks up 6, reads a bool and stores it
            // in options.zfx. A child named add_allowCallsOut looks up 5 and reads an int into
            // PageCount.
            switch (index)
            {
                case 0:
                    options.IsLandscape = reader.ReadBool();
                    break;
                case 1:
                    options.UseMirrorMargins = reader.ReadBool();
                    break;
                // Case 2 (add_ALIO) matches a name but stores nothing and makes no reader call in
                // this pass, and case 35 (add_jBrk) does the same.
                case 2:
                    break;
                case 3:
                    options.ShowHeaderFooter = reader.ReadBool();
                    break;
                case 4:
                    options.ShowSectionBreaks = reader.ReadBool();
                    break;
                case 5:
                    options.PageCount = reader.ReadInt();
                    break;
                case 6:
                    options.zfx = reader.ReadBool();
                    break;
                case 7:
                    options.ShowTabs = reader.ReadBool();
                    break;
                case 8:
                    options.ShowParagraphMarks = reader.ReadBool();
                    break;
                case 9:
                    options.ShowFieldCodes = reader.ReadBool();
                    break;
                case 10:
                    options.UseTableGrid = reader.ReadBool();
                    break;
                case 11:
                    options.UseDefaultStyles = reader.ReadBool();
                    break;
                case 12:
                    options.UseTextWrap = reader.ReadBool();
                    break;
                case 13:
                    options.ShowWatermark = reader.ReadBool();
                    break;
                case 14:
                    options.PrintDrafts = reader.ReadBool();
                    break;
                case 15:
                    // Keywords is read with jhm, which is given the container name, unlike the
                    // single-value reads around it.
                    options.Keywords = reader.jhm("CompatibilityMode", "");
                    break;
                case 16:
                    // The raw value is converted by EnumConverter.hsx. Other cases convert strings
                    // the same way with hsu and hsv, and case 36 turns its value into a width with
                    // MeasureConverter.din.
                    viewSetup.DocumentViewType = EnumConverter.hsx(reader.ReadValue());
                    break;
                case 17:
                    // Case 17 reads no value here. Like cases 30, 38, 61 and 62, it passes the
                    // reader to a helper that reads the nested element's entries itself.
                    ReadViewSetup(viewSetup, reader);
                    break;
                case 18:
                    viewSetup.DoNotDisplayPageBoundaries = reader.ReadBool();
                    break;
                case 19:
                    viewSetup.DisplayBackgroundShape = reader.ReadBool();
                    break;
                case 20:
                    options.ShowSpaces = reader.ReadBool();
                    break;
                case 21:
                    options.ShowObjects = reader.ReadBool();
                    break;
                case 22:
                    options.ShowDrawings = reader.ReadBool();
                    break;
                case 23:
                    options.ShowTextBoundaries = reader.ReadBool();
                    break;
                case 24:
                    options.ReadOnlyRecommended = reader.ReadBool();
                    break;
                case 25:
                    options.EnforceProtection = reader.ReadBool();
                    break;
                case 26:
                    options.TrackRevisions = reader.ReadBool();
                    break;
                case 27:
                    options.ShowRevisions = reader.ReadBool();
                    break;
                case 28:
                    options.PrintHidden = reader.ReadBool();
                    break;
                case 29:
                    options.UseGridSnap = reader.ReadBool();
                    break;
                case 30:
                    ReadHeaderFooterStyles(options, reader);
                    break;
                case 31:
                    viewSetup.FormsDesign = reader.ReadBool();
                    break;
                case 32:
                    options.Notes = reader.ReadValue();
                    break;
                case 33:
                    options.AllowSpellCheck = reader.ReadBool();
                    break;
                case 34:
                    options.Background = EnumConverter.hsu(reader.ReadValue());
                    break;
                case 35:
                    break;
                case 36:
                    options.DefaultTwipsWidth = MeasureConverter.din(reader.ReadValue());
                    break;
                case 37:
                    options.CompatibilityMode = reader.ReadBool();
                    break;
                case 38:
                    ReadProtection(document, reader);
                    break;
                case 39:
                    options.DefaultPageHeightPoints = reader.ReadInt();
                    break;
                case 40:
                    options.IsCompact = reader.ReadBool();
                    break;
                case 41:
                    options.ZoomPercent = reader.ReadInt();
                    break;
                case 42:
                    options.DefaultHalfWidth = reader.ReadInt();
                    break;
                case 43:
                    options.UseBorders = reader.ReadBool();
                    break;
                case 44:
                    options.ShowPageBreaks = reader.ReadBool();
                    break;
                case 45:
                    options.DefaultHeaderHeight = reader.ReadInt();
                    break;
                case 46:
                    options.DefaultFooterHeight = reader.ReadInt();
                    break;
                case 47:
                    options.DefaultLineSpacing = reader.ReadInt();
                    break;
                case 48:
                    options.DefaultParagraphSpacing = reader.ReadInt();
                    break;
                case 49:
                    // The value is stored inverted: reading true sets UseSnapToMargins to false,
                    // and reading false sets it to true.
                    options.UseSnapToMargins = !reader.ReadBool();
                    break;
                case 50:
                    options.DefaultMarginWidth = reader.ReadInt();
                    break;
                case 51:
                    options.DefaultMarginHeight = reader.ReadInt();
                    break;
                case 52:
                    options.IsEmbedded = reader.ReadBool();
                    break;
                case 53:
                    // This is the only place UseAutoFormat can become true after the reset before
                    // the loop.
                    options.UseAutoFormat = reader.ReadBool();
                    break;
                case 54:
                    options.Spacing = EnumConverter.hsv(reader.ReadValue());
                    break;
                case 55:
                    options.IsDraft = reader.ReadBool();
                    break;
                case 56:
                    options.AutoFit = reader.ReadBool();
                    break;
                case 57:
                    // Author and Title both go through ReadLocalizedText, which can also overwrite
                    // options.Locale. When both are present, the locale read later wins.
                    options.Author = ReadLocalizedText(reader, options);
                    break;
                case 58:
                    options.Title = ReadLocalizedText(reader, options);
                    break;
                case 59:
                    // The child's own name from jhl() is passed on as the element name, and
                    // ReadSectionAttribute uses it as the bound for its jht loop. Footnote and
                    // endnote children fill different format objects through the same method.
                    ReadSectionAttribute(loader, reader.jhl(), document.FootnoteOptions);
                    break;
                case 60:
                    ReadSectionAttribute(loader, reader.jhl(), document.EndnoteOptions);
                    break;
                case 61:
                    // ReadLayout receives the layout captured before the loop and calls znm(true)
                    // on it before reading.
                    ReadLayout(layout, reader);
                    break;
                case 62:
                    // Each Value entry found by ReadVariables is added to document.Variables.
                    ReadVariables(document.Variables, reader);
                    break;
                case 63:
                    options.AutoSave = reader.ReadBool();
                    break;
                case 64:
                    options.ShowGutter = reader.ReadBool();
                    break;
                case 65:
                    options.UseNumbering = reader.ReadBool();
                    break;
                case 66:
                    options.ShowLineNumbers = reader.ReadBool();
                    break;
                case 67:
                    options.UseSmartQuotes = reader.ReadBool();
                    break;
                case 68:
                    options.UseAutoCorrect = reader.ReadBool();
                    break;
                case 69:
                    options.UseKerning = reader.ReadBool();
                    break;
                case 70:
                    options.DefaultDpiScale = reader.ReadInt();
                    break;
                case 71:
                    // The numbering style is parsed from the raw value by AttributeParser.jrg.
                    options.DefaultNumberingStyle = AttributeParser.jrg(reader.ReadValue());
                    break;
                default:
                    // The default gets the same jht() call used for unknown names.
                    reader.jht();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads entries while jhw() returns true. "DocumentViewType" is converted by hsy into
    /// ZoomType, and "ZoomPercent" is read with jho. Other names are ignored. If a name repeats,
    /// each occurrence overwrites the last, so the final one wins.
    /// </summary>
    private static void ReadViewSetup(WelriTec.Formatting.ViewSetup viewSetup, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            // A null name goes straight to the next jhw() call with no value read.
            if (name == null)
            {
                continue;
            }
            if (name == "DocumentViewType")
            {
                viewSetup.ZoomType = EnumConverter.hsy(reader.jhn());
            }
            else if (name == "ZoomPercent")
            {
                viewSetup.ZoomPercent = reader.jho();
            }
        }
    }

    /// <summary>
    /// Returns the value of the last SplitPgBreakAndParaMark entry, or string.Empty when there is
    /// none. A DefaultTabWidth entry also sets options.Locale as a side effect.
    /// </summary>
    private static string ReadLocalizedText(DocumentReader reader, DocumentOptions options)
    {
        string text = string.Empty;
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }
            if (name == "SplitPgBreakAndParaMark")
            {
                text = reader.jhn();
            }
            else if (name == "DefaultTabWidth")
            {
                // The parsed locale number, from wyq with false as its second argument, is cast to
                // LocaleIDs and replaces any locale set earlier.
                options.Locale = (WelriTec.LocaleIDs)LocaleParser.wyq(reader.jhn(), false);
            }
        }
        return text;
    }

    /// <summary>
    /// Both entries go through the same converter, hsw: ExpdChrSpacing sets HeaderStyle and
    /// CachedColBalance sets FooterStyle. A missing entry leaves its property unchanged.
    /// </summary>
    private static void ReadHeaderFooterStyles(DocumentOptions options, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }
            if (name == "ExpdChrSpacing")
            {
                options.HeaderStyle = EnumConverter.hsw(reader.jhn());
            }
            else if (name == "CachedColBalance")
            {
                options.FooterStyle = EnumConverter.hsw(reader.jhn());
            }
        }
    }

    /// <summary>
    /// Handles four entry names. Three write to document.Settings and one writes EnforceDocProt on
    /// the document itself. Other names are ignored.
    /// </summary>
    private static void ReadProtection(WelriTec.Document document, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }
            if (name == "CompatibilityMode")
            {
                // SetProtection is called once for each matching entry, with the value converted
                // by hst.
                document.Settings.SetProtection(EnumConverter.hst(reader.jhn()));
            }
            else if (name == "TransLevel")
            {
                // ShowBookmarks and EnforceDocProt are both read with ReadShadowFlag rather than
                // ReadBool.
                document.Settings.ShowBookmarks = reader.ReadShadowFlag();
            }
            else if (name == "EnforceDocProt")
            {
                document.EnforceDocProt = reader.ReadShadowFlag();
            }
            else if (name == "UseWord2002TableStyleRules")
            {
                // The hash uses the same din conversion as DefaultTwipsWidth in LoadDocument, and
                // its result is cast to uint.
                document.Settings.ProtectionPasswordHash = (uint)MeasureConverter.din(reader.jhn());
            }
        }
    }

    /// <summary>
    /// Calls znm(true) on the layout first, then uses the same pattern as LoadDocument, bounded by
    /// "noPunctuationKerning" and using its own 50-key table. Each matched name reads exactly one
    /// bool and passes it to one layout setter.
    /// </summary>
    private static void ReadLayout(LayoutSettings layout, DocumentReader reader)
    {
        layout.znm(true);
        while (reader.jht("noPunctuationKerning"))
        {
            string name = reader.jhl();
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // This table is built once and kept in LookupTables.aiaa; the capacity of 50 matches
            // its keys.
            if (LookupTables.aiaa == null)
            {
                System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(50);
                keys.Add("AddExtLst", 0);
                keys.Add("AppendColumns", 1);
                keys.Add("AppendCPages", 2);
                keys.Add("AppendCSpace", 3);
                keys.Add("AppendCWidth", 4);
                keys.Add("AppendGBC", 5);
                keys.Add("AppendGOff", 6);
                keys.Add("AppendPageType", 7);
                keys.Add("AppendSpace", 8);
                keys.Add("AppendTabs", 9);
                keys.Add("AppendXCPages", 10);
                keys.Add("AppendXGBCP", 11);
                keys.Add("AppendXGOP", 12);
                keys.Add("AppendXPageType", 13);
                keys.Add("AppendXSpace", 14);
                keys.Add("AppendXTabs", 15);
                keys.Add("AsumePPR", 16);
                keys.Add("AsytabP", 17);
                keys.Add("AutofitDrawnObjects", 18);
                keys.Add("AvoidRectangles", 19);
                keys.Add("CalSp", 20);
                keys.Add("CpOW", 21);
                keys.Add("CpSl", 22);
                keys.Add("CpSp1", 23);
                keys.Add("CpSp2", 24);
                keys.Add("CpSpAfter", 25);
                keys.Add("CpWW", 26);
                keys.Add("CPSPII", 27);
                keys.Add("DefLt", 28);
                keys.Add("DFShr", 29);
                keys.Add("DGWMPEPSG", 30);
                keys.Add("DGWMPOWSSGPA", 31);
                keys.Add("DGWMPOWSSGPB", 32);
                keys.Add("DGWMPPA", 33);
                keys.Add("DGWMPPB", 34);
                keys.Add("DialogSpecialChars", 35);
                keys.Add("DisableShapes", 36);
                keys.Add("DispDrop", 37);
                keys.Add("DLastBaseline", 38);
                keys.Add("DLD", 39);
                keys.Add("DLDBL", 40);
                keys.Add("DLDPSP", 41);
                keys.Add("DLDTSP", 42);
                keys.Add("DLTL", 43);
                keys.Add("DSend", 44);
                keys.Add("DSP11", 45);
                keys.Add("DSP1Rest", 46);
                keys.Add("DSPF", 47);
                keys.Add("DSUA", 48);
                keys.Add("DSV", 49);
                LookupTables.aiaa = keys;
            }
            int index;
            if (!LookupTables.aiaa.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            // Worked example: "AppendCPages" looks up 2 and passes the bool to zkm.
            // "DialogSpecialChars" looks up 35 and passes the negation to zmm, so a stored true
            // arrives as false.
            switch (index)
            {
                case 0:
                    layout.zlb(reader.ReadBool());
                    break;
                case 1:
                    layout.zmf(reader.ReadBool());
                    break;
                case 2:
                    layout.zkm(reader.ReadBool());
                    break;
                case 3:
                    layout.zlt(reader.ReadBool());
                    break;
                case 4:
                    layout.zkt(reader.ReadBool());
                    break;
                case 5:
                    layout.zkv(reader.ReadBool());
                    break;
                case 6:
                    layout.zln(reader.ReadBool());
                    break;
                case 7:
                    layout.zld(reader.ReadBool());
                    break;
                case 8:
                    layout.zma(reader.ReadBool());
                    break;
                case 9:
                    layout.zlj(reader.ReadBool());
                    break;
                case 10:
                    layout.zky(reader.ReadBool());
                    break;
                case 11:
                    layout.zlk(reader.ReadBool());
                    break;
                case 12:
                    layout.zlq(reader.ReadBool());
                    break;
                case 13:
                    layout.zlv(reader.ReadBool());
                    break;
                case 14:
                    layout.zls(reader.ReadBool());
                    break;
                case 15:
                    layout.zku(reader.ReadBool());
                    break;
                case 16:
                    layout.zme(reader.ReadBool());
                    break;
                case 17:
                    layout.zlf(reader.ReadBool());
                    break;
                case 18:
                    layout.zly(reader.ReadBool());
                    break;
                case 19:
                    layout.zmd(reader.ReadBool());
                    break;
                case 20:
                    layout.zkz(reader.ReadBool());
                    break;
                case 21:
                    layout.zkl(reader.ReadBool());
                    break;
                case 22:
                    layout.zlw(reader.ReadBool());
                    break;
                case 23:
                    layout.zkq(reader.ReadBool());
                    break;
                case 24:
                    layout.zlh(reader.ReadBool());
                    break;
                case 25:
                    layout.zkx(reader.ReadBool());
                    break;
                case 26:
                    layout.zlc(reader.ReadBool());
                    break;
                case 27:
                    layout.zlm(reader.ReadBool());
                    break;
                case 28:
                    layout.zll(reader.ReadBool());
                    break;
                case 29:
                    layout.zmb(reader.ReadBool());
                    break;
                case 30:
                    layout.zks(reader.ReadBool());
                    break;
                case 31:
                    layout.zkp(reader.ReadBool());
                    break;
                case 32:
                    layout.zmi(reader.ReadBool());
                    break;
                case 33:
                    layout.zmp(reader.ReadBool());
                    break;
                case 34:
                    layout.zmn(reader.ReadBool());
                    break;
                case 35:
                    // Six cases (35, 42, 43, 46, 47 and 49) invert the bool before passing it on;
                    // the rest pass it unchanged.
                    layout.zmm(!reader.ReadBool());
                    break;
                case 36:
                    layout.zlx(reader.ReadBool());
                    break;
                case 37:
                    layout.zko(reader.ReadBool());
                    break;
                case 38:
                    layout.zli(reader.ReadBool());
                    break;
                case 39:
                    layout.zkr(reader.ReadBool());
                    break;
                case 40:
                    layout.zmo(reader.ReadBool());
                    break;
                case 41:
                    layout.zkj(reader.ReadBool());
                    break;
                case 42:
                    layout.zmk(!reader.ReadBool());
                    break;
                case 43:
                    layout.zlo(!reader.ReadBool());
                    break;
                case 44:
                    layout.zmu(reader.ReadBool());
                    break;
                case 45:
                    layout.zmw(reader.ReadBool());
                    break;
                case 46:
                    layout.zmy(!reader.ReadBool());
                    break;
                case 47:
                    layout.zna(!reader.ReadBool());
                    break;
                case 48:
                    layout.znb(reader.ReadBool());
                    break;
                case 49:
                    layout.zlr(!reader.ReadBool());
                    break;
                default:
                    reader.jht();
                    break;
            }
        }
    }

    /// <summary>
    /// Loops over the children of "CachedEntry". Only children named "Value" are read; any other
    /// name, including null, gets the argument-free jht() call.
    /// </summary>
    private static void ReadVariables(WelriTec.VariableCollection variables, DocumentReader reader)
    {
        while (reader.jht("CachedEntry"))
        {
            if (!(reader.jhl() == "Value"))
            {
                reader.jht();
                continue;
            }
            // Name and value are reset for each Value child, so a pair cannot carry over a name or
            // value from an earlier child.
            string variableName = null;
            string variableValue = null;
            while (reader.jhw())
            {
                string name = reader.jhl();
                if (name == null)
                {
                    continue;
                }
                // If an entry repeats inside one child, the later occurrence overwrites the
                // earlier one.
                if (name == "Entry")
                {
                    variableName = reader.jhn();
                }
                else if (name == "CachedEntry")
                {
                    variableValue = reader.jhn();
                }
            }
            // A child with no "Entry" is dropped. One with a name but no "CachedEntry" is still
            // added, with a null value.
            if (variableName != null)
            {
                variables.Add(variableName, variableValue);
            }
        }
    }

    /// <summary>
    /// Gets its reader from the context's accessor and loops until jht(elementName) returns false.
    /// Values go into format through SetAttr, using integer keys 1 to 4, and unknown names get
    /// jht().
    /// </summary>
    internal static void ReadSectionAttribute(DocumentContext4 context, string elementName, WelriTec.Formatting.FormatBase format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jht(elementName))
        {
            string name = reader.jhl();
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // Built once and kept in LookupTables.aiab; the six keys match the capacity.
            if (LookupTables.aiab == null)
            {
                System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(6);
                keys.Add("add_anchor", 0);
                keys.Add("add_base", 1);
                keys.Add("add_numFmt", 2);
                keys.Add("add_numRestart", 3);
                keys.Add("add_sep", 4);
                keys.Add("add_sepc", 5);
                LookupTables.aiab = keys;
            }
            int index;
            if (!LookupTables.aiab.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            // Worked example: add_numFmt looks up 2 and stores ReadInt() under key 4. add_base
            // passes the value through zow and then zov before storing it under key 1.
            switch (index)
            {
                case 0:
                    format.SetAttr(2, DocEnumConverter.ParseFootnotePosition(reader.ReadValue()));
                    break;
                case 1:
                    format.SetAttr(1, BorderTypeNames.zov(BorderTypeNames.zow(reader.ReadValue())));
                    break;
                case 2:
                    format.SetAttr(4, reader.ReadInt());
                    break;
                case 3:
                    format.SetAttr(3, DocEnumConverter.ParseFootnoteRestartRule(reader.ReadValue()));
                    break;
                case 4:
                    // add_sep always reads a Footnote separator and add_sepc an Endnote one,
                    // whichever format object is being filled.
                    ReadFootnoteSeparator(context, WelriTec.FootnoteType.Footnote);
                    break;
                case 5:
                    ReadFootnoteSeparator(context, WelriTec.FootnoteType.Endnote);
                    break;
                default:
                    reader.jht();
                    break;
            }
        }
    }

    /// <summary>
    /// The kind starts as None and is set by each "separator" entry, so the last one decides it.
    /// zov receives a flag that is true only for endnotes.
    /// </summary>
    private static void ReadFootnoteSeparator(DocumentContext4 context, WelriTec.FootnoteType footnoteType)
    {
        HeaderFooterKind kind = HeaderFooterKind.None;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }
            if (name == "separator")
            {
                bool isEndnote = footnoteType == WelriTec.FootnoteType.Endnote;
                kind = BorderTypeNames.zov(reader.jhn(), isEndnote);
            }
        }
        // Nothing is registered when there is no separator entry or when the conversion gives
        // None.
        if (kind == HeaderFooterKind.None)
        {
            return;
        }
        // A separator set is built from the context's document and the chosen kind, then passed to
        // FootnoteSeparators.ktl under that same kind.
        FootnoteSeparatorSet separators = new FootnoteSeparatorSet(context.__n5feceb66ffc86f38d952786c(), kind);
        context.__n5feceb66ffc86f38d952786c().FootnoteSeparators.ktl(kind, separators);
    }
}
