/// <summary>
/// Builds a text summary of a FontSource: its name and kind, then each file's name, extension and
/// an origin label chosen by whether its source is a FileSource. Every piece goes through
/// AppendFormat with the same format string field into one StringBuilder.
/// </summary>
internal class RecordFormatter
{
    public static string Format(FontSource parameter)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l, parameter.GetName());
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l, parameter.GetKind());
        // A null or empty file array returns early, so the output holds only name, kind and one
        // extra appended line.
        if (parameter.GetFiles() == null || parameter.GetFiles().Length <= 0)
        {
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l);
            return stringBuilder.ToString();
        }

        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l);
        foreach (SourceFile item in parameter.GetFiles())
        {
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l, item.FileName());
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l, item.Extension());
            string origin;
            // A FileSource or subclass takes the first branch; any other source, including null,
            // takes the second.
            if (item.Source() is FileSource)
            {
                origin = LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l;
            }
            else
            {
                origin = LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l;
            }

            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.bdo.Mxifr1l, origin);
        }

        return stringBuilder.ToString();
    }
}
