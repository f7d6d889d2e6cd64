/// <summary>
/// Builds a text description of a NamePair2 with a StringBuilder. It appends FirstText and Target
/// first, then a header, and then, for each entry in Items, its Name, its Extension and one more
/// line whose text depends on whether the entry's Source is a FileSource. Every format string
/// passes through PdfNamedAction.b with the same flags value.
/// </summary>
internal class ActionFormatter
{
    public static string BuildDescription(NamePair2 pair)
    {
        var sbs = new System.Text.StringBuilder();

        const int flags = 0x0A;
        sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("Xù©,Ûý0Í«1Ý×5Þ \\°", flags), pair.FirstText);
        sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("Xà¦+Æúó5Ö£2Ö£7 Â,", flags), pair.Target);

        // When Items is null or empty, the loop is skipped and only the header is appended. Both
        // branches append the same header text.
        if (pair.Items == null || pair.Items.Length <= 0)
            sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("Xà¦+óûý6Ó¦6 Â,", flags));
        else
        {
            sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("Xà¦+óûý6Ó¦6 Â,", flags));
            var strArray = pair.Items;

            for (int i = 0; i < strArray.Length; ++i)
            {
                var strArray1 = strArray[i];

                sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("Xà¦+îúó¦ÅÕ5ÚÒ3 Â,", flags), strArray1.Name);
                sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("XÎ¦!ßäú3ÚÒ3 Â,", flags), strArray1.Extension);

                // The argument is picked by type: a FileSource source selects the first string and
                // any other source, including null, selects the second.
                sbs.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", flags),
                        LanvoDex.Actions.PdfNamedAction.b(
                            strArray1.Source is FileSource
                            ? "Xà²-Ûý9ÓÀ0ÚÎ5 Â,"
                            : "Xà¦+óùú6ßäú3ÚÒ3 Â,", flags));
            }
        }

        return sbs.ToString();
    }
}
