/// <summary>
/// Translates a style value, kept as a name string in the inherited string_0 field, to and from a
/// compact byte code, with a separate fixed table in each class. Each constructor stores a default
/// name, ToCode reads string_0 and returns its code, and FromCode overwrites string_0 from a code.
/// For every code in a class's table, FromCode followed by ToCode gives back the same code. A name
/// or code outside a table is not rejected: it falls back to that class's default name or default
/// code. AutoNumberStyle also has a filtered setter, and HierarchyKind has an unfiltered setter
/// that returns the instance for chaining.
/// </summary>
class AutoNumberStyle : EnumAttributeBase
{
    /// <summary>
    /// The default "arabicPlain" has code 13, the same code ToCode returns for any unlisted name
    /// and the name FromCode's default branch writes back, so the fallbacks on both sides agree
    /// with the starting state.
    /// </summary>
    internal AutoNumberStyle()
    {
        base.string_0 = "arabicPlain";
    }

    /// <summary>
    /// Whether the assignment happens depends on the name argument, not on the name already
    /// stored in string_0. Every listed label is also a code in ToCode, so only a listed name
    /// is stored.
    /// </summary>
    internal void ApplyName(string name)
    {
        // A name missing from the list matches no case and leaves string_0 as it was. For example,
        // on a fresh instance ApplyName("bogus") keeps "arabicPlain" (code 13), while
        // ApplyName("romanUcPeriod") stores that name and ToCode then yields 34.
        switch (name)
        {
            case "alphaLcParenBoth":
            case "alphaLcParenR":
            case "alphaLcPeriod":
            case "alphaUcParenBoth":
            case "alphaUcParenR":
            case "alphaUcPeriod":
            case "arabic1Minus":
            case "arabic2Minus":
            case "arabicDbPeriod":
            case "arabicDbPlain":
            case "arabicParenBoth":
            case "arabicParenR":
            case "arabicPeriod":
            case "arabicPlain":
            case "circleNumDbPlain":
            case "circleNumWdBlackPlain":
            case "circleNumWdWhitePlain":
            case "ea1ChsPeriod":
            case "ea1ChsPlain":
            case "ea1ChtPeriod":
            case "ea1ChtPlain":
            case "ea1JpnChsDbPeriod":
            case "ea1JpnKorPeriod":
            case "ea1JpnKorPlain":
            case "hebrew2Minus":
            case "hindiAlpha1Period":
            case "hindiAlphaPeriod":
            case "hindiNumParenR":
            case "hindiNumPeriod":
            case "romanLcParenBoth":
            case "romanLcParenR":
            case "romanLcPeriod":
            case "romanUcParenBoth":
            case "romanUcParenR":
            case "romanUcPeriod":
            case "thaiAlphaParenBoth":
            case "thaiAlphaParenR":
            case "thaiAlphaPeriod":
            case "thaiNumParenBoth":
            case "thaiNumParenR":
            case "thaiNumPeriod":
                base.string_0 = name;
                break;
        }
    }

    /// <summary>
    /// Codes follow the alphabetical order of the 41 names, from 0 to 40. An unlisted string_0, or
    /// a null one (a string switch sends null to default), yields 13, the code of the constructor's
    /// default "arabicPlain".
    /// </summary>
    internal override byte ToCode()
    {
        switch (base.string_0)
        {
            case "alphaLcParenBoth":
                return 0;
            case "alphaLcParenR":
                return 1;
            case "alphaLcPeriod":
                return 2;
            case "alphaUcParenBoth":
                return 3;
            case "alphaUcParenR":
                return 4;
            case "alphaUcPeriod":
                return 5;
            case "arabic1Minus":
                return 6;
            case "arabic2Minus":
                return 7;
            case "arabicDbPeriod":
                return 8;
            case "arabicDbPlain":
                return 9;
            case "arabicParenBoth":
                return 10;
            case "arabicParenR":
                return 11;
            case "arabicPeriod":
                return 12;
            case "arabicPlain":
                return 13;
            case "circleNumDbPlain":
                return 14;
            case "circleNumWdBlackPlain":
                return 15;
            case "circleNumWdWhitePlain":
                return 16;
            case "ea1ChsPeriod":
                return 17;
            case "ea1ChsPlain":
                return 18;
            case "ea1ChtPeriod":
                return 19;
            case "ea1ChtPlain":
                return 20;
            case "ea1JpnChsDbPeriod":
                return 21;
            case "ea1JpnKorPeriod":
                return 22;
            case "ea1JpnKorPlain":
                return 23;
            case "hebrew2Minus":
                return 24;
            case "hindiAlpha1Period":
                return 25;
            case "hindiAlphaPeriod":
                return 26;
            case "hindiNumParenR":
                return 27;
            case "hindiNumPeriod":
                return 28;
            case "romanLcParenBoth":
                return 29;
            case "romanLcParenR":
                return 30;
            case "romanLcPeriod":
                return 31;
            case "romanUcParenBoth":
                return 32;
            case "romanUcParenR":
                return 33;
            case "romanUcPeriod":
                return 34;
            case "thaiAlphaParenBoth":
                return 35;
            case "thaiAlphaParenR":
                return 36;
            case "thaiAlphaPeriod":
                return 37;
            case "thaiNumParenBoth":
                return 38;
            case "thaiNumParenR":
                return 39;
            case "thaiNumPeriod":
                return 40;
            default:
                return 13;
        }
    }

