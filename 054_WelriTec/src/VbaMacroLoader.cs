/*
 * Reads a document's settings from the reader of a VbaStorageReader and applies them to the
 * Document's settings, view setup, compatibility layout, variables, footnote and endnote options
 * and footnote separators. ApplySettings walks the child elements, turns each local name into an
 * integer through a dictionary built on first use, and dispatches on that integer in a switch.
 * Elements with nested structure go to private helpers, which walk attributes or sub-elements on
 * the same DocFieldReader and so move the position the caller resumes from. The three lookup
 * dictionaries live in static LookupTables fields and are reused by every later call.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// Static-only loader: every member is static, so the class serves as a namespace for the
/// settings-reading routines.
/// </summary>
internal class VbaMacroLoader
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated, because no method needs any
    /// instance state.
    /// </summary>
    private VbaMacroLoader()
    {
    }

    /// <summary>
    /// Reads every element the reader yields under the settings key and writes the matching value
    /// into doc.Settings, doc.ViewSetup, the layout object or the other document parts. Names with
    /// no entry in the lookup table are skipped whole, so input with unknown elements still loads.
    /// </summary>
    internal static void ApplySettings(VbaStorageReader storage)
    {
        // The reader, the document, its settings and its view setup are fetched once, and every
        // case in the loop below writes through these shared references.
        DocFieldReader reader = storage.GetReader();
        Document doc = storage.GetDocument();
        DocumentSettings settings = doc.Settings;
        ViewSetup view = doc.ViewSetup;
        // The layout object is reset before any element is read, so compatibility entries found
        // later in the stream are applied on top of the reset state.
        settings.Layout().Reset();
        // The layout reference is taken after the reset and handed to ReadCompatibility in case
        // 61.
        IDocumentSettings layout = doc.Settings.Layout();
        // This sets a default: only case 53 writes DoNotShadeFormData, so input with no such
        // element leaves it false.
        settings.DoNotShadeFormData = false;

        // Each pass handles one child element, and the loop ends when MoveToNextElement reports no
        // more children under the given key.
        while (reader.MoveToNextElement(BookmarkStart.b("", 8)))
        {
            string key = reader.GetLocalName();
            // An element whose local name comes back null cannot be looked up, so it is skipped
            // whole and the loop moves on to the next sibling.
            if (key == null)
            {
                reader.SkipElement();
                continue;
            }

            // The table is built on the first element that reaches this point and is stored in the
            // static LookupTables field, so later elements, and later calls for other documents,
            // reuse it. Its capacity of 72 equals the number of entries, numbered 0 to 71, one per
            // switch case.
            if (LookupTables.SettingsKeys == null)
            {
                LookupTables.SettingsKeys = new Dictionary<string, int>(72)
                {
                    { BookmarkStart.b("", 8), 0 },
                    { BookmarkStart.b("", 8), 1 },
                    { BookmarkStart.b("", 8), 2 },
                    { BookmarkStart.b("", 8), 3 },
                    { BookmarkStart.b("", 8), 4 },
                    { BookmarkStart.b("", 8), 5 },
                    { BookmarkStart.b("", 8), 6 },
                    { BookmarkStart.b("", 8), 7 },
                    { BookmarkStart.b("", 8), 8 },
                    { BookmarkStart.b("", 8), 9 },
                    { BookmarkStart.b("", 8), 10 },
                    { BookmarkStart.b("", 8), 11 },
                    { BookmarkStart.b("", 8), 12 },
                    { BookmarkStart.b("", 8), 13 },
                    { BookmarkStart.b("", 8), 14 },
                    { BookmarkStart.b("", 8), 15 },
                    { BookmarkStart.b("", 8), 16 },
                    { BookmarkStart.b("", 8), 17 },
                    { BookmarkStart.b("", 8), 18 },
                    { BookmarkStart.b("", 8), 19 },
                    { BookmarkStart.b("", 8), 20 },
                    { BookmarkStart.b("", 8), 21 },
                    { BookmarkStart.b("", 8), 22 },
                    { BookmarkStart.b("", 8), 23 },
                    { BookmarkStart.b("", 8), 24 },
                    { BookmarkStart.b("", 8), 25 },
                    { BookmarkStart.b("", 8), 26 },
                    { BookmarkStart.b("", 8), 27 },
                    { BookmarkStart.b("", 8), 28 },
                    { BookmarkStart.b("", 8), 29 },
                    { BookmarkStart.b("", 8), 30 },
                    { BookmarkStart.b("", 8), 31 },
                    { BookmarkStart.b("", 8), 32 },
                    { BookmarkStart.b("", 8), 33 },
                    { BookmarkStart.b("", 8), 34 },
                    { BookmarkStart.b("", 8), 35 },
                    { BookmarkStart.b("", 8), 36 },
                    { BookmarkStart.b("", 8), 37 },
                    { BookmarkStart.b("", 8), 38 },
                    { BookmarkStart.b("", 8), 39 },
                    { BookmarkStart.b("", 8), 40 },
                    { BookmarkStart.b("", 8), 41 },
                    { BookmarkStart.b("", 8), 42 },
                    { BookmarkStart.b("", 8), 43 },
                    { BookmarkStart.b("", 8), 44 },
                    { BookmarkStart.b("", 8), 45 },
                    { BookmarkStart.b("", 8), 46 },
                    { BookmarkStart.b("", 8), 47 },
                    { BookmarkStart.b("", 8), 48 },
                    { BookmarkStart.b("", 8), 49 },
                    { BookmarkStart.b("", 8), 50 },
                    { BookmarkStart.b("", 8), 51 },
                    { BookmarkStart.b("", 8), 52 },
                    { BookmarkStart.b("", 8), 53 },
                    { BookmarkStart.b("", 8), 54 },
                    { BookmarkStart.b("", 8), 55 },
                    { BookmarkStart.b("", 8), 56 },
                    { BookmarkStart.b("", 8), 57 },
                    { BookmarkStart.b("", 8), 58 },
                    { BookmarkStart.b("", 8), 59 },
                    { BookmarkStart.b("", 8), 60 },
                    { BookmarkStart.b("", 8), 61 },
                    { BookmarkStart.b("", 8), 62 },
                    { BookmarkStart.b("", 8), 63 },
                    { BookmarkStart.b("", 8), 64 },
                    { BookmarkStart.b("", 8), 65 },
                    { BookmarkStart.b("", 8), 66 },
                    { BookmarkStart.b("", 8), 67 },
                    { BookmarkStart.b("", 8), 68 },
                    { BookmarkStart.b("", 8), 69 },
                    { BookmarkStart.b("", 8), 70 },
                    { BookmarkStart.b("", 8), 71 }
                };
            }

            int index;
            // A name missing from the table falls back to SkipElement, which keeps the reader in
            // step with the input.
            if (!LookupTables.SettingsKeys.TryGetValue(key, out index))
            {
                reader.SkipElement();
                continue;
            }

            // Flag settings are read with ReadFlag, counts and measures with ReadInt, and
            // enumerated or textual values with ReadValueText followed by a parser from
            // EnumNameMapper2, HtmlColorCodec or ColorFormatter.
            switch (index)
            {
                case 0:
                    settings.IsTrackingFormatting = reader.ReadFlag();
                    break;
                case 1:
                    settings.HasWatermark = reader.ReadFlag();
                    break;
                // Index 2 is recognized, but no value is read or stored for it.
                case 2:
                    break;
                case 3:
                    settings.IsFormLocked = reader.ReadFlag();
                    break;
                case 4:
                    settings.IsAnnotationLocked = reader.ReadFlag();
                    break;
                case 5:
                    settings.RevisionCount = reader.ReadInt();
                    break;
                case 6:
                    settings.ShowDrawings = reader.ReadFlag();
                    break;
                case 7:
                    settings.ShowTabs = reader.ReadFlag();
                    break;
                case 8:
                    settings.ShowParagraphMarks = reader.ReadFlag();
                    break;
                case 9:
                    settings.ShowBookmarks = reader.ReadFlag();
                    break;
                case 10:
                    settings.IsReadOnly = reader.ReadFlag();
                    break;
                case 11:
                    settings.PrintFormsData = reader.ReadFlag();
                    break;
                case 12:
                    settings.IsGridSnap = reader.ReadFlag();
                    break;
                case 13:
                    settings.ShowGridLines = reader.ReadFlag();
                    break;
                case 14:
                    settings.IsShadowed = reader.ReadFlag();
                    break;
                case 15:
                    // The watermark text comes from an attribute of the current element rather
                    // than from its value text.
                    settings.watermarkText = reader.GetAttribute(BookmarkStart.b("", 8), "");
                    break;
                case 16:
                    // The view type text is converted by EnumNameMapper2.ParseDocumentViewType
                    // before it is stored on the view setup.
                    view.DocumentViewType = EnumNameMapper2.ParseDocumentViewType(reader.ReadValueText());
                    break;
                case 17:
                    // Zoom settings are carried in several attributes of one element, so a helper
                    // walks them rather than reading a single value.
                    ReadZoom(view, reader);
                    break;
                case 18:
                    view.DoNotDisplayPageBoundaries = reader.ReadFlag();
                    break;
                case 19:
                    view.DisplayBackgroundShape = reader.ReadFlag();
                    break;
                case 20:
                    settings.ShowSpaces = reader.ReadFlag();
                    break;
                case 21:
                    settings.ShowObjects = reader.ReadFlag();
                    break;
                case 22:
                    settings.UseSmartQuotes = reader.ReadFlag();
                    break;
                case 23:
                    settings.AutoSpaceAsianText = reader.ReadFlag();
                    break;
                case 24:
                    settings.ProtectFormsOnly = reader.ReadFlag();
                    break;
                case 25:
                    settings.ProtectReadonly = reader.ReadFlag();
                    break;
                case 26:
                    settings.HasCustomLocale = reader.ReadFlag();
                    break;
                case 27:
                    settings.IsFilled = reader.ReadFlag();
                    break;
                case 28:
                    settings.IsBorderVisible = reader.ReadFlag();
                    break;
                case 29:
                    settings.ProtectionEnabled = reader.ReadFlag();
                    break;
                case 30:
                    // The two border toggles are separate attributes of one element and are handed
                    // to ReadBorderToggles.
                    ReadBorderToggles(settings, reader);
                    break;
                case 31:
                    view.FormsDesign = reader.ReadFlag();
                    break;
                case 32:
                    settings.attachedTemplate = reader.ReadValueText();
                    break;
                case 33:
                    settings.UseFixedWidth = reader.ReadFlag();
                    break;
                case 34:
                    settings.backgroundColor = EnumNameMapper2.ParseBreakKind(reader.ReadValueText());
                    break;
                case 35:
                    break;
                case 36:
                    settings.PageHeightTwips = HtmlColorCodec.ParseHexInt(reader.ReadValueText());
                    break;
                case 37:
                    settings.IsHidden = reader.ReadFlag();
                    break;
                case 38:
                    // The whole document is passed because protection settings land both in
                    // doc.Settings and in doc.EnforceDocProt.
                    ReadProtection(doc, reader);
                    break;
                case 39:
                    settings.RevisionView = reader.ReadInt();
                    break;
                case 40:
                    settings.IsLocked = reader.ReadFlag();
                    break;
                case 41:
                    settings.CurrentPage = reader.ReadInt();
                    break;
                case 42:
                    settings.EditingMinutes = reader.ReadInt();
                    break;
                case 43:
                    settings.IsDirty = reader.ReadFlag();
                    break;
                case 44:
                    settings.IsLockedDown = reader.ReadFlag();
                    break;
                case 45:
                    settings.DefaultTabStop = reader.ReadInt();
                    break;
                case 46:
                    settings.HyphenationZone = reader.ReadInt();
                    break;
                case 47:
                    settings.HyphenationLimit = reader.ReadInt();
                    break;
                case 48:
                    settings.GridHorizontalSpacing = reader.ReadInt();
                    break;
                case 49:
                    // The flag is stored inverted: an element whose flag reads true leaves
                    // DisplayGrid false, and a false flag makes it true.
                    settings.DisplayGrid = !reader.ReadFlag();
                    break;
                case 50:
                    settings.GridVerticalSpacing = reader.ReadInt();
                    break;
                case 51:
                    settings.GridHorizontalOrigin = reader.ReadInt();
                    break;
                case 52:
                    settings.IsWrapped = reader.ReadFlag();
                    break;
                case 53:
                    settings.DoNotShadeFormData = reader.ReadFlag();
                    break;
                case 54:
                    settings.characterSpacing = EnumNameMapper2.ParseCharacterSpacing(reader.ReadValueText());
                    break;
                case 55:
                    settings.IsSpacingDefault = reader.ReadFlag();
                    break;
                case 56:
                    settings.IsKerningEnabled = reader.ReadFlag();
                    break;
                case 57:
                    // ReadLocale returns the text of one attribute and may also set
                    // settings.DefaultLocale as a side effect, so the default locale can come from
                    // either this element or case 58.
                    settings.languageTag = ReadLocale(reader, settings);
                    break;
                case 58:
                    // The same locale helper fills fontFamily, using the same attribute tests as
                    // case 57.
                    settings.fontFamily = ReadLocale(reader, settings);
                    break;
                case 59:
                    // The current element's local name is passed on so ApplyFormatAttributes walks
                    // that element's children; storage acts as the DocumentContext3 it needs.
                    ApplyFormatAttributes(storage, reader.GetLocalName(), doc.FootnoteOptions);
                    break;
                case 60:
                    // Endnote options go through the same routine as footnote options and differ
                    // only in the target format object.
                    ApplyFormatAttributes(storage, reader.GetLocalName(), doc.EndnoteOptions);
                    break;
                case 61:
                    // Compatibility options form their own nested element, read into the layout
                    // object captured after the reset at the start.
                    ReadCompatibility(layout, reader);
                    break;
                case 62:
                    // Document variables are a nested list handled by ReadVariables, which adds
                    // each named entry to doc.Variables.
                    ReadVariables(doc.Variables, reader);
                    break;
                case 63:
                    settings.UseKerning = reader.ReadFlag();
                    break;
                case 64:
                    settings.IsCharacterScaled = reader.ReadFlag();
                    break;
                case 65:
                    settings.HasDefaultTabs = reader.ReadFlag();
                    break;
                case 66:
                    settings.AutoHyphenateCaps = reader.ReadFlag();
                    break;
                case 67:
                    settings.IsRtl = reader.ReadFlag();
                    break;
                case 68:
                    settings.IsTocLocked = reader.ReadFlag();
                    break;
                case 69:
                    settings.HasComplexScript = reader.ReadFlag();
                    break;
                case 70:
                    settings.GridVerticalOrigin = reader.ReadInt();
                    break;
                case 71:
                    settings.pageColor = ColorFormatter.ParseColor(reader.ReadValueText());
                    break;
                default:
                    // No table index falls outside 0 to 71, so this branch is reached only if the
                    // table and the switch get out of step, and it then skips the element.
                    reader.SkipElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Walks the attributes of the current zoom element, parsing one into a ZoomType through
    /// EnumNameMapper2 and reading one as an integer percentage. Attributes with null names are
    /// passed over.
    /// </summary>
    private static void ReadZoom(ViewSetup view, DocFieldReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 19))
            {
                view.ZoomType = EnumNameMapper2.ParseZoomType(reader.GetValue());
            }
            else if (name == BookmarkStart.b("", 19))
            {
                view.ZoomPercent = reader.GetIntValue();
            }
        }
    }

    /// <summary>
    /// Returns the value of one attribute of the current element and, when another attribute is
    /// present, stores it as the default locale. The result starts as string.Empty, so an element
    /// without the matching attribute yields an empty string rather than null.
    /// </summary>
    private static string ReadLocale(DocFieldReader reader, DocumentSettings settings)
    {
        string result = string.Empty;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 3))
            {
                result = reader.GetValue();
            }
            else if (name == BookmarkStart.b("", 3))
            {
                // The attribute text goes through ValueConverter.ToInt32 with false as its second
                // argument and is then cast to LocaleIDs, so any integer passes even if LocaleIDs
                // names no member for it.
                settings.DefaultLocale = (LocaleIDs)ValueConverter.ToInt32(reader.GetValue(), false);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the two toggle attributes of the current element into borderTop and borderBottom
    /// through EnumNameMapper2.ParseToggleState. An attribute that matches neither test leaves both
    /// fields as they were.
    /// </summary>
    private static void ReadBorderToggles(DocumentSettings settings, DocFieldReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 19))
            {
                settings.borderTop = EnumNameMapper2.ParseToggleState(reader.GetValue());
            }
            else if (name == BookmarkStart.b("", 19))
            {
                settings.borderBottom = EnumNameMapper2.ParseToggleState(reader.GetValue());
            }
        }
    }

    /// <summary>
    /// Walks the attributes of the protection element: one selects the protection type through a
    /// method call on the settings, two are flags read with ReadNextFlag, and one is a hexadecimal
    /// password hash.
    /// </summary>
    private static void ReadProtection(Document doc, DocFieldReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 16))
            {
                doc.Settings.Protection(EnumNameMapper2.ParseProtectionType(reader.GetValue()));
            }
            else if (name == BookmarkStart.b("", 16))
            {
                doc.Settings.ShowHiddenText = reader.ReadNextFlag();
            }
            else if (name == BookmarkStart.b("", 16))
            {
                doc.EnforceDocProt = reader.ReadNextFlag();
            }
            else if (name == BookmarkStart.b("", 16))
            {
                // ParseHexInt returns an int that is cast to uint; in the default unchecked
                // context a negative result such as -1 becomes 4294967295, keeping all 32 bits.
                doc.Settings.PasswordHash = (uint)HtmlColorCodec.ParseHexInt(reader.GetValue());
            }
        }
    }

    /// <summary>
    /// Resets the layout with Reset(true) and then applies each recognized compatibility
    /// sub-element through the numbered SetCompatOption methods. As in ApplySettings, unknown names
    /// are skipped whole.
    /// </summary>
    private static void ReadCompatibility(IDocumentSettings layout, DocFieldReader reader)
    {
        // This second reset, with true, runs each time a compatibility element is met, so options
        // set by an earlier compatibility element in the same input are reset again.
        layout.Reset(true);

        while (reader.MoveToNextElement(BookmarkStart.b("", 15)))
        {
            string key = reader.GetLocalName();
            if (key == null)
            {
                reader.SkipElement();
                continue;
            }

            if (LookupTables.CompatibilityKeys == null)
            {
                // The compatibility table is built once on first use and kept in
                // LookupTables.CompatibilityKeys. Its capacity of 50 equals its entries, indexes 0
                // to 49, which map one to one onto SetCompatOption0 to SetCompatOption49.
                LookupTables.CompatibilityKeys = new Dictionary<string, int>(50)
                {
                    { BookmarkStart.b("", 15), 0 },
                    { BookmarkStart.b("", 15), 1 },
                    { BookmarkStart.b("", 15), 2 },
                    { BookmarkStart.b("", 15), 3 },
                    { BookmarkStart.b("", 15), 4 },
                    { BookmarkStart.b("", 15), 5 },
                    { BookmarkStart.b("", 15), 6 },
                    { BookmarkStart.b("", 15), 7 },
                    { BookmarkStart.b("", 15), 8 },
                    { BookmarkStart.b("", 15), 9 },
                    { BookmarkStart.b("", 15), 10 },
                    { BookmarkStart.b("", 15), 11 },
                    { BookmarkStart.b("", 15), 12 },
                    { BookmarkStart.b("", 15), 13 },
                    { BookmarkStart.b("", 15), 14 },
                    { BookmarkStart.b("", 15), 15 },
                    { BookmarkStart.b("", 15), 16 },
                    { BookmarkStart.b("", 15), 17 },
                    { BookmarkStart.b("", 15), 18 },
                    { BookmarkStart.b("", 15), 19 },
                    { BookmarkStart.b("", 15), 20 },
                    { BookmarkStart.b("", 15), 21 },
                    { BookmarkStart.b("", 15), 22 },
                    { BookmarkStart.b("", 15), 23 },
                    { BookmarkStart.b("", 15), 24 },
                    { BookmarkStart.b("", 15), 25 },
                    { BookmarkStart.b("", 15), 26 },
                    { BookmarkStart.b("", 15), 27 },
                    { BookmarkStart.b("", 15), 28 },
                    { BookmarkStart.b("", 15), 29 },
                    { BookmarkStart.b("", 15), 30 },
                    { BookmarkStart.b("", 15), 31 },
                    { BookmarkStart.b("", 15), 32 },
                    { BookmarkStart.b("", 15), 33 },
                    { BookmarkStart.b("", 15), 34 },
                    { BookmarkStart.b("", 15), 35 },
                    { BookmarkStart.b("", 15), 36 },
                    { BookmarkStart.b("", 15), 37 },
                    { BookmarkStart.b("", 15), 38 },
                    { BookmarkStart.b("", 15), 39 },
                    { BookmarkStart.b("", 15), 40 },
                    { BookmarkStart.b("", 15), 41 },
                    { BookmarkStart.b("", 15), 42 },
                    { BookmarkStart.b("", 15), 43 },
                    { BookmarkStart.b("", 15), 44 },
                    { BookmarkStart.b("", 15), 45 },
                    { BookmarkStart.b("", 15), 46 },
                    { BookmarkStart.b("", 15), 47 },
                    { BookmarkStart.b("", 15), 48 },
                    { BookmarkStart.b("", 15), 49 }
                };
            }

            int index;
            if (!LookupTables.CompatibilityKeys.TryGetValue(key, out index))
            {
                reader.SkipElement();
                continue;
            }

            switch (index)
            {
                case 0: layout.SetCompatOption0(reader.ReadFlag()); break;
                case 1: layout.SetCompatOption1(reader.ReadFlag()); break;
                case 2: layout.SetCompatOption2(reader.ReadFlag()); break;
                case 3: layout.SetCompatOption3(reader.ReadFlag()); break;
                case 4: layout.SetCompatOption4(reader.ReadFlag()); break;
                case 5: layout.SetCompatOption5(reader.ReadFlag()); break;
                case 6: layout.SetCompatOption6(reader.ReadFlag()); break;
                case 7: layout.SetCompatOption7(reader.ReadFlag()); break;
                case 8: layout.SetCompatOption8(reader.ReadFlag()); break;
                case 9: layout.SetCompatOption9(reader.ReadFlag()); break;
                case 10: layout.SetCompatOption10(reader.ReadFlag()); break;
                case 11: layout.SetCompatOption11(reader.ReadFlag()); break;
                case 12: layout.SetCompatOption12(reader.ReadFlag()); break;
                case 13: layout.SetCompatOption13(reader.ReadFlag()); break;
                case 14: layout.SetCompatOption14(reader.ReadFlag()); break;
                case 15: layout.SetCompatOption15(reader.ReadFlag()); break;
                case 16: layout.SetCompatOption16(reader.ReadFlag()); break;
                case 17: layout.SetCompatOption17(reader.ReadFlag()); break;
                case 18: layout.SetCompatOption18(reader.ReadFlag()); break;
                case 19: layout.SetCompatOption19(reader.ReadFlag()); break;
                case 20: layout.SetCompatOption20(reader.ReadFlag()); break;
                case 21: layout.SetCompatOption21(reader.ReadFlag()); break;
                case 22: layout.SetCompatOption22(reader.ReadFlag()); break;
                case 23: layout.SetCompatOption23(reader.ReadFlag()); break;
                case 24: layout.SetCompatOption24(reader.ReadFlag()); break;
                case 25: layout.SetCompatOption25(reader.ReadFlag()); break;
                case 26: layout.SetCompatOption26(reader.ReadFlag()); break;
                case 27: layout.SetCompatOption27(reader.ReadFlag()); break;
                case 28: layout.SetCompatOption28(reader.ReadFlag()); break;
                case 29: layout.SetCompatOption29(reader.ReadFlag()); break;
                case 30: layout.SetCompatOption30(reader.ReadFlag()); break;
                case 31: layout.SetCompatOption31(reader.ReadFlag()); break;
                case 32: layout.SetCompatOption32(reader.ReadFlag()); break;
                case 33: layout.SetCompatOption33(reader.ReadFlag()); break;
                case 34: layout.SetCompatOption34(reader.ReadFlag()); break;
                // Options 35, 42, 43, 46, 47 and 49 are stored as the negation of the flag read;
                // for example a flag reading true calls SetCompatOption35(false). All other
                // options take the flag as read.
                case 35: layout.SetCompatOption35(!reader.ReadFlag()); break;
                case 36: layout.SetCompatOption36(reader.ReadFlag()); break;
                case 37: layout.SetCompatOption37(reader.ReadFlag()); break;
                case 38: layout.SetCompatOption38(reader.ReadFlag()); break;
                case 39: layout.SetCompatOption39(reader.ReadFlag()); break;
                case 40: layout.SetCompatOption40(reader.ReadFlag()); break;
                case 41: layout.SetCompatOption41(reader.ReadFlag()); break;
                case 42: layout.SetCompatOption42(!reader.ReadFlag()); break;
                case 43: layout.SetCompatOption43(!reader.ReadFlag()); break;
                case 44: layout.SetCompatOption44(reader.ReadFlag()); break;
                case 45: layout.SetCompatOption45(reader.ReadFlag()); break;
                case 46: layout.SetCompatOption46(!reader.ReadFlag()); break;
                case 47: layout.SetCompatOption47(!reader.ReadFlag()); break;
                case 48: layout.SetCompatOption48(reader.ReadFlag()); break;
                case 49: layout.SetCompatOption49(!reader.ReadFlag()); break;
                default:
                    reader.SkipElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads variable entries from the current element's children. Each child that passes the name
    /// test has its attributes scanned for a name and a value, and the pair is added to the
    /// collection.
    /// </summary>
    private static void ReadVariables(VariableCollection variables, DocFieldReader reader)
    {
        while (reader.MoveToNextElement(BookmarkStart.b("", 1)))
        {
            // A child whose local name fails the test is skipped whole rather than scanned, so
            // other element kinds mixed into the list are passed over.
            if (reader.GetLocalName() != BookmarkStart.b("", 1))
            {
                reader.SkipElement();
                continue;
            }

            // Both locals are reset for every child, so a value from one variable cannot carry
            // over to the next.
            string name = null;
            string value = null;
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.GetLocalName();
                if (attribute == null)
                {
                    continue;
                }

                if (attribute == BookmarkStart.b("", 1))
                {
                    name = reader.GetValue();
                }
                else if (attribute == BookmarkStart.b("", 1))
                {
                    value = reader.GetValue();
                }
            }

            // An entry without a name attribute is dropped, while a missing value attribute still
            // adds the name with a null value.
            if (name != null)
            {
                variables.Add(name, value);
            }
        }
    }

    /// <summary>
    /// Fills a FormatBase from the children of the element named elementName, using SetAttr keys 1
    /// to 4 for the four scalar options and ReadSeparator for the two separator kinds. Both the
    /// footnote and the endnote options come through here, so one lookup table serves both.
    /// </summary>
    internal static void ApplyFormatAttributes(DocumentContext3 context, string elementName, FormatBase format)
    {
        DocFieldReader reader = context.GetReader();

        while (reader.MoveToNextElement(elementName))
        {
            string key = reader.GetLocalName();
            if (key == null)
            {
                reader.SkipElement();
                continue;
            }

            if (LookupTables.NoteOptionKeys == null)
            {
                // The note-option table, with capacity 6 for indexes 0 to 5, is also built once
                // and cached in LookupTables.NoteOptionKeys.
                LookupTables.NoteOptionKeys = new Dictionary<string, int>(6)
                {
                    { BookmarkStart.b("", 12), 0 },
                    { BookmarkStart.b("", 12), 1 },
                    { BookmarkStart.b("", 12), 2 },
                    { BookmarkStart.b("", 12), 3 },
                    { BookmarkStart.b("", 12), 4 },
                    { BookmarkStart.b("", 12), 5 }
                };
            }

            int index;
            if (!LookupTables.NoteOptionKeys.TryGetValue(key, out index))
            {
                reader.SkipElement();
                continue;
            }

            switch (index)
            {
                case 0:
                    format.SetAttr(2, EnumNameMapper.ParseNotePosition(reader.ReadValueText()));
                    break;
                case 1:
                    // The text is parsed by BorderTypeConverter.Parse, and that result goes
                    // through BorderTypeConverter.Convert before it is stored under key 1.
                    format.SetAttr(1, BorderTypeConverter.Convert(BorderTypeConverter.Parse(reader.ReadValueText())));
                    break;
                case 2:
                    format.SetAttr(4, reader.ReadInt());
                    break;
                case 3:
                    format.SetAttr(3, EnumNameMapper.ParseNumberStyle(reader.ReadValueText()));
                    break;
                case 4:
                    // The separator kind follows the element's table index, not the format being
                    // filled, so either separator kind can be read while footnote or endnote
                    // options are loading.
                    ReadSeparator(context, FootnoteType.Footnote);
                    break;
                case 5:
                    ReadSeparator(context, FootnoteType.Endnote);
                    break;
                default:
                    reader.SkipElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Looks for an identifier attribute on the current element, converts it to a FootnoteId with
    /// the endnote flag set for endnotes, and registers a new AttributeValue4 for that id in the
    /// document's FootnoteSeparators.
    /// </summary>
    private static void ReadSeparator(DocumentContext3 context, FootnoteType type)
    {
        // -1 marks "no identifier found": if no attribute matches, or the conversion itself
        // returns -1, nothing is registered.
        FootnoteId id = (FootnoteId)(-1);
        DocFieldReader reader = context.GetReader();

        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 0))
            {
                bool isEndnote = type == FootnoteType.Endnote;
                // BorderTypeConverter.Convert receives the raw attribute text and a flag that is
                // true only for endnotes, so the same text can map to different ids for the two
                // note kinds.
                id = BorderTypeConverter.Convert(reader.GetValue(), isEndnote);
            }
        }

        if (id != (FootnoteId)(-1))
        {
            // The separator value is bound to the document from the context and then stored under
            // the same id, so the entry and its key agree.
            AttributeValue4 value = new AttributeValue4(context.GetDocument(), id);
            context.GetDocument().FootnoteSeparators.Set(id, value);
        }
    }
}
