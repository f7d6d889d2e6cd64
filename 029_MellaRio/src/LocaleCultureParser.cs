/*
 * Reads a locale-ID token from format text. Parse matches the compiled pattern at the given index
 * and, on a match, stores the captured hex digits as an integer ID. LocaleCulture turns that ID
 * into a CultureInfo, and HasSentinelLocale tests it against one fixed value. Both ApplyFormat
 * overloads return empty text, so the token adds nothing to formatted output.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.FormatParser.FormatTokens;

internal class LocaleCultureParser : FormatPart
{
    const string kLocaleId = "LocaleID";

    const string kCharacter = "Character";

    const int kWrongInput = 0xF800;

    static readonly Regex patt = new Regex(RecordTableEnumerator.b("䀉䀛夢玗ᅙㅻ䚭㕯葱ኳ䠵強ё̻׽źߙਔଞౠೢ", 11), RegexOptions.Compiled);

    int m_LCID;

    public LocaleCultureParser()
        : base()
    {
    }

    public override int Parse(string value, int index)
    {
        Match match;
        // An unchanged index means no match, so m_LCID keeps its earlier value.
        int newIndex = base.Match(patt, value, index, out match);

        if (newIndex != index)
        {
            string codeValue = match.Groups[RecordTableEnumerator.b("", 13)].Value;
            // The captured text is read as hex, so "409" becomes 1033.
            m_LCID = Int32.Parse(codeValue, NumberStyles.HexNumber);
        }

        return newIndex;
    }

    public override string ApplyFormat(
        ref double value, bool isNegative, CultureInfo ci, NumberFormat2 tokenManager)
    {
        return string.Empty;
    }

    public override string ApplyFormat(string value, bool isNegativeSection)
    {
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.Culture; }
    }

    public CultureInfo LocaleCulture
    {
        get
        {
            CultureInfo ci;

            // A new CultureInfo is built on every access; if the ID is rejected, the current
            // culture is returned instead.
            try
            {
                ci = new CultureInfo(m_LCID);
            }
            catch (Exception)
            {
                ci = CultureInfo.CurrentCulture;
            }

            return ci;
        }
    }

    public bool HasSentinelLocale
    {
        get { return m_LCID == 0xF800; }
    }
}