    /// <summary>
    /// Code 13 has no case of its own, so it lands in the default branch together with every code
    /// above 40. For example, FromCode(13) and FromCode(200) both write "arabicPlain", and ToCode
    /// then returns 13 for either.
    /// </summary>
    internal override void FromCode(byte code)
    {
        switch (code)
        {
            case 0:
                base.string_0 = "alphaLcParenBoth";
                return;
            case 1:
                base.string_0 = "alphaLcParenR";
                return;
            case 2:
                base.string_0 = "alphaLcPeriod";
                return;
            case 3:
                base.string_0 = "alphaUcParenBoth";
                return;
            case 4:
                base.string_0 = "alphaUcParenR";
                return;
            case 5:
                base.string_0 = "alphaUcPeriod";
                return;
            case 6:
                base.string_0 = "arabic1Minus";
                return;
            case 7:
                base.string_0 = "arabic2Minus";
                return;
            case 8:
                base.string_0 = "arabicDbPeriod";
                return;
            case 9:
                base.string_0 = "arabicDbPlain";
                return;
            case 10:
                base.string_0 = "arabicParenBoth";
                return;
            case 11:
                base.string_0 = "arabicParenR";
                return;
            case 12:
                base.string_0 = "arabicPeriod";
                return;
            // The default label sits where case 13 would be. In a C# switch the position of labels
            // does not affect matching, so codes 14 through 40 still reach their own cases below.
            default:
                base.string_0 = "arabicPlain";
                return;
            case 14:
                base.string_0 = "circleNumDbPlain";
                return;
            case 15:
                base.string_0 = "circleNumWdBlackPlain";
                return;
            case 16:
                base.string_0 = "circleNumWdWhitePlain";
                return;
            case 17:
                base.string_0 = "ea1ChsPeriod";
                return;
            case 18:
                base.string_0 = "ea1ChsPlain";
                return;
            case 19:
                base.string_0 = "ea1ChtPeriod";
                return;
            case 20:
                base.string_0 = "ea1ChtPlain";
                return;
            case 21:
                base.string_0 = "ea1JpnChsDbPeriod";
                return;
            case 22:
                base.string_0 = "ea1JpnKorPeriod";
                return;
            case 23:
                base.string_0 = "ea1JpnKorPlain";
                return;
            case 24:
                base.string_0 = "hebrew2Minus";
                return;
            case 25:
                base.string_0 = "hindiAlpha1Period";
                return;
            case 26:
                base.string_0 = "hindiAlphaPeriod";
                return;
            case 27:
                base.string_0 = "hindiNumParenR";
                return;
            case 28:
                base.string_0 = "hindiNumPeriod";
                return;
            case 29:
                base.string_0 = "romanLcParenBoth";
                return;
            case 30:
                base.string_0 = "romanLcParenR";
                return;
            case 31:
                base.string_0 = "romanLcPeriod";
                return;
            case 32:
                base.string_0 = "romanUcParenBoth";
                return;
            case 33:
                base.string_0 = "romanUcParenR";
                return;
            case 34:
                base.string_0 = "romanUcPeriod";
                return;
            case 35:
                base.string_0 = "thaiAlphaParenBoth";
                return;
            case 36:
                base.string_0 = "thaiAlphaParenR";
                return;
            case 37:
                base.string_0 = "thaiAlphaPeriod";
                return;
            case 38:
                base.string_0 = "thaiNumParenBoth";
                return;
            case 39:
                base.string_0 = "thaiNumParenR";
                return;
            case 40:
                base.string_0 = "thaiNumPeriod";
                return;
        }
    }
}

