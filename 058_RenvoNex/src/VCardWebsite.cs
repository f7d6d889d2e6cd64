/*
 * Represents a vCard URL entry. It parses a content line's value and TYPE parameters into a
 * location plus either a HOME/WORK/None type or a custom type name, and ToVCardRecord turns these
 * back into a URL content line. The type starts as -1 until parsing or SetWebsiteType assigns a
 * value.
 */
using RenvoNex.Implementation.Parsing.vCard;
using System;
using System.Runtime.CompilerServices;

internal sealed class VCardWebsite
{
    private string location;
    private string customType;
    private VCardWebsiteType websiteType = (VCardWebsiteType)(-1);

    public VCardWebsite()
    {
    }

    internal VCardWebsite(ContentLine line)
    {
        if (line == null)
        {
            throw new ArgumentNullException("url");
        }
        this.location = line.Value;
        if (line.Parameters != null)
        {
            foreach (string parameter in line.Parameters)
            {
                if (parameter != null)
                {
                    string typeName = string.Empty;
                    // A bare parameter such as "HOME" is matched as it is. A "TYPE=..." parameter
                    // records the text after '=' as the custom type. A "TYPE" parameter without
                    // '=' matches nothing.
                    if (!parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                    {
                        typeName = parameter;
                    }
                    else
                    {
                        int index = parameter.IndexOf('=');
                        if (index >= 0)
                        {
                            this.customType = parameter.Substring(index + 1);
                            typeName = this.customType;
                        }
                    }
                    // Example: for parameters {"TYPE=pref", "TYPE=work"}, the first sets
                    // customType to "pref" and matches nothing; the second uppercases to WORK,
                    // which sets the type and clears customType.
                    switch (typeName.ToUpper())
                    {
                        case "HOME":
                            this.websiteType = VCardWebsiteType.HOME;
                            this.customType = null;
                            // Returning stops at the first HOME or WORK, so later parameters are
                            // ignored, and any custom name recorded earlier is dropped.
                            return;

                        case "WORK":
                            this.websiteType = VCardWebsiteType.WORK;
                            this.customType = null;
                            return;
                    }
                }
            }
            // Reached only when nothing matched. Without a custom name the type becomes None;
            // otherwise the type keeps its current value and customType carries the last TYPE
            // value. With no parameters at all, neither field is touched.
            if (string.IsNullOrEmpty(this.customType))
            {
                this.websiteType = VCardWebsiteType.None;
            }
        }
    }

    [SpecialName]
    public VCardWebsiteType GetWebsiteType()
    {
        return this.websiteType;
    }

    [SpecialName]
    public void SetWebsiteType(VCardWebsiteType value)
    {
        this.websiteType = value;
    }

    [SpecialName]
    public string GetLocation()
    {
        return this.location;
    }

    [SpecialName]
    public void SetLocation(string value)
    {
        this.location = value;
    }

    internal string FormatType(VCardWebsiteType type)
    {
        // Any value other than None, HOME and WORK gives an empty string.
        string str = string.Empty;
        switch (type)
        {
            case VCardWebsiteType.None:
                str = "None";
                break;

            case VCardWebsiteType.HOME:
                str = "HOME";
                break;

            case VCardWebsiteType.WORK:
                str = "WORK";
                break;
        }
        return str;
    }

    internal ContentLine ToVCardRecord()
    {
        ContentLine line = new ContentLine();
        line.Name = "URL";
        string str = this.FormatType(this.websiteType);
        string typeValue = null;
        // A named type other than None wins, then the custom name. With neither, no TYPE parameter
        // is emitted. Example: WORK gives "TYPE=WORK", while None with no custom name gives a line
        // with no parameters.
        if (!string.IsNullOrEmpty(str) && (this.websiteType != VCardWebsiteType.None))
        {
            typeValue = str;
        }
        else if (!string.IsNullOrEmpty(this.customType))
        {
            typeValue = this.customType;
        }
        if (typeValue != null)
        {
            line.Parameters = new string[] { string.Format("TYPE={0}", typeValue) };
        }
        line.Value = this.GetLocation();
        return line;
    }
}
