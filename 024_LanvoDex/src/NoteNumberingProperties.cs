/*
 * Holds a section's footnote and endnote numbering settings. The settings are filled by feeding
 * binary property entries one at a time to ApplySprm, and are then read back as four named
 * attribute items by GetAttributes. The enum fields start at their NullValue members, so any
 * setting that no entry touched can still be told apart from a real value. ToNumberFormat turns a
 * stored numeric format code into the enum through a fixed lookup table.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.ComponentModel;

internal class NoteNumberingProperties : PropertyBase
{
    /// <summary>
    /// Stays NullValue until an sprmSFpc entry arrives.
    /// </summary>
    private WEdnPosType endnotePos = WEdnPosType.NullValue;
    private OmlnumberFormatValue footnoteNumFmt = OmlnumberFormatValue.NullValue;
    private IntegerItem footnoteStartNumber;
    private WrestartNumberValue footnoteResetValue = WrestartNumberValue.NullValue;

    /// <summary>
    /// Lookup table indexed by format code, 60 entries for codes 0 to 59. Codes 0 and 40 map to the
    /// enum's default (zero) value, not to a named format.
    /// </summary>
    private static OmlnumberFormatValue[] _types = {
        default(OmlnumberFormatValue),
        OmlnumberFormatValue.Upper_roman,
        OmlnumberFormatValue.Lower_roman,
        OmlnumberFormatValue.Upper_letter,
        OmlnumberFormatValue.Lower_letter,
        OmlnumberFormatValue.Ordinal,
        OmlnumberFormatValue.Cardinal_text,
        OmlnumberFormatValue.Ordinal_text,
        OmlnumberFormatValue.Hex,
        OmlnumberFormatValue.Chicago,
        OmlnumberFormatValue.Ideograph_digital,
        OmlnumberFormatValue.Japanese_counting,
        OmlnumberFormatValue.Aiueo,
        OmlnumberFormatValue.Iroha,
        OmlnumberFormatValue.Decimal_full_width,
        OmlnumberFormatValue.Decimal_half_width,
        OmlnumberFormatValue.Japanese_legal,
        OmlnumberFormatValue.Japanese_digital_ten_thousand,
        OmlnumberFormatValue.Decimal_enclosed_circle,
        OmlnumberFormatValue.Decimal_full_width2,
        OmlnumberFormatValue.Aiueo_full_width,
        OmlnumberFormatValue.Iroha_full_width,
        OmlnumberFormatValue.Decimal_zero,
        OmlnumberFormatValue.Bullet,
        OmlnumberFormatValue.Ganada,
        OmlnumberFormatValue.Chosung,
        OmlnumberFormatValue.Decimal_enclosed_fullstop,
        OmlnumberFormatValue.Decimal_enclosed_paren,
        OmlnumberFormatValue.Decimal_enclosed_circle_chinese,
        OmlnumberFormatValue.Ideograph_enclosed_circle,
        OmlnumberFormatValue.Ideograph_traditional,
        OmlnumberFormatValue.Ideograph_zodiac,
        OmlnumberFormatValue.Ideograph_zodiac_traditional,
        OmlnumberFormatValue.Taiwanese_counting,
        OmlnumberFormatValue.Ideograph_legal_traditional,
        OmlnumberFormatValue.Taiwanese_counting_thousand,
        OmlnumberFormatValue.Taiwanese_digital,
        OmlnumberFormatValue.Chinese_counting,
        OmlnumberFormatValue.Chinese_legal_simplified,
        OmlnumberFormatValue.Chinese_counting_thousand,
        default(OmlnumberFormatValue),
        OmlnumberFormatValue.Korean_digital,
        OmlnumberFormatValue.Korean_counting,
        OmlnumberFormatValue.Korean_legal,
        OmlnumberFormatValue.Korean_digital2,
        OmlnumberFormatValue.Hebrew_1,
        OmlnumberFormatValue.Arabic_alpha,
        OmlnumberFormatValue.Hebrew_2,
        OmlnumberFormatValue.Arabic_abjad,
        OmlnumberFormatValue.Hindi_vowels,
        OmlnumberFormatValue.Hindi_consonants,
        OmlnumberFormatValue.Hindi_numbers,
        OmlnumberFormatValue.Hindi_counting,
        OmlnumberFormatValue.Thai_letters,
        OmlnumberFormatValue.Thai_numbers,
        OmlnumberFormatValue.Thai_counting,
        OmlnumberFormatValue.Vietnamese_counting,
        OmlnumberFormatValue.Number_in_dash,
        OmlnumberFormatValue.Russian_lower,
        OmlnumberFormatValue.Russian_upper
    };

    /// <summary>
    /// Maps a format code by direct table index, for example 3 to Upper_letter and 45 to Hebrew_1.
    /// Any code above 59, such as 60, falls back to Decimal.
    /// </summary>
    internal static OmlnumberFormatValue ToNumberFormat(int val)
    {
        if (val <= 59)
        {
            return _types[val];
        }
        else
        {
            return OmlnumberFormatValue.Decimal;
        }
    }

    /// <summary>
    /// Applies one property entry to this object and returns true if its sprm is one of the four
    /// handled here. It returns false without changing state otherwise, so a caller can offer the
    /// same entry elsewhere.
    /// </summary>
    internal bool ApplySprm(PrlEntry Property)
    {
        switch ((SprmEnum)Property.Sprm.GetValue())
        {
            case SprmEnum.sprmSFpc:
                {
                    // Only a first byte of exactly 1 yields Page_bottom. Any other byte, including
                    // 0, yields Beneath_text.
                    endnotePos = Property.RawData[0] == 1 ? WEdnPosType.Page_bottom : WEdnPosType.Beneath_text;
                    break;
                }

            case SprmEnum.sprmSNFtn:
                {
                    // Reads a signed 16-bit value from the first two bytes.
                    footnoteStartNumber = new IntegerItem(BitConverter.ToInt16(Property.RawData, 0));
                    break;
                }

            case SprmEnum.sprmSNfcFtnRef:
                {
                    // The 16-bit code goes through the lookup table, so codes over 59 become
                    // Decimal.
                    footnoteNumFmt = ToNumberFormat(BitConverter.ToInt16(Property.RawData, 0));
                    break;
                }

            case SprmEnum.sprmSRncFtn:
                {
                    // Preset so that a payload of any length other than 1 or 2 leaves the reset
                    // rule at Continuous.
                    footnoteResetValue = WrestartNumberValue.Continuous;

                    if (Property.RawData.Length == 1)
                    {
                        // A single byte is cast straight to the enum, for example 2 becomes
                        // Each_page. The cast does not check the range.
                        footnoteResetValue = (WrestartNumberValue)Property.RawData[0];
                    }

                    if (Property.RawData.Length == 2)
                    {
                        // A two-byte payload is read as a 16-bit value and cast the same way.
                        footnoteResetValue = (WrestartNumberValue)BitConverter.ToInt16(Property.RawData, 0);
                    }

                    break;
                }
            default:
                {
                    return false;
                }

        }

        return true;
    }

    /// <summary>
    /// These properties produce no child nodes, so the result is always an empty array.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Emits the four settings in a fixed order: endnote position, footnote number format, start
    /// number, then reset rule. Each item is built with the same id. Settings that no entry set are
    /// emitted as their initial values.
    /// </summary>
    public NamedActionItem[] GetAttributes()
    {
        ArrayList props = new ArrayList();
        int id = 17;
        props.Add(new NamedActionItem(PdfNamedAction.b("", id), this.endnotePos));
        props.Add(new NamedActionItem(PdfNamedAction.b("", id), this.footnoteNumFmt));
        props.Add(new NamedActionItem(PdfNamedAction.b("", id), this.footnoteStartNumber));
        props.Add(new NamedActionItem(PdfNamedAction.b("", id), this.footnoteResetValue));
        return (NamedActionItem[])(props.ToArray(typeof(NamedActionItem)));
    }

    /// <summary>
    /// NullValue marks a setting that has not been assigned.
    /// </summary>
    internal enum WEdnPosType : int
    {
        [Description("sect-end")]
        Sect_end = 0,
        [Description("page-bottom")]
        Page_bottom = 1,
        [Description("beneath-text")]
        Beneath_text = 2,
        [Description("doc-end")]
        Doc_end = 3,
        [Description("null value")]
        NullValue = 4,
    }

    /// <summary>
    /// The numeric values match the raw values that ApplySprm casts into this enum.
    /// </summary>
    internal enum WrestartNumberValue : int
    {
        [Description("continuous")]
        Continuous = 0,
        [Description("each-sect")]
        Each_sect = 1,
        [Description("each-page")]
        Each_page = 2,
        [Description("null value")]
        NullValue = 3,
    }
}