/// <summary>
/// Maps "all" to 0, "small" to 1, and the default "none" together with any other name to 2. "none"
/// is never tested by name in ToCode and relies on the fallback.
/// </summary>
class CapsType : EnumAttributeBase
{
    internal CapsType()
    {
        base.string_0 = "none";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // The nested negated tests work as a lookup. "all" returns 0 at the outer level and
        // "small" returns 1. Any other string, including "none" and null, falls through to return
        // 2.
        if (!(value == "all"))
        {
            if (!(value == "small"))
            {
                return 2;
            }
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Code 2 and every code above it write "none", so FromCode(2) followed by ToCode returns 2
        // again.
        switch (code)
        {
            case 1:
                base.string_0 = "small";
                break;
            case 0:
                base.string_0 = "all";
                break;
            default:
                base.string_0 = "none";
                break;
        }
    }
}

/// <summary>
/// Maps "dblStrike" to 0 and "sngStrike" to 2. The default "noStrike" and any unlisted name take
/// code 1 through the fallback.
/// </summary>
class StrikeType : EnumAttributeBase
{
    internal StrikeType()
    {
        base.string_0 = "noStrike";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // Only the two strike names are tested. "noStrike", null or any other text reaches return
        // 1.
        if (!(value == "dblStrike"))
        {
            if (!(value == "sngStrike"))
            {
                return 1;
            }
            return 2;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Code 1 has no case of its own, so FromCode(1) and, for example, FromCode(9) both write
        // "noStrike". ToCode then gives 1, which means code 1 survives a round trip through the
        // default branch.
        switch (code)
        {
            case 0:
                base.string_0 = "dblStrike";
                break;
            case 2:
                base.string_0 = "sngStrike";
                break;
            default:
                base.string_0 = "noStrike";
                break;
        }
    }
}

/// <summary>
/// Holds one of 18 underline names, coded 0 to 17 in alphabetical order. The default "sng" has code
/// 13.
/// </summary>
class TextUnderlineAttribute : EnumAttributeBase
{
    internal TextUnderlineAttribute()
    {
        base.string_0 = "sng";
    }

    internal override byte ToCode()
    {
        // Unlisted names return 13, the code of "sng", so an unknown underline name encodes as the
        // constructor's default.
        switch (base.string_0)
        {
            case "dash":
                return 0;
            case "dashHeavy":
                return 1;
            case "dashLong":
                return 2;
            case "dashLongHeavy":
                return 3;
            case "dbl":
                return 4;
            case "dotDash":
                return 5;
            case "dotDashHeavy":
                return 6;
            case "dotDotDash":
                return 7;
            case "dotDotDashHeavy":
                return 8;
            case "dotted":
                return 9;
            case "dottedHeavy":
                return 10;
            case "heavy":
                return 11;
            case "none":
                return 12;
            case "sng":
                return 13;
            case "wavy":
                return 14;
            case "wavyDbl":
                return 15;
            case "wavyHeavy":
                return 16;
            case "words":
                return 17;
            default:
                return 13;
        }
    }

