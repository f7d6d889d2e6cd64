/*
 * Maps between theme colour names and ThemeColor values. ParseThemeColor looks a name up in a
 * shared string-to-index table, built lazily on first use and kept in ActionCodeTable, then turns
 * the index into a colour through a switch. ToThemeName goes the other way, with a switch
 * returning a decoded name for each colour. Parsing falls back to Dark1 for null or unknown names,
 * while naming throws for any colour outside the sixteen handled.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorResolver
{
    public static ThemeColor ParseThemeColor(string name)
    {
        int key = 19;
        // Null is answered before the table is touched, so it neither builds the table nor reaches
        // TryGetValue, which would throw on a null key.
        if (name == null)
        {
            return ThemeColor.Dark1;
        }
        // The table is built once and stored in the static ActionCodeTable.ThemeColorIndices, so
        // later calls reuse it. Dictionary.Add would throw if two decoded names were equal.
        if (ActionCodeTable.ThemeColorIndices == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(16);
            table.Add(PdfNamedAction.Decode("", key), 0);
            table.Add(PdfNamedAction.Decode("", key), 1);
            table.Add(PdfNamedAction.Decode("", key), 2);
            table.Add(PdfNamedAction.Decode("", key), 3);
            table.Add(PdfNamedAction.Decode("", key), 4);
            table.Add(PdfNamedAction.Decode("", key), 5);
            table.Add(PdfNamedAction.Decode("", key), 6);
            table.Add(PdfNamedAction.Decode("", key), 7);
            table.Add(PdfNamedAction.Decode("", key), 8);
            table.Add(PdfNamedAction.Decode("", key), 9);
            table.Add(PdfNamedAction.Decode("", key), 10);
            table.Add(PdfNamedAction.Decode("", key), 11);
            table.Add(PdfNamedAction.Decode("", key), 12);
            table.Add(PdfNamedAction.Decode("", key), 13);
            table.Add(PdfNamedAction.Decode("", key), 14);
            table.Add(PdfNamedAction.Decode("", key), 15);
            ActionCodeTable.ThemeColorIndices = table;
        }
        int index;
        // A name not in the table gives Dark1; matching uses the default string comparer, so it is
        // case-sensitive.
        if (!ActionCodeTable.ThemeColorIndices.TryGetValue(name, out index))
        {
            return ThemeColor.Dark1;
        }
        // Indices follow the table's insertion order, 0 to 15. For example, the name added as
        // index 8 yields FollowedHyperlink, and the one added as index 12 yields Text1.
        switch (index)
        {
            case 0:
                return ThemeColor.Accent1;
            case 1:
                return ThemeColor.Accent2;
            case 2:
                return ThemeColor.Accent3;
            case 3:
                return ThemeColor.Accent4;
            case 4:
                return ThemeColor.Accent5;
            case 5:
                return ThemeColor.Accent6;
            case 6:
                return ThemeColor.Dark1;
            case 7:
                return ThemeColor.Dark2;
            case 8:
                return ThemeColor.FollowedHyperlink;
            case 9:
                return ThemeColor.Hyperlink;
            case 10:
                return ThemeColor.Light1;
            case 11:
                return ThemeColor.Light2;
            case 12:
                return ThemeColor.Text1;
            case 13:
                return ThemeColor.Text2;
            case 14:
                return ThemeColor.Background1;
            case 15:
                return ThemeColor.Background2;
        }
        // Reached only for an index outside 0 to 15, which the table as built never holds.
        return ThemeColor.Dark1;
    }

    public static string ToThemeName(ThemeColor color)
    {
        int key = 11;
        // Each of the sixteen colours has its own case. The order here differs from the parse
        // table's index order, so the two directions are matched by colour, not by position.
        switch (color)
        {
            case ThemeColor.Dark1:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Light1:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Dark2:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Light2:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent1:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent2:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent3:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent4:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent5:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Accent6:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Hyperlink:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.FollowedHyperlink:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Text1:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Text2:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Background1:
                return PdfNamedAction.Decode("", key);
            case ThemeColor.Background2:
                return PdfNamedAction.Decode("", key);
        }
        // Any other ThemeColor value lands here and throws instead of returning a name.
        throw new ArgumentOutOfRangeException(PdfNamedAction.Decode("", key));
    }
}
