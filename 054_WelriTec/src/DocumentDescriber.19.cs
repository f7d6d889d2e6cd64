/*
 * Turns formatting details (colors, field kinds, text snippets) into control-prefixed tokens and
 * writes them to the table, footer, body and header buffers or straight to Output. DefineEntry
 * caches each text under a key tied to table context, so each text is defined and written once per
 * context and later calls only return the stored name. DefineEntry and NextName draw numbers from
 * the shared CounterA, while NextId and NextTempId each advance a separate counter.
 * ResolveColorName swaps a matched color name for a fixed RGB value before handing off to
 * ResolveColorIndex.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Matches color.Name against a fixed set of names and swaps in a set RGB value; for example a
    /// color whose Name equals void_5D is passed on as (0, 0, 255) rather than as itself.
    /// </summary>
    private string ResolveColorName(Color color, string text)
    {
        // Stays default (IsEmpty true) when no case matches; Color.FromArgb with three components
        // gives alpha 255, so any matched case makes it non-empty.
        Color mapped = default(Color);
        switch (color.Name)
        {
            case void_4A:
                {
                    mapped = Color.FromArgb(255, 0, 0);
                    break;
                }

            case void_4D:
                {
                    mapped = Color.FromArgb(0, 255, 0);
                    break;
                }

            case void_4F:
                {
                    mapped = Color.FromArgb(128, 128, 0);
                    break;
                }

            case void_51:
                {
                    mapped = Color.FromArgb(0, 0, 128);
                    break;
                }

            case void_53:
                {
                    mapped = Color.FromArgb(255, 0, 255);
                    break;
                }

            case void_55:
                {
                    mapped = Color.FromArgb(0, 255, 255);
                    break;
                }

            case void_57:
                {
                    mapped = Color.FromArgb(255, 0, 0);
                    break;
                }

            case void_59:
                {
                    mapped = Color.FromArgb(0, 128, 0);
                    break;
                }

            case void_5B:
                {
                    mapped = Color.FromArgb(255, 255, 0);
                    break;
                }

            case void_5D:
                {
                    mapped = Color.FromArgb(0, 0, 255);
                    break;
                }

            case void_5F:
                {
                    mapped = Color.FromArgb(128, 0, 128);
                    break;
                }

            case void_60:
                {
                    mapped = Color.FromArgb(0, 128, 128);
                    break;
                }

            case void_62:
                {
                    mapped = Color.FromArgb(128, 100, 0);
                    break;
                }
        }

        // No match means the caller's color goes through unchanged, keeping its own ARGB value for
        // ResolveColorIndex.
        if (mapped.IsEmpty)
            return this.ResolveColorIndex(color, text);
        return this.ResolveColorIndex(mapped, text);
    }

    /// <summary>
    /// Picks one of three markers: a pending break in the first section, a pending break elsewhere,
    /// or no pending break; IsFirstSection alone without a pending break falls to the last branch.
    /// </summary>
    private void WriteTrailer2()
    {
        if (this.IsFirstSection && this.HasPendingBreak)
            this.GetTableBuffer().AppendText(this.controlPrefix + void_72);
        else if (this.HasPendingBreak)
            this.GetTableBuffer().AppendText(this.controlPrefix + void_73);
        else
            this.GetTableBuffer().AppendText(this.controlPrefix + void_74);
    }

    /// <summary>
    /// Maps each listed field kind to its keyword constant; any enum value not listed here gets
    /// string.Empty.
    /// </summary>
    private string FieldTypeName(WelriTec.FieldType fieldType)
    {
        switch (fieldType)
        {
            case WelriTec.FieldType.FieldRef:
                return void_7D;
            case WelriTec.FieldType.FieldIf:
                return void_7E;
            case WelriTec.FieldType.FieldIndex:
                return void_8C;
            case WelriTec.FieldType.FieldStyleRef:
                return void_77;
            case WelriTec.FieldType.FieldSequence:
                return void_7C;
            case WelriTec.FieldType.FieldTOC:
                return void_93;
            case WelriTec.FieldType.FieldInfo:
                return void_9C;
            case WelriTec.FieldType.FieldTitle:
                return void_7F;
            case WelriTec.FieldType.FieldSubject:
                return void_94;
            case WelriTec.FieldType.FieldAuthor:
                return void_88;
            case WelriTec.FieldType.FieldKeyWord:
                return void_C7;
            case WelriTec.FieldType.FieldComments:
                return void_95;
            case WelriTec.FieldType.FieldLastSavedBy:
                return void_97;
            case WelriTec.FieldType.FieldCreateDate:
                return void_C8;
            case WelriTec.FieldType.FieldSaveDate:
                return void_8B;
            case WelriTec.FieldType.FieldPrintDate:
                return void_C9;
            case WelriTec.FieldType.FieldRevisionNum:
                return void_92;
            case WelriTec.FieldType.FieldEditTime:
                return void_81;
            case WelriTec.FieldType.FieldNumPages:
                return void_8D;
            case WelriTec.FieldType.FieldNumWords:
                return void_96;
            case WelriTec.FieldType.FieldNumChars:
                return void_80;
            case WelriTec.FieldType.FieldFileName:
                return void_87;
            case WelriTec.FieldType.FieldTemplate:
                return void_86;
            case WelriTec.FieldType.FieldDate:
                return void_A8;
            case WelriTec.FieldType.FieldTime:
                return void_82;
            case WelriTec.FieldType.FieldPage:
                return void_A5;
            case WelriTec.FieldType.FieldQuote:
                return void_76;
            case WelriTec.FieldType.FieldPageRef:
                return void_A7;
            case WelriTec.FieldType.FieldAsk:
                return void_C4;
            case WelriTec.FieldType.FieldFillIn:
                return void_8F;
            case WelriTec.FieldType.FieldPrint:
                return void_9B;
            case WelriTec.FieldType.FieldGoToButton:
                return void_8A;
            case WelriTec.FieldType.FieldMacroButton:
                return void_8E;
            case WelriTec.FieldType.FieldAutoNumOutline:
                return void_98;
            case WelriTec.FieldType.FieldAutoNumLegal:
                return void_99;
            case WelriTec.FieldType.FieldAutoNum:
                return void_9D;
            case WelriTec.FieldType.FieldLink:
                return void_89;
            case WelriTec.FieldType.FieldSymbol:
                return void_91;
            case WelriTec.FieldType.FieldMergeField:
                return void_BA;
            case WelriTec.FieldType.FieldUserName:
                return void_83;
            case WelriTec.FieldType.FieldUserInitials:
                return void_9E;
            case WelriTec.FieldType.FieldUserAddress:
                return void_9F;
            case WelriTec.FieldType.FieldBarCode:
                return void_A0;
            case WelriTec.FieldType.FieldDocVariable:
                return void_9A;
            case WelriTec.FieldType.FieldSection:
                return void_A1;
            case WelriTec.FieldType.FieldSectionPages:
                return void_A2;
            case WelriTec.FieldType.FieldIncludePicture:
                return void_A3;
            case WelriTec.FieldType.FieldIncludeText:
                return void_84;
            case WelriTec.FieldType.FieldFileSize:
                return void_90;
            case WelriTec.FieldType.FieldFormTextInput:
                return void_AA;
            case WelriTec.FieldType.FieldFormCheckBox:
                return void_A6;
            case WelriTec.FieldType.FieldNoteRef:
                return void_7A;
            case WelriTec.FieldType.FieldTOA:
                return void_85;
            case WelriTec.FieldType.FieldPrivate:
                return void_B5;
            case WelriTec.FieldType.FieldAutoText:
                return void_AE;
            case WelriTec.FieldType.FieldAddin:
                return void_B7;
            case WelriTec.FieldType.FieldFormDropDown:
                return void_AC;
            case WelriTec.FieldType.FieldAdvance:
                return void_C3;
            case WelriTec.FieldType.FieldDocProperty:
                return void_78;
            case WelriTec.FieldType.FieldHyperlink:
                return void_A4;
            case WelriTec.FieldType.FieldAutoTextList:
                return void_7B;
            case WelriTec.FieldType.FieldListNum:
                return void_79;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Yields the decimal text of the unsigned value IndexedColor.ToUint computes for the color.
    /// </summary>
    private string ColorText(Color color)
    {
        return IndexedColor.ToUint(color).ToString();
    }

    /// <summary>
    /// Closes each of the footer, body and header buffers with its own marker and a newline, in
    /// that order.
    /// </summary>
    private void WriteLineBreaks()
    {
        // Empty buffers are skipped, so a part with no content gets no closing marker.
        if (this.GetFooterBuffer().CharCount() != 0)
        {
            this.GetFooterBuffer().AppendText(void_CA);
            this.GetFooterBuffer().AppendText(Environment.NewLine);
        }

        if (this.GetBodyBuffer().CharCount() != 0)
        {
            this.GetBodyBuffer().AppendText(void_CB);
            this.GetBodyBuffer().AppendText(Environment.NewLine);
        }

        if (this.GetHeaderBuffer().CharCount() != 0)
        {
            this.GetHeaderBuffer().AppendText(void_CC);
            this.GetHeaderBuffer().AppendText(Environment.NewLine);
        }
    }

    /// <summary>
    /// Writes the text between two void_C6 delimiters and ends the line after the closing one; null
    /// or empty text writes nothing.
    /// </summary>
    private void WriteBlock(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            this.Output.Write(void_C6);
            this.Output.Write(text);
            this.Output.WriteLine(void_C6);
        }
    }

    /// <summary>
    /// Returns a generated name for the text, defining it on first use and reusing the cached entry
    /// afterwards; useValue picks Value over Name.
    /// </summary>
    private string DefineEntry(bool useValue, string text)
    {
        // Empty text short-circuits before CounterA or Elements are touched.
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        // The suffix ties the cache key to table context, so identical text inside and outside a
        // table becomes two separate entries with different ids.
        string suffix = this.IsInTable ? void_B8 : void_C6;
        string key = text + suffix;
        // A cache hit skips encoding, leaves the counter alone and writes nothing again, so each
        // key is written out once.
        if (!this.Elements.ContainsKey(key))
        {
            string encoded = this.EncodeText(text);
            // Post-increment takes the current value as the id: with CounterA at 5 the entry uses
            // 5 and the counter moves to 6 for the next caller.
            int id = this.CounterA++;
            NameValueEntry entry = default(NameValueEntry);
            // Name is controlPrefix, void_C6 and the id joined, e.g. prefix plus void_C6 plus "5"
            // for id 5.
            entry.Name = string.Concat(this.controlPrefix, void_C6, id);
            entry.Value = string.Concat(this.controlPrefix, void_C6, id);
            // Entries made while inside a table carry order 204; all others carry 0.
            entry.Order = this.IsInTable ? 204 : 0;
            string result = useValue ? entry.Value : entry.Name;
            // The entry is stored before the keyed values are written, so later calls with the
            // same key find it and return without writing.
            this.Elements.Add(key, entry);
            this.WriteKeyedValue(entry.Name, encoded);
            this.WriteKeyedValue(entry.Value, encoded);
            return result;
        }
        else if (useValue)
            return this.Elements[key].Value;
        else
            return this.Elements[key].Name;
    }

    /// <summary>
    /// Shares CounterA with DefineEntry, so names from both methods come from one rising sequence
    /// and never reuse a number.
    /// </summary>
    private string NextName(bool useValue)
    {
        if (useValue)
            return this.controlPrefix + void_C6 + this.CounterA++;
        else
            return this.controlPrefix + void_C6 + this.CounterA++;
    }

    /// <summary>
    /// Returns CounterB's current value, then advances it; ids from here run apart from CounterA
    /// and CounterC.
    /// </summary>
    private int NextId()
    {
        return this.CounterB++;
    }

    /// <summary>
    /// Returns CounterC's current value, then advances it, separate from the other two counters.
    /// </summary>
    private int NextTempId()
    {
        return this.CounterC++;
    }
}