    internal override void FromCode(byte code)
    {
        // Every code from 0 to 17 has its own case. Codes 18 and above fall to the default and
        // write "sng", the same name case 13 writes.
        switch (code)
        {
            case 0:
                base.string_0 = "dash";
                return;
            case 1:
                base.string_0 = "dashHeavy";
                return;
            case 2:
                base.string_0 = "dashLong";
                return;
            case 3:
                base.string_0 = "dashLongHeavy";
                return;
            case 4:
                base.string_0 = "dbl";
                return;
            case 5:
                base.string_0 = "dotDash";
                return;
            case 6:
                base.string_0 = "dotDashHeavy";
                return;
            case 7:
                base.string_0 = "dotDotDash";
                return;
            case 8:
                base.string_0 = "dotDotDashHeavy";
                return;
            case 9:
                base.string_0 = "dotted";
                return;
            case 10:
                base.string_0 = "dottedHeavy";
                return;
            case 11:
                base.string_0 = "heavy";
                return;
            case 12:
                base.string_0 = "none";
                return;
            case 13:
                base.string_0 = "sng";
                return;
            case 14:
                base.string_0 = "wavy";
                return;
            case 15:
                base.string_0 = "wavyDbl";
                return;
            case 16:
                base.string_0 = "wavyHeavy";
                return;
            case 17:
                base.string_0 = "words";
                return;
            default:
                base.string_0 = "sng";
                return;
        }
    }
}

/// <summary>
/// Maps six line-end names to codes 0 to 5, with "none" as both the default name and code 0.
/// </summary>
class LineEndType : EnumAttributeBase
{
    internal LineEndType()
    {
        base.string_0 = "none";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // "none" is tested first and returns 0. Any other text that matches none of the six names
        // walks the whole chain and also returns 0. For example, "triangle" fails the first five
        // tests and returns 5 at the innermost level.
        if (!(value == "none"))
        {
            if (!(value == "arrow"))
            {
                if (!(value == "diamond"))
                {
                    if (!(value == "oval"))
                    {
                        if (!(value == "stealth"))
                        {
                            if (!(value == "triangle"))
                            {
                                return 0;
                            }
                            return 5;
                        }
                        return 4;
                    }
                    return 3;
                }
                return 2;
            }
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Code 0 has no case, so it shares the default branch with codes above 5 and writes
        // "none", which is consistent with ToCode returning 0 for "none".
        switch (code)
        {
            case 1:
                base.string_0 = "arrow";
                return;
            case 2:
                base.string_0 = "diamond";
                return;
            case 3:
                base.string_0 = "oval";
                return;
            case 4:
                base.string_0 = "stealth";
                return;
            case 5:
                base.string_0 = "triangle";
                return;
            default:
                base.string_0 = "none";
                return;
        }
    }
}

/// <summary>
/// Maps size names to codes: "lg" is 0, "med" is 1 and "sm" is 2. "med" is the default.
/// </summary>
class LineEndSize : EnumAttributeBase
{
    internal LineEndSize()
    {
        base.string_0 = "med";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // "med" and every unlisted name both return 1. For example, "xl" fails all three tests and
        // encodes as medium.
        if (!(value == "lg"))
        {
            if (!(value == "med"))
            {
                if (!(value == "sm"))
                {
                    return 1;
                }
                return 2;
            }
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Code 1 has its own case, and the default branch writes the same "med". Codes 1, 3 and
        // 255 therefore all produce "med".
        switch (code)
        {
            case 0:
                base.string_0 = "lg";
                return;
            case 1:
                base.string_0 = "med";
                return;
            case 2:
                base.string_0 = "sm";
                return;
            default:
                base.string_0 = "med";
                return;
        }
    }
}

/// <summary>
/// A two-value mapping: "ctr" (the default) is 0 and "in" is 1.
/// </summary>
class TextAlignment2 : EnumAttributeBase
{
    internal TextAlignment2()
    {
        base.string_0 = "ctr";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // "ctr" returns 0 immediately. Any string other than "in" also ends at return 0, so only
        // the exact text "in" encodes as 1.
        if (!(value == "ctr"))
        {
            if (!(value == "in"))
            {
                return 0;
            }
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Only a code of exactly 1 selects "in". Zero and every other byte write "ctr".
        if (1 == code)
        {
            base.string_0 = "in";
            return;
        }
        base.string_0 = "ctr";
    }
}

/// <summary>
/// Maps "rnd" to 1 and "sq" to 2. The default "flat" is never tested by name and gets 0 through the
/// fallback, as does any unlisted name.
/// </summary>
class LineCapStyle : EnumAttributeBase
{
    internal LineCapStyle()
    {
        base.string_0 = "flat";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // For example, "flat" fails both tests and returns 0, the same as "bevel" or null would.
        if (!(value == "rnd"))
        {
            if (!(value == "sq"))
            {
                return 0;
            }
            return 2;
        }
        return 1;
    }

    internal override void FromCode(byte code)
    {
        // Code 0 and codes above 2 reach the default branch and write "flat", matching the 0 that
        // ToCode returns for "flat".
        switch (code)
        {
            case 1:
                base.string_0 = "rnd";
                return;
            case 2:
                base.string_0 = "sq";
                return;
            default:
                base.string_0 = "flat";
                return;
        }
    }
}

/// <summary>
/// Maps "dbl" to 0, "sng" (the default) to 1, "thickThin" to 2, "thinThick" to 3 and "tri" to 4.
/// </summary>
class CompoundLineType : EnumAttributeBase
{
    internal CompoundLineType()
    {
        base.string_0 = "sng";
    }

