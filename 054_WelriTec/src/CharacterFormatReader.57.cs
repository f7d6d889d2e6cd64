/*
 * Reads one child element of a settings section and either records it as a setting or keeps it as
 * raw XML. The element's local name is looked up in a shared name-to-index table, which is built
 * on the first call and reused. The index then picks a SettingKind through a switch. Names that
 * are null or not in the table are copied whole into document.DocxPropsCompat2010 through
 * ReadNodeToStream, so unrecognised content is kept rather than dropped. The bool result tells the
 * caller which path was taken.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Returns true when the element was kept as a raw stream in DocxPropsCompat2010, and false
    /// when it was handled as a setting or passed to ReadSettingsAttributes. The reader must be
    /// positioned on the element to be read, because both LocalName and the later calls read from
    /// its current node.
    /// </summary>
    private bool ReadSettingsElement(XmlReader reader)
    {
        // Every table key is produced by BookmarkStart.b with this same second argument, so all
        // entries are built the same way.
        int key = 3;
        string localName = reader.LocalName;
        // A null name cannot be looked up in the table, so the element goes straight to the
        // raw-preservation path and the method returns true.
        if (localName == null)
        {
            document.DocxPropsCompat2010.Add(ReadNodeToStream(reader));
            return true;
        }

        // The table is static in LookupTables and is filled only when it is still null, so later
        // calls reuse the same instance and its 66 entries.
        if (LookupTables.ahuk == null)
        {
            // Capacity 66 matches the entries below, which map keys to the indices 0 through 65.
            // The switch further down handles exactly these indices, so adding an entry here also
            // needs a matching case there.
            LookupTables.ahuk = new Dictionary<string, int>(66)
            {
                { BookmarkStart.b("", key), 0 },
                { BookmarkStart.b("", key), 1 },
                { BookmarkStart.b("", key), 2 },
                { BookmarkStart.b("", key), 3 },
                { BookmarkStart.b("", key), 4 },
                { BookmarkStart.b("", key), 5 },
                { BookmarkStart.b("", key), 6 },
                { BookmarkStart.b("", key), 7 },
                { BookmarkStart.b("", key), 8 },
                { BookmarkStart.b("", key), 9 },
                { BookmarkStart.b("", key), 10 },
                { BookmarkStart.b("", key), 11 },
                { BookmarkStart.b("", key), 12 },
                { BookmarkStart.b("", key), 13 },
                { BookmarkStart.b("", key), 14 },
                { BookmarkStart.b("", key), 15 },
                { BookmarkStart.b("", key), 16 },
                { BookmarkStart.b("", key), 17 },
                { BookmarkStart.b("", key), 18 },
                { BookmarkStart.b("", key), 19 },
                { BookmarkStart.b("", key), 20 },
                { BookmarkStart.b("", key), 21 },
                { BookmarkStart.b("", key), 22 },
                { BookmarkStart.b("", key), 23 },
                { BookmarkStart.b("", key), 24 },
                { BookmarkStart.b("", key), 25 },
                { BookmarkStart.b("", key), 26 },
                { BookmarkStart.b("", key), 27 },
                { BookmarkStart.b("", key), 28 },
                { BookmarkStart.b("", key), 29 },
                { BookmarkStart.b("", key), 30 },
                { BookmarkStart.b("", key), 31 },
                { BookmarkStart.b("", key), 32 },
                { BookmarkStart.b("", key), 33 },
                { BookmarkStart.b("", key), 34 },
                { BookmarkStart.b("", key), 35 },
                { BookmarkStart.b("", key), 36 },
                { BookmarkStart.b("", key), 37 },
                { BookmarkStart.b("", key), 38 },
                { BookmarkStart.b("", key), 39 },
                { BookmarkStart.b("", key), 40 },
                { BookmarkStart.b("", key), 41 },
                { BookmarkStart.b("", key), 42 },
                { BookmarkStart.b("", key), 43 },
                { BookmarkStart.b("", key), 44 },
                { BookmarkStart.b("", key), 45 },
                { BookmarkStart.b("", key), 46 },
                { BookmarkStart.b("", key), 47 },
                { BookmarkStart.b("", key), 48 },
                { BookmarkStart.b("", key), 49 },
                { BookmarkStart.b("", key), 50 },
                { BookmarkStart.b("", key), 51 },
                { BookmarkStart.b("", key), 52 },
                { BookmarkStart.b("", key), 53 },
                { BookmarkStart.b("", key), 54 },
                { BookmarkStart.b("", key), 55 },
                { BookmarkStart.b("", key), 56 },
                { BookmarkStart.b("", key), 57 },
                { BookmarkStart.b("", key), 58 },
                { BookmarkStart.b("", key), 59 },
                { BookmarkStart.b("", key), 60 },
                { BookmarkStart.b("", key), 61 },
                { BookmarkStart.b("", key), 62 },
                { BookmarkStart.b("", key), 63 },
                { BookmarkStart.b("", key), 64 },
                { BookmarkStart.b("", key), 65 }
            };
        }

        int index;
        // A name missing from the table is kept as raw XML, just like the null case, and the
        // method returns true. Unknown settings therefore go into DocxPropsCompat2010 instead of
        // being lost.
        if (!LookupTables.ahuk.TryGetValue(localName, out index))
        {
            document.DocxPropsCompat2010.Add(ReadNodeToStream(reader));
            return true;
        }

        // kind is assigned in every case that breaks out of the switch. Cases 34 and 65 return
        // before it is used, and so does the default case.
        SettingKind kind;
        // Each index from 0 to 65 has its own case, and most of them only choose a SettingKind for
        // the shared store at the end. For example, a name that maps to 3 gives
        // AllowTablesExtendIntoMargins, which is then stored with the result of
        // ShouldSkipElement(reader).
        switch (index)
        {
            case 0: kind = SettingKind.UiCompat97To2003; break;
            case 1: kind = SettingKind.UiCompat2000; break;
            case 2: kind = SettingKind.SemiHidden; break;
            case 3: kind = SettingKind.AllowTablesExtendIntoMargins; break;
            case 4: kind = SettingKind.DelAsRowMarkDeleteTrackedRowWhenEmpty; break;
            case 5: kind = SettingKind.DocumentVariableControlFlags; break;
            case 6: kind = SettingKind.CompatOption16; break;
            case 7: kind = SettingKind.DqFirstTickInsideQuoteDouble; break;
            case 8: kind = SettingKind.ExpandPrintContentToDocGrid; break;
            case 9: kind = SettingKind.SuppressNonRosFreeApplyFEPerformanceFixup; break;
            case 10: kind = SettingKind.AutoFormatOverride; break;
            case 11: kind = SettingKind.UseLegacyListIndentsRules; break;
            case 12: kind = SettingKind.SelectProofedElementsOnly; break;
            case 13: kind = SettingKind.OlImgMaxHeight; break;
            case 14: kind = SettingKind.WrapLineForwardFillFEChar; break;
            case 15: kind = SettingKind.LineForwardFillFEChar; break;
            case 16: kind = SettingKind.CompatOption11; break;
            case 17: kind = SettingKind.CompatOption25; break;
            case 18: kind = SettingKind.TransformContentIOMapping; break;
            case 19: kind = SettingKind.OmitRonlAsRsidsAttribute; break;
            case 20: kind = SettingKind.CompatOption17; break;
            case 21: kind = SettingKind.CompatOption18; break;
            case 22: kind = SettingKind.FTextFieldInformationControl; break;
            case 23: kind = SettingKind.SuppressTopSpacingWP; break;
            case 24: kind = SettingKind.DisableLeadingUseWord2013LineBreakRules; break;
            case 25: kind = SettingKind.DoNotExpandShiftReturn; break;
            case 26: kind = SettingKind.CompatOption22; break;
            case 27: kind = SettingKind.PdfCompatibilityMode; break;
            case 28: kind = SettingKind.ForceUpgrade; break;
            case 29: kind = SettingKind.LinePushedToNextPage; break;
            case 30: kind = SettingKind.FitTextAsGroup; break;
            case 31: kind = SettingKind.ActiveWritingStyleLang; break;
            case 32: kind = SettingKind.LeaveBackslashAlone; break;
            case 33: kind = SettingKind.AllNonFEStarMarginExtents; break;
            case 34:
                // NonQuotes is the only kind stored with the negation of ShouldSkipElement. If
                // that call yields false for this element, true is stored, which is the reverse of
                // every kind handled through the common path at the end.
                document.Settings.zka().zkj(SettingKind.NonQuotes, !ShouldSkipElement(reader));
                return false;
            case 35: kind = SettingKind.AllowNonQuotePunctuationInFEGrid; break;
            case 36: kind = SettingKind.UsePrinterMetrics; break;
            case 37: kind = SettingKind.MaximumEqualWidthColumns; break;
            case 38: kind = SettingKind.HideSpellingErrors; break;
            case 39: kind = SettingKind.UseWord97LineBreakRules; break;
            case 40: kind = SettingKind.AutoSpaceDE; break;
            case 41: kind = SettingKind.DoNotCheckHangulAndLatinSpacing; break;
            case 42: kind = SettingKind.CompatOption44; break;
            case 43: kind = SettingKind.CompatOption45; break;
            case 44: kind = SettingKind.CompatOption46; break;
            case 45: kind = SettingKind.DoNotSuppressBlankPagesExceptWP; break;
            case 46: kind = SettingKind.CompatOption48; break;
            case 47: kind = SettingKind.FormatParagraphMarkRunPropertiesOnTextEntry; break;
            case 48: kind = SettingKind.FlipUSPrintMethod; break;
            case 49: kind = SettingKind.CompatOption51; break;
            case 50: kind = SettingKind.CompatOption52; break;
            case 51: kind = SettingKind.CompatOption53; break;
            case 52: kind = SettingKind.CompatOption54; break;
            case 53: kind = SettingKind.MoveFromRunPropertySection; break;
            case 54: kind = SettingKind.CompatOption56; break;
            case 55: kind = SettingKind.CompatOption57; break;
            case 56: kind = SettingKind.DoNotMirrorTextBoxInRTL; break;
            case 57: kind = SettingKind.LayoutOriginalHIFPunctKerning; break;
            case 58: kind = SettingKind.CompatOption60; break;
            case 59: kind = SettingKind.CompatOption61; break;
            case 60: kind = SettingKind.NoLeading; break;
            case 61: kind = SettingKind.CompatOption63; break;
            case 62: kind = SettingKind.CompatOption64; break;
            case 63: kind = SettingKind.PrintContentLate; break;
            case 64: kind = SettingKind.CompatOption70; break;
            // Index 65 is not stored as a single flag. The element is handed to
            // ReadSettingsAttributes, and the method returns false because the element was handled
            // rather than preserved.
            case 65:
                ReadSettingsAttributes(reader);
                return false;
            // This case falls back to the same raw-preservation path used for null or unknown
            // names, so any index without its own case is still kept.
            default:
                document.DocxPropsCompat2010.Add(ReadNodeToStream(reader));
                return true;
        }

        // This is the common path for every index that broke out of the switch. The chosen kind is
        // stored together with the unmodified result of ShouldSkipElement(reader), and false
        // reports that the element was consumed as a setting.
        document.Settings.zka().zkj(kind, ShouldSkipElement(reader));
        return false;
    }
}
