/*
 * Converts the DominantBaseline and Azimuth enumerations to and from text, with one codec class
 * for each and both built the same way. ToCssText turns a value into a string produced by
 * PdfNamedAction.b. TryRead reads one token type from a TokenReader and maps keyword tokens to
 * values. TryParse lowercases a string, looks up its index in a keyword dictionary and switches on
 * that index to pick the value. Each dictionary is built on the first TryParse call and kept in a
 * static member of KeywordTable, so later calls from any instance reuse it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

/// <summary>
/// Codec for DominantBaseline with twelve values; the strings it writes in ToCssText are the same
/// PdfNamedAction.b calls, with argument 18, that TryParse uses as dictionary keys.
/// </summary>
internal class DominantBaselineCodec : PropertyValueProcessor<DominantBaseline>
{
    #region Conversion fundamentals

    /// <summary>
    /// Each of the twelve named values has its own case. A value outside them, for example an
    /// integer cast to DominantBaseline, falls out of the switch and reaches the ArgumentException.
    /// </summary>
    public override string ToCssText(DominantBaseline value)
    {
        switch (value)
        {
            case DominantBaseline.Auto: return PdfNamedAction.b("嬧㙎", 18);
            case DominantBaseline.UseScript: return PdfNamedAction.b("宧㙔䥂⍝䍅wCꢑX」", 18);
            case DominantBaseline.NoChange: return PdfNamedAction.b("嬧㙎䡠㙓䥃⍄䉆t", 18);
            case DominantBaseline.ResetSize: return PdfNamedAction.b("嬧㙎䡠㙓䥃⍄䉆t䥕", 18);
            case DominantBaseline.Alphabetic: return PdfNamedAction.b("嬧㙎䡠䩓㡆ⵅ񧑇⠂", 18);
            case DominantBaseline.Hanging: return PdfNamedAction.b("嬧㙎䡠㙓􏡈", 18);
            case DominantBaseline.Ideographic: return PdfNamedAction.b("嬧㙎䡠㙓䥃", 18);
            case DominantBaseline.Mathematical: return PdfNamedAction.b("宧㙔", 18);
            case DominantBaseline.Central: return PdfNamedAction.b("宧㙔䥂", 18);
            case DominantBaseline.Middle: return PdfNamedAction.b("嬧㙎䡠㙓C񞉠⅃", 18);
            case DominantBaseline.TextAfterEdge: return PdfNamedAction.b("嬧㙎䡠㙓g񞉠散", 18);
            case DominantBaseline.TextBeforeEdge: return PdfNamedAction.b("宧㙔䥂♕񞉈䩉яv񚕃㥀", 18);
        }

        throw new ArgumentException(PdfNamedAction.b("劜䩕慗♙୛亝唟䥡㩃", 18));
    }

    /// <summary>
    /// ReadTokenType is called once before any check, so a token is taken from the reader whether
    /// or not it matches.
    /// </summary>
    public override bool TryRead(TokenReader reader, out DominantBaseline value)
    {
        var tokenType = reader.ReadTokenType();

        switch (tokenType)
        {
            case TokenType.KeywordAuto:
                value = DominantBaseline.Auto;
                return true;
            case TokenType.KeywordUseScript:
                value = DominantBaseline.UseScript;
                return true;
            case TokenType.KeywordNoChange:
                value = DominantBaseline.NoChange;
                return true;
            case TokenType.KeywordResetSize:
                value = DominantBaseline.ResetSize;
                return true;
            case TokenType.KeywordIdeographic:
                value = DominantBaseline.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                value = DominantBaseline.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                value = DominantBaseline.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                value = DominantBaseline.Mathematical;
                return true;
            case TokenType.KeywordCentral:
                value = DominantBaseline.Central;
                return true;
            case TokenType.KeywordMiddle:
                value = DominantBaseline.Middle;
                return true;
            case TokenType.KeywordTextAfterEdge:
                value = DominantBaseline.TextAfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                value = DominantBaseline.TextBeforeEdge;
                return true;
            // Any token type other than the twelve keyword types lands here; value is set to Auto
            // only because an out parameter must be assigned, and false tells the caller to ignore
            // it.
            default:
                value = DominantBaseline.Auto;
                return false;
        }
    }

    /// <summary>
    /// Unlike TryRead, this method never returns false: it returns true with a value or throws
    /// ArgumentException.
    /// </summary>
    public override bool TryParse(string value, out DominantBaseline output)
    {
        int index;
        // The input is lowercased before lookup, so input that differs from a lowercase key only
        // in letter case still finds that key.
        string key = value.ToLower();
        if (key == null)
            throw new ArgumentException(PdfNamedAction.b("劜䩕慗♙௟夡唢娤洦", 18));

        // The lookup table is built lazily on the first call; the capacity of 12 equals the number
        // of entries added below.
        if (KeywordTable.DominantBaselineIndices == null)
        {
            var indices = new Dictionary<string, int>(12);
            indices.Add(PdfNamedAction.b("嬧㙎", 18), 0);
            indices.Add(PdfNamedAction.b("宧㙔䥂⍝䍅wCꢑX」", 18), 1);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓䥃⍄䉆t", 18), 2);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓䥃⍄䉆t䥕", 18), 3);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓䥃", 18), 4);
            indices.Add(PdfNamedAction.b("嬧㙎䡠䩓㡆ⵅ񧑇⠂", 18), 5);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓􏡈", 18), 6);
            indices.Add(PdfNamedAction.b("宧㙔", 18), 7);
            indices.Add(PdfNamedAction.b("宧㙔䥂", 18), 8);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓C񞉠⅃", 18), 9);
            indices.Add(PdfNamedAction.b("嬧㙎䡠㙓g񞉠散", 18), 10);
            indices.Add(PdfNamedAction.b("宧㙔䥂♕񞉈䩉яv񚕃㥀", 18), 11);
            // The dictionary is stored in the static member only after all entries are added, so
            // later calls take the null check's false branch and reuse it.
            KeywordTable.DominantBaselineIndices = indices;
        }

        // A string that is not a key throws instead of returning false, so a caller probing
        // unknown text must catch the exception.
        if (!KeywordTable.DominantBaselineIndices.TryGetValue(key, out index))
            throw new ArgumentException(PdfNamedAction.b("劜䩕慗♙௟夡唢娤洦", 18));

        // The index stored with a key selects the result; for example a key added with index 9
        // yields Middle and one added with 11 yields TextBeforeEdge.
        switch (index)
        {
            case 0: output = DominantBaseline.Auto; return true;
            case 1: output = DominantBaseline.UseScript; return true;
            case 2: output = DominantBaseline.NoChange; return true;
            case 3: output = DominantBaseline.ResetSize; return true;
            case 4: output = DominantBaseline.Alphabetic; return true;
            case 5: output = DominantBaseline.Hanging; return true;
            case 6: output = DominantBaseline.Ideographic; return true;
            case 7: output = DominantBaseline.Mathematical; return true;
            case 8: output = DominantBaseline.Central; return true;
            case 9: output = DominantBaseline.Middle; return true;
            case 10: output = DominantBaseline.TextAfterEdge; return true;
            case 11: output = DominantBaseline.TextBeforeEdge; return true;
        }

        // Reached only for an index outside 0 to 11, which the table as built here does not
        // contain.
        throw new ArgumentException(PdfNamedAction.b("劜䩕慗♙௟夡唢娤洦", 18));
    }

    #endregion
}

/// <summary>
/// Codec for Azimuth with eleven values, using the same three-way layout as the DominantBaseline
/// codec; here the PdfNamedAction.b calls for keywords take argument 13.
/// </summary>
internal class AzimuthCodec : PropertyValueProcessor<Azimuth>
{
    #region Conversion fundamentals

    /// <summary>
    /// Each of the eleven named values has its own case, and any other value reaches the
    /// ArgumentException below, whose message uses argument 14.
    /// </summary>
    public override string ToCssText(Azimuth value)
    {
        switch (value)
        {
            case Azimuth.LeftSide: return PdfNamedAction.b("駭䩌㙎⭏", 13);
            case Azimuth.FarLeft: return PdfNamedAction.b("徭㙌㩎⭏d", 13);
            case Azimuth.Left: return PdfNamedAction.b("怭㕌㍎⭏搈氊愌", 13);
            case Azimuth.CenterLeft: return PdfNamedAction.b("⼭㩌ア", 13);
            case Azimuth.Center: return PdfNamedAction.b("Дት喅", 13);
            case Azimuth.CenterRight: return PdfNamedAction.b("稭┌䱎", 13);
            case Azimuth.Right: return PdfNamedAction.b("䨭㩌㩎⭏l", 13);
            case Azimuth.FarRight: return PdfNamedAction.b("Ἡ㥌㩎⭏ा\uf8c7屉", 13);
            case Azimuth.RightSide: return PdfNamedAction.b("駭㑌", 13);
            case Azimuth.Leftwards: return PdfNamedAction.b("䔭㙌㩎⭏l", 13);
            case Azimuth.Rightwards: return PdfNamedAction.b("ᜭ┌ॆཐ旇nॊ", 13);
        }

        throw new ArgumentException(PdfNamedAction.b("ᜤ」墭㙌㙎⭏n㙐䱒⑔勖⥘䅚䍜", 14));
    }

    /// <summary>
    /// One token type is read from the reader before matching, whatever the outcome.
    /// </summary>
    public override bool TryRead(TokenReader reader, out Azimuth value)
    {
        var tokenType = reader.ReadTokenType();

        switch (tokenType)
        {
            case TokenType.KeywordLeftSide:
                value = Azimuth.LeftSide;
                return true;
            case TokenType.KeywordFarLeft:
                value = Azimuth.FarLeft;
                return true;
            case TokenType.KeywordLeft:
                value = Azimuth.Left;
                return true;
            case TokenType.KeywordCenterLeft:
                value = Azimuth.CenterLeft;
                return true;
            case TokenType.KeywordCenter:
                value = Azimuth.Center;
                return true;
            case TokenType.KeywordCenterRight:
                value = Azimuth.CenterRight;
                return true;
            case TokenType.KeywordRight:
                value = Azimuth.Right;
                return true;
            case TokenType.KeywordFarRight:
                value = Azimuth.FarRight;
                return true;
            case TokenType.KeywordRightSide:
                value = Azimuth.RightSide;
                return true;
            case TokenType.KeywordLeftwards:
                value = Azimuth.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                value = Azimuth.Rightwards;
                return true;
            // Token types other than the eleven Azimuth keywords give false, with value set to
            // LeftSide only to satisfy the out parameter.
            default:
                value = Azimuth.LeftSide;
                return false;
        }
    }

    /// <summary>
    /// Returns true with a value or throws ArgumentException; it has no path that returns false.
    /// </summary>
    public override bool TryParse(string value, out Azimuth output)
    {
        int index;
        string key = value.ToLower();
        if (key == null)
            throw new ArgumentException(PdfNamedAction.b("暭」墭㙌㙎⭏n♑± ݱߥ", 14));

        // Built on the first call and then reused through KeywordTable.AzimuthIndices; the
        // capacity of 11 matches the entries added.
        if (KeywordTable.AzimuthIndices == null)
        {
            var indices = new Dictionary<string, int>(11);
            indices.Add(PdfNamedAction.b("駭䩌㙎⭏", 13), 0);
            indices.Add(PdfNamedAction.b("徭㙌㩎⭏d", 13), 1);
            indices.Add(PdfNamedAction.b("怭㕌㍎⭏搈氊愌", 13), 2);
            indices.Add(PdfNamedAction.b("⼭㩌ア", 13), 3);
            indices.Add(PdfNamedAction.b("Дት喅", 13), 4);
            indices.Add(PdfNamedAction.b("稭┌䱎", 13), 5);
            indices.Add(PdfNamedAction.b("䨭㩌㩎⭏l", 13), 6);
            indices.Add(PdfNamedAction.b("Ἡ㥌㩎⭏ा\uf8c7屉", 13), 7);
            indices.Add(PdfNamedAction.b("駭㑌", 13), 8);
            indices.Add(PdfNamedAction.b("䔭㙌㩎⭏l", 13), 9);
            indices.Add(PdfNamedAction.b("ᜭ┌ॆཐ旇nॊ", 13), 10);
            // Stored only after all eleven entries are added, so later calls skip the build and
            // reuse this table.
            KeywordTable.AzimuthIndices = indices;
        }

        // An unknown key throws the same ArgumentException as the null check above rather than
        // returning false.
        if (!KeywordTable.AzimuthIndices.TryGetValue(key, out index))
            throw new ArgumentException(PdfNamedAction.b("暭」墭㙌㙎⭏n♑± ݱߥ", 14));

        // The index stored with the matched key picks the result; for example index 0 gives
        // LeftSide, 4 gives Center and 10 gives Rightwards.
        switch (index)
        {
            case 0: output = Azimuth.LeftSide; return true;
            case 1: output = Azimuth.FarLeft; return true;
            case 2: output = Azimuth.Left; return true;
            case 3: output = Azimuth.CenterLeft; return true;
            case 4: output = Azimuth.Center; return true;
            case 5: output = Azimuth.CenterRight; return true;
            case 6: output = Azimuth.Right; return true;
            case 7: output = Azimuth.FarRight; return true;
            case 8: output = Azimuth.RightSide; return true;
            case 9: output = Azimuth.Leftwards; return true;
            case 10: output = Azimuth.Rightwards; return true;
        }

        // Reached only for an index outside 0 to 10, which the table built above does not contain.
        throw new ArgumentException(PdfNamedAction.b("暭」墭㙌㙎⭏n♑± ݱߥ", 14));
    }

    #endregion
}
