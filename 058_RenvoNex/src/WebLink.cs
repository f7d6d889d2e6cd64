/*
 * Converts a URL content line into a link with a kind and an optional free type label, and back
 * again. The constructor scans the parameters for HOME or WORK and keeps other TYPE values as the
 * label. ToProperty writes one TYPE parameter taken from the kind or from that label.
 */
using System;

sealed class WebLink
{
    private string uri;
    private string typeLabel;
    private spr10324 kind = spr10324.Other;

    public WebLink()
    {
    }

    internal WebLink(ContentLine url)
    {
        if (url == null)
            throw new ArgumentNullException("url");
        uri = url.Content();
        // With no parameter list, the kind stays at its Other default.
        if (url.Parameters() == null)
            return;
        foreach (string parameter in url.Parameters())
        {
            if (parameter == null)
                continue;
            string value = string.Empty;
            // A TYPE parameter without '=' leaves the value empty, so it matches neither case.
            // "TYPE=home" matches HOME after upper-casing.
            if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                int index = parameter.IndexOf('=');
                if (index >= 0)
                {
                    typeLabel = parameter.Substring(index + 1);
                    value = typeLabel;
                }
            }
            else
            {
                value = parameter;
            }
            // The first HOME or WORK ends the scan and discards any label. A later unmatched TYPE
            // value overwrites an earlier one.
            switch (value.ToUpper())
            {
                case "HOME":
                    kind = spr10324.Home;
                    typeLabel = null;
                    return;
                case "WORK":
                    kind = spr10324.Work;
                    typeLabel = null;
                    return;
            }
        }
        // The kind becomes Unspecified only when no label survived; a kept label leaves the kind
        // as Other.
        if (string.IsNullOrEmpty(typeLabel))
            kind = spr10324.Unspecified;
    }

    public spr10324 Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    public string Uri
    {
        get { return uri; }
        set { uri = value; }
    }

    internal string KindToLabel(spr10324 kind)
    {
        string label = string.Empty;
        switch (kind)
        {
            case spr10324.Unspecified:
                label = "None";
                break;
            case spr10324.Home:
                label = "HOME";
                break;
            case spr10324.Work:
                label = "WORK";
                break;
        }
        return label;
    }

    internal ContentLine ToProperty()
    {
        ContentLine line = new ContentLine();
        line.Name("URL");
        string label = KindToLabel(kind);
        // The kind's label is used only if it is non-empty and the kind's numeric value is
        // non-zero. Otherwise the stored label is used, and if there is neither, no parameter is
        // written.
        bool hasLabel = !string.IsNullOrEmpty(label) && (int)kind != 0;
        if (hasLabel || !string.IsNullOrEmpty(typeLabel))
        {
            string type = hasLabel ? label : typeLabel;
            line.Parameters(new string[] { string.Format("TYPE={0}", type) });
        }
        line.Content(Uri);
        return line;
    }
}
