/*
 * Declares matchers over a character array. Each takes the array and a start index and returns an
 * int. The percent and currency matchers take an extra flag, and the two meridiem methods also
 * receive a StringBuilder. The token matchers come as six pairs, an Empty and a Kanji matcher
 * each: one unlettered pair and one each for B to F. Further matchers cover separators, signed and
 * time spans, and a date pattern.
 */
using System.Text;

internal interface ITextMeasurer
{
    int MatchSeparatorChar(char[] chars, int index);

    int MatchAltSeparatorChar(char[] chars, int index);

    int MatchPercentSymbol(char[] chars, int index, bool flag);

    int MatchCurrencySymbol(char[] chars, int index, bool flag);

    int MatchSignedSpan(char[] chars, int index);

    int MatchTimeSpan(char[] chars, int index);

    int MatchEmptyToken(char[] chars, int index);

    int MatchKanjiToken(char[] chars, int index);

    int MatchEmptyTokenB(char[] chars, int index);

    int MatchKanjiTokenB(char[] chars, int index);

    int MatchEmptyTokenC(char[] chars, int index);

    int MatchKanjiTokenC(char[] chars, int index);

    int MatchEmptyTokenD(char[] chars, int index);

    int MatchKanjiTokenD(char[] chars, int index);

    int MatchEmptyTokenE(char[] chars, int index);

    int MatchKanjiTokenE(char[] chars, int index);

    int MatchEmptyTokenF(char[] chars, int index);

    int MatchKanjiTokenF(char[] chars, int index);

    int AppendMeridiemLower(char[] chars, int index, StringBuilder builder);

    int AppendMeridiemUpper(char[] chars, int index, StringBuilder builder);

    int MatchDatePattern(char[] chars, int index);
}
