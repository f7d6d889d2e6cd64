/*
 * Emits a fixed sequence of calls on an IPdfWriter. ycz comes first, then constant key and value
 * pairs through ydi, then the caller's texts through yda and yde and the timestamp through ydi.
 * Two optional dates go through WriteDateEntry, and a final parameterless yda ends the sequence.
 * Every key and constant value comes from PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;

class PdfInfoWriter
{

    /// <summary>
    /// The private constructor leaves the static methods as the only way to use the class.
    /// </summary>
    private PdfInfoWriter()
    {
    }

    public static void WriteInfoDictionary(IPdfWriter writer, string text1, string text2, string text3, string text4, string text5, string text6, string specialText, DateTime timestamp, DateTime firstDate, DateTime secondDate, string lastText)
    {
        // Every string in this method is fetched with the same second argument, 4, while
        // WriteDateEntry uses 13.
        int stringKey = 4;
        writer.ycz(PdfNamedAction.b("nfbcfe6785ae31da6", stringKey));
        writer.ydi(PdfNamedAction.b("n803aad0b2cb6d28b", stringKey), PdfNamedAction.b("nd930548e195bb093", stringKey));
        writer.ydi(PdfNamedAction.b("n8a4130bbf7008955", stringKey), PdfNamedAction.b("nd42fd52bc166df35", stringKey));
        writer.ydi(PdfNamedAction.b("n233a2a4ec792e26c", stringKey), PdfNamedAction.b("n401ac4d045476f6", stringKey));
        writer.ydi(PdfNamedAction.b("n5c36e6b9df7a8cb5", stringKey), PdfNamedAction.b("nac92f8f1d89b31aa", stringKey));
        writer.ydi(PdfNamedAction.b("n3ba0d1d9b9716bf2", stringKey), PdfNamedAction.b("nd930548e195bb093", stringKey));
        writer.yda(PdfNamedAction.b("nb9e2e9e9bd2bb85a", stringKey), text1);
        writer.yda(PdfNamedAction.b("n7ce9da6f5df443c9", stringKey), text2);
        writer.yda(PdfNamedAction.b("n42da82d5b54566a2", stringKey), text3);
        writer.yda(PdfNamedAction.b("ndfc19d9f3f009e81", stringKey), text4);
        writer.yda(PdfNamedAction.b("nf03f5a4a60007129", stringKey), text5);
        writer.yda(PdfNamedAction.b("n23215aedb3dea6a3", stringKey), text6);
        writer.yde(PdfNamedAction.b("n669ff76bfea1094d", stringKey), specialText);
        // The timestamp goes through a ydi overload that takes a DateTime value instead of a
        // string.
        writer.ydi(PdfNamedAction.b("n401ac4d045476f6", stringKey), timestamp);
        WriteDateEntry(writer, PdfNamedAction.b("n7d00fd264c203ffa", stringKey), firstDate);
        WriteDateEntry(writer, PdfNamedAction.b("nd3d155a6968151a", stringKey), secondDate);
        writer.yda(PdfNamedAction.b("nbcfa473d28bd0b86", stringKey), lastText);
        writer.yda();
    }

    private static void WriteDateEntry(IPdfWriter writer, string key, DateTime value)
    {
        int stringKey = 13;
        // A year of 1 or less, which includes default(DateTime), skips the whole entry, so passing
        // the default omits that date.
        if (value.Year <= 1)
        {
            return;
        }
        // The key is appended to a fixed prefix before ydb. Then come ydc with the long-formatted
        // date and a parameterless ydc, in that order.
        writer.ydb(PdfNamedAction.b("nf3076d8c334d3b52", stringKey) + key);
        writer.ydi(PdfNamedAction.b("nd930548e195bb093", stringKey), PdfNamedAction.b("n23cbb57a8e705e09", stringKey));
        writer.ydc(FormattingHelper.FormatDateTimeLong(value));
        writer.ydc();
    }
}
