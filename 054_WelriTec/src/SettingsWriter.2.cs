/*
 * Writes a document's settings as a sequence of "w:"-prefixed entries through a FieldValueWriter
 * that it gets from the exporter. WriteDocument is the only non-private method. It reads the
 * Document, its DisplaySettings and its ViewSetup, writes most entries itself, and hands the view,
 * coordinate pair, protection, compatibility and variable groups to private helpers in a fixed
 * order. Every helper writes into the same writer, so the output order follows the call order.
 * Many entries are conditional: they are guarded by another setting, compared against a fixed
 * number, or passed through WriteFlagIfTrue.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members, and the private constructor below keeps it from being instantiated.
/// </summary>
internal class SettingsWriter {
    private SettingsWriter() {
    }

    /// <summary>
    /// Writes the whole settings group in one pass. Each ᜊ call here is followed by a matching ᜐ
    /// call after the writes it brackets, so keep them paired when adding or moving entries. The
    /// writer comes from the exporter and is never created here, so the caller owns its lifetime.
    /// </summary>
    internal static void WriteDocument(WordMlExporter exporter) {
        Document document = exporter.__n9ba8e90e2376b82eff7294a5();
        DisplaySettings settings = document.Settings;
        FieldValueWriter writer = exporter.__n01485efd6a05ab365aec7ee8();
        writer.ᜊ("w:settings");
        writer.WriteText("w:zoom", EnumFormatter.ᜀ(document.ViewSetup.DocumentViewType));
        // Runs between the first zoom text and the mirror-margins flag, so the helper's nested
        // entries land at that point in the output.
        WriteView(document.ViewSetup, writer);
        writer.WriteFlagIfTrue("w:mirrorMargins", settings.iym);
        writer.WriteFlagIfTrue("w:doNotDisplayPageBoundaries", document.ViewSetup.DoNotDisplayPageBoundaries);
        writer.WriteFlagIfTrue("w:displayBackgroundShape", document.ViewSetup.DisplayBackgroundShape);
        writer.WriteFlagIfTrue("w:hideSpellingErrors", settings.iyp);
        writer.WriteFlagIfTrue("w:hideGrammaticalErrors", settings.iyq);
        writer.WriteFlagIfTrue("w:proofState", settings.iys);
        writer.WriteFlagIfTrue("w:activeWritingStyle", settings.iyt);
        writer.WriteFlagIfTrue("w:removePersonalInformation", settings.ᜟ);
        writer.WriteFlagIfTrue("w:removeDateAndTime", settings.ᜠ);
        writer.WriteFlagIfTrue("w:removeComments", settings.ᜡ);
        writer.WriteFlagIfTrue("w:removeInkAnnotations", settings.ᜢ);
        writer.WriteFlagIfTrue("w:doNotValidateAgainstSchema", settings.ᜣ);
        // Emits the two-attribute entry built from settings.ᜤ and settings.ᜥ at this position,
        // before the forms-design flag.
        WriteSettingsPair(settings, writer);
        writer.WriteFlagIfTrue("w:formsDesign", document.ViewSetup.FormsDesign);
        writer.WriteFlagIfTrue("w:attachedTemplate", settings.ᜦ);
        writer.WriteText("w:defaultTabStop", EnumFormatter.ᜀ(settings.ᜬ));
        new DocumentTracker();
        writer.WriteFlagIfTrue("w:characterSpacingControl", settings.ᜮ);
        // The protection entry appears only for the four protection types handled in
        // WriteProtection; otherwise nothing is written here.
        WriteProtection(document, writer);
        writer.WriteValue("w:footnotePr", document.Settings.iyw);
        writer.WriteFlagIfTrue("w:endnotePr", settings.iyx);
        writer.WritePositiveInt("w:compat", settings.iyy);
        // Passes 360 as the comparison value for settings.iyz; the numbers 180, 1, 1800 and 1440
        // below play the same role for their settings.
        writer.WriteIntIfDifferent("w:rsids", settings.iyz, 360);
        writer.WriteFlagIfTrue("w:useXSLTWhenSaving", settings.iza);
        writer.WriteFlagIfTrue("w:saveXMLDataOnly", settings.ᝃ);
        writer.WriteIntIfDifferent("w:themeFontLang", settings.ᝇ, 180);
        writer.WriteIntIfDifferent("w:clrSchemeMapping", settings.ᝈ, 180);
        writer.WriteIntIfDifferent("w:saveThroughXslt", settings.ᝉ, 1);
        writer.WriteIntIfDifferent("w:saveSubsetFonts", settings.ᝊ, 1);
        // The flag is the negation of settings.ᝋ. When ᝋ is false, the flag is passed as true and
        // the two size entries below are also considered.
        writer.WriteFlagIfTrue("w:doNotShadeFormData", !settings.ᝋ);
        if (!settings.ᝋ) {
            writer.WriteIntIfDifferent("w:precomprContainerMaxHeight", settings.ᝌ, 1800);
            writer.WriteIntIfDifferent("w:precomprContainerMaxWidth", settings.ᝍ, 1440);
        }
        writer.WriteFlagIfTrue("w:ignoreMixedContent", settings.ᝎ);
        writer.WriteFlagIfTrue("w:alwaysShowPlaceholderText", settings.ᝏ);
        writer.WriteText("w:compatMode", EnumFormatter.ᜀ(settings.ᝐ));
        writer.WriteFlagIfTrue("w:alwaysMergeEmptyNamespace", settings.ᝑ);
        writer.WriteFlagIfTrue("w:titlePg", settings.izi);
        // settings.izj is cast to int before LocaleParser.ᜀ converts it, with false as its second
        // argument. The result and the same writer then go to PropertyValueChecker.ᜀ.
        PropertyValueChecker.ᜀ(settings, writer, LocaleParser.ᜀ((int)settings.izj, false));
        // Footnote options are applied before endnote options, both with true and both on the
        // exporter rather than on the writer directly.
        exporter.ApplyAttributes(document.FootnoteOptions, true);
        exporter.ApplyAttributes(document.EndnoteOptions, true);
        writer.WriteFlagIfTrue("w:rejectRevisionMove", settings.iyr);
        writer.WriteFlagIfTrue("w:doNotSaveAsSingleFile", settings.izb);
        writer.WritePositiveInt("w:maxShapeId", settings.ᝠ);
        writer.WriteFlagIfTrue("w:doNotImportOfficeOLEdata", settings.ᝡ);
        writer.WriteFlagIfTrue("w:copyBackgroundOnSave", settings.ᝤ);
        writer.WriteFlagIfTrue("w:doNotCache18DefaultFrameSets", settings.ᝧ);
        // Writes the nested spin-count entry only when settings.ᝨ is neither null nor empty, so an
        // unset value produces no wrapper entry.
        if (CommonHelper.IsNotNullOrEmpty(settings.ᝨ)) {
            writer.ᜊ("w:writeProtection");
            writer.ᜇ("w:spinCount", settings.ᝨ);
            writer.ᜐ();
        }
        writer.WriteFlagIfTrue("w:ignoreMixedContent", settings.izn);
        writer.WriteFlagIfTrue("w:alwaysShowPlaceholderText", settings.izo);
        writer.WriteFlagIfTrue("w:removeDateAndTime", settings.izp);
        writer.WriteFlagIfTrue("w:removeComments", settings.izq);
        writer.WriteFlagIfTrue("w:removeInkAnnotations", settings.izr);
        writer.WriteFlagIfTrue("w:removePersonalInformation", settings.izs);
        writer.WriteFlagIfTrue("w:removeDateAndTime", settings.izt);
        // Skips the entry when settings.izu equals 96, so only other values are written.
        if (settings.izu != 96) {
            writer.WriteInt(BookmarkStart.b("", 1), settings.izu);
        }
        // Nothing is written for ScreenSize.Size800x600. Any other size is converted by
        // BinaryConverter.ᜀ and written as text.
        if (settings.izv != ScreenSize.Size800x600) {
            writer.WriteText("w:useOfficeApp", BinaryConverter.ᜀ(settings.izv));
        }
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᝩ);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᝥ);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᝅ);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᝄ);
        // The fonts flag is considered only when settings.ᝅ or settings.ᝄ is true. When both are
        // false, settings.ᝆ is ignored even if it is true.
        if (settings.ᝅ || settings.ᝄ) {
            writer.WriteFlagIfTrue("w:dontIncludeExportFontsInDoc", settings.ᝆ);
        }
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᝦ);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.ᜧ);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.iyo);
        writer.WriteFlagIfTrue(BookmarkStart.b("", 1), settings.iyn);
        // The compatibility group reads from the cursor returned by settings.ᜃ(), not from
        // settings fields. It is written just before the variables, and both come before the
        // closing ᜐ.
        WriteCompatibility(settings.ᜃ(), writer);
        WriteVariables(document.Variables, writer);
        writer.ᜐ();
    }

    /// <summary>
    /// Always writes the wrapper entry and the percent value. The "w:val" text is added only when
    /// ZoomType is not None.
    /// </summary>
    private static void WriteView(ViewSetup viewSetup, FieldValueWriter writer) {
        writer.ᜊ("w:zoom");
        if (viewSetup.ZoomType != ZoomType.None) {
            writer.WriteNonEmptyText("w:val", EnumFormatter.ᜀ(viewSetup.ZoomType));
        }
        writer.WriteIntElement("w:percent", viewSetup.ZoomPercent);
        writer.ᜐ();
    }

    /// <summary>
    /// The object array alternates names and values ("w:x", value, "w:y", value), so additions must
    /// keep each name directly before its value.
    /// </summary>
    private static void WriteSettingsPair(DisplaySettings settings, FieldValueWriter writer) {
        writer.WriteElement("w:zoom", new object[]
        {
            "w:x",
            EnumFormatter.ᜀ(settings.ᜤ),
            "w:y",
            EnumFormatter.ᜀ(settings.ᜥ)
        });
    }

    /// <summary>
    /// Starts with an empty value, and only the four listed ProtectionType cases replace it. Any
    /// other type leaves it empty, so the comparison below skips the whole entry.
    /// </summary>
    private static void WriteProtection(Document document, FieldValueWriter writer) {
        string value = string.Empty;
        ProtectionType protectionType = document.Settings.ᜁ();
        switch (protectionType) {
        case ProtectionType.AllowOnlyRevisions:
            value = BookmarkStart.b("", 13);
            break;
        case ProtectionType.AllowOnlyComments:
            value = BookmarkStart.b("", 13);
            break;
        case ProtectionType.AllowOnlyFormFields:
            value = BookmarkStart.b("", 13);
            break;
        case ProtectionType.AllowOnlyReading:
            value = BookmarkStart.b("", 13);
            break;
        }
        if (value != string.Empty) {
            writer.ᜊ(BookmarkStart.b("", 13));
            writer.WriteNonEmptyText("w:edit", value);
            // The enforcement text comes from settings.iyk. The state entry below depends on
            // document.EnforceDocProt, choosing between two values for true and false.
            writer.WriteNonEmptyText("w:enforcement", document.Settings.iyk);
            string name = BookmarkStart.b("", 13);
            string state = document.EnforceDocProt ? BookmarkStart.b("", 13) : BookmarkStart.b("", 13);
            writer.WriteNonEmptyText(name, state);
            // document.Settings.izh is boxed to object before sprᩪ.ᜀ formats it as text.
            writer.WriteNonEmptyText("w:cryptAlgorithmClass", sprᩪ.ᜀ((object)document.Settings.izh));
            writer.ᜐ();
        }
    }

    /// <summary>
    /// Every entry name in this group is produced with the same key, 10. Each flag is read once
    /// from the cursor, in the fixed order below.
    /// </summary>
    private static void WriteCompatibility(CellFormatCursor cursor, FieldValueWriter writer) {
        int key = 10;
        writer.ᜊ(BookmarkStart.b("", key));
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜉ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝇ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jaq());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜬ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜆ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜢ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbd());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜮ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝊ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝍ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbc());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbb());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜑ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jav());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbf());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝑ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jay());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jba());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜊ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜰ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜥ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜇ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜨ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jas());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jaw());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jax());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜣ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jat());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝋ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbi());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jau());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbn());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝁ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝏ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝉ());
        // Negated calls such as this one pass true when the cursor returns false, so the entry is
        // driven by the false case. The calls for jaz, jbo, jbq and ᜯ below work the same way.
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), !cursor.ᝂ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜍ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jar());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝐ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbm());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜐ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜋ());
        // The only call in this group that uses WriteFlag instead of WriteFlagIfTrue, and it
        // passes the negation of cursor.ᝅ().
        writer.WriteFlag(BookmarkStart.b("", key), !cursor.ᝅ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), !cursor.jaz());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝆ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.jbh());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), !cursor.jbo());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), !cursor.jbq());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᜅ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), !cursor.ᜯ());
        writer.WriteFlagIfTrue(BookmarkStart.b("", key), cursor.ᝎ());
        writer.ᜐ();
    }

    /// <summary>
    /// Returns before writing anything when the collection has no items, so an empty collection
    /// leaves no wrapper entry at all.
    /// </summary>
    private static void WriteVariables(VariableCollection variables, FieldValueWriter writer) {
        if (variables.Count <= 0) {
            return;
        }
        writer.ᜊ(BookmarkStart.b("", 2));
        // Each key/value pair becomes one entry with two name/value attributes, following the
        // collection's enumeration order. A null Key or Value makes the ToString calls throw
        // NullReferenceException.
        foreach (KeyValuePair<string, string> item in variables.Items) {
            writer.WriteElement(BookmarkStart.b("", 2), new object[]
            {
                BookmarkStart.b("", 2),
                item.Key.ToString(),
                BookmarkStart.b("", 2),
                item.Value.ToString()
            });
        }
        writer.ᜐ();
    }
}