    internal override byte ToCode()
    {
        string value;
        value = base.string_0;
        // "sng" has its own test returning 1, and names matched by none of the tests also return
        // 1. For example, "quad" encodes like the single-line default.
        if (!(value == "dbl"))
        {
            if (!(value == "sng"))
            {
                if (!(value == "thickThin"))
                {
                    if (!(value == "thinThick"))
                    {
                        if (!(value == "tri"))
                        {
                            return 1;
                        }
                        return 4;
                    }
                    return 3;
                }
                return 2;
            }
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // There is no case 1, so code 1 and codes above 4 reach the default branch and write
        // "sng". Round trips are still consistent because ToCode returns 1 for "sng".
        switch (code)
        {
            case 0:
                base.string_0 = "dbl";
                return;
            case 2:
                base.string_0 = "thickThin";
                return;
            case 3:
                base.string_0 = "thinThick";
                return;
            case 4:
                base.string_0 = "tri";
                return;
            default:
                base.string_0 = "sng";
                return;
        }
    }
}

/// <summary>
/// Holds one of 11 dash names, coded 0 to 10 in alphabetical order. The default "solid" has code 6.
/// </summary>
class PenDashStyle : EnumAttributeBase
{
    internal PenDashStyle()
    {
        base.string_0 = "solid";
    }

    internal override byte ToCode()
    {
        // Any name outside the eleven listed returns 6, so an unknown dash pattern encodes as
        // solid.
        switch (base.string_0)
        {
            case "dash":
                return 0;
            case "dashDot":
                return 1;
            case "dot":
                return 2;
            case "lgDash":
                return 3;
            case "lgDashDot":
                return 4;
            case "lgDashDotDot":
                return 5;
            case "solid":
                return 6;
            case "sysDash":
                return 7;
            case "sysDashDot":
                return 8;
            case "sysDashDotDot":
                return 9;
            case "sysDot":
                return 10;
            default:
                return 6;
        }
    }

    internal override void FromCode(byte code)
    {
        switch (code)
        {
            case 0:
                base.string_0 = "dash";
                return;
            case 1:
                base.string_0 = "dashDot";
                return;
            case 2:
                base.string_0 = "dot";
                return;
            case 3:
                base.string_0 = "lgDash";
                return;
            case 4:
                base.string_0 = "lgDashDot";
                return;
            case 5:
                base.string_0 = "lgDashDotDot";
                return;
            // The default label stands in place of case 6, so code 6 and codes 11 and above write
            // "solid". Codes 7 to 10 still match their cases below, because label position does
            // not affect matching.
            default:
                base.string_0 = "solid";
                return;
            case 7:
                base.string_0 = "sysDash";
                return;
            case 8:
                base.string_0 = "sysDashDot";
                return;
            case 9:
                base.string_0 = "sysDashDotDot";
                return;
            case 10:
                base.string_0 = "sysDot";
                return;
        }
    }
}

/// <summary>
/// A two-value mapping: "tree" is 1, and "sib" (the default) and every other name are 0.
/// </summary>
class HierarchyKind : EnumAttributeBase
{
    internal HierarchyKind()
    {
        base.string_0 = "sib";
    }

    /// <summary>
    /// Stores any name without checking it and returns the same instance so further calls can be
    /// chained. For example, new HierarchyKind().WithName("tree").ToCode() gives 1, while a name
    /// such as "x" stays in string_0 but encodes as 0.
    /// </summary>
    internal HierarchyKind WithName(string name)
    {
        base.string_0 = name;
        return this;
    }

    internal override byte ToCode()
    {
        // The comparison is exact and case-sensitive, so "Tree" or "TREE" encodes as 0, the same
        // as "sib".
        if (base.string_0 == "tree")
        {
            return 1;
        }
        return 0;
    }

    internal override void FromCode(byte code)
    {
        // Only code 1 yields "tree". Zero and every other byte write "sib", so after FromCode,
        // string_0 always holds one of the two known names, even if WithName had earlier stored
        // something else.
        if (code == 1)
        {
            base.string_0 = "tree";
            return;
        }
        base.string_0 = "sib";
    }
}
