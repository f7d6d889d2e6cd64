/*
 * Converts between an EMAIL content line and an address string plus a set of type flags. The
 * internal constructor takes the line's content as the address and collects type names from
 * TYPE=a,b parameters and from bare parameters, OR-ing each recognised name into the flags.
 * ToPropertyBag goes the other way: each set flag is turned back into a name by FlagToName, and
 * the names are joined into one TYPE parameter. Unrecognised names are dropped when the line is
 * read, so reading and then writing keeps only the address and the recognised types.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class EmailProperty
{
    /// <summary>
    /// typeFlags starts at the enum's default value, and the parsing constructor only ever adds
    /// bits to it.
    /// </summary>
    string emailValue; private EmailTypeFlags typeFlags;


    /// <summary>
    /// Leaves Value null and TypeFlags at its default, for callers that set both through the
    /// properties.
    /// </summary>
    public EmailProperty() { }

    internal EmailProperty(ContentLine emailProperty)
    {
        if (emailProperty is null)
        {
            throw new ArgumentNullException("emailProperty");
        }

        Value = emailProperty.Content;
        var typeNames = new ArrayList();
        var parameters = emailProperty.Parameters;
        for (int index = 0; index < parameters.Length; index++)
        {
            string parameter = parameters[index];

            if (string.IsNullOrEmpty(parameter))
            {
                continue;
            }

            // A parameter that doesn't start with TYPE (in any case) is taken whole as a type
            // name, so a bare PREF counts the same as TYPE=PREF.
            if (!parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                typeNames.Add(parameter);
                continue;
            }

            // Parse type property //
            string typeList = parameter.Substring(parameter.IndexOf("=") + 1);
            // typeList is everything after the first '='; with no '=', IndexOf gives -1, so the
            // whole parameter becomes the list. Splitting TYPE=INTERNET,PREF on commas yields
            // INTERNET and PREF, and empty pieces from a trailing comma match no case below.
            char[] separators = { ',' };
            string[] types = typeList.Split(separators);
            typeNames.AddRange(types);
        }

        foreach (string typeName in typeNames)
        {
            // Names are compared after upper-casing, so pref and PREF both set Pref, and TLX and
            // TELEX both map to Telex. Any other name, such as HOME, falls to the default and is
            // ignored. Example: TYPE=internet,pref gives Internet | Pref.
            switch (typeName.ToUpperInvariant())
            {
                case "INTERNET": typeFlags |= EmailTypeFlags.Internet; break;
                case "PREF": typeFlags |= EmailTypeFlags.Pref; break;
                case "AOL": typeFlags |= EmailTypeFlags.Aol; break;
                case "APPLELINK": typeFlags |= EmailTypeFlags.AppleLink; break;
                case "ATTMAIL": typeFlags |= EmailTypeFlags.AttMail; break;
                case "CIS": typeFlags |= EmailTypeFlags.Cis; break;
                case "EWORLD": typeFlags |= EmailTypeFlags.EWorld; break;
                case "IBMMAIL": typeFlags |= EmailTypeFlags.IbmMail; break;
                case "MCIMAIL": typeFlags |= EmailTypeFlags.MciMail; break;
                case "POWERSHARE": typeFlags |= EmailTypeFlags.PowerShare; break;
                case "PRODIGY": typeFlags |= EmailTypeFlags.Prodigy; break;
                case "TLX": typeFlags |= EmailTypeFlags.Telex; break;
                case "TELEX": typeFlags |= EmailTypeFlags.Telex; break;
                case "X400": typeFlags |= EmailTypeFlags.X400; break;
                case "IM": typeFlags |= EmailTypeFlags.Im; break;
                default: break;
            }
        }
    }

    public string Value
    {
        get { return this.emailValue; }
        set { this.emailValue = value; }
    }

    public EmailTypeFlags TypeFlags
    {
        get { return this.typeFlags; }
        set { this.typeFlags = value; }
    }

    /// <summary>
    /// Maps one enum value to its type name; Telex always comes back as TLX, and any value not
    /// among the cases throws ArgumentOutOfRangeException.
    /// </summary>
    internal string FlagToName(EmailTypeFlags emailType)
    {
        string name = string.Empty;
        switch (emailType)
        {
            case EmailTypeFlags.None:           // None
                name = "None";
                break;
            case EmailTypeFlags.Aol:            // AOL (Type=AOL)
                name = "AOL";
                break;
            case EmailTypeFlags.AppleLink:      // APPLELINK (Type=AppleLink)
                name = "APPLELINK";
                break;
            case EmailTypeFlags.AttMail:        // ATTMAIL (Type=ATTMail)
                name = "ATTMAIL";
                break;
            case EmailTypeFlags.Cis:            // CIS (Type=CIS)
                name = "CIS";
                break;
            case EmailTypeFlags.EWorld:         // EWORLD (Type=eWorld)
                name = "EWORLD";
                break;
            case EmailTypeFlags.IbmMail:        // IBMMAIL (Type=IBMMail)
                name = "IBMMAIL";
                break;
            case EmailTypeFlags.Internet:       // INTERNET (Type=Internet)
                name = "INTERNET";
                break;
            case EmailTypeFlags.MciMail:        // MCIMAIL (Type=MCIMail)
                name = "MCIMAIL";
                break;
            case EmailTypeFlags.PowerShare:     // POWERSHARE (Type=PowerShare)
                name = "POWERSHARE";
                break;
            case EmailTypeFlags.Prodigy:        // PRODIGY (Type=Prodigy)
                name = "PRODIGY";
                break;
            case EmailTypeFlags.Pref:           // PREF (Type=Pref)
                name = "PREF";
                break;
            case EmailTypeFlags.Telex:          // TLX (Type=TLX)
                name = "TLX";
                break;
            case EmailTypeFlags.X400:           // X400 (Type=X400)
                name = "X400";
                break;
            case EmailTypeFlags.Im:
                name = "IM";
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(emailType), emailType, null);
        }

        return name;
    }

    internal ContentLine ToPropertyBag()
    {
        var line = new ContentLine();
        line.Name = "EMAIL";
        line.Content = this.emailValue;
        // The TYPE parameter lists every single flag set; with no flag there is no TYPE parameter.
        var typeNames = new System.Collections.Generic.List<string>();
        // Each member other than None whose bits are all set in typeFlags contributes its name, in
        // the order Enum.GetValues returns the members, which is ascending by value.
        foreach (EmailTypeFlags flag in Enum.GetValues(typeof(EmailTypeFlags)))
        {
            if (flag != EmailTypeFlags.None && (this.typeFlags & flag) == flag)
                typeNames.Add(this.FlagToName(flag));
        }
        if (typeNames.Count > 0)
        {
            // Parameters becomes a one-element array with spaces stripped, e.g. Internet | Pref
            // gives TYPE=INTERNET,PREF or TYPE=PREF,INTERNET, depending on the flags' numeric
            // order.
            line.Parameters = new string[] { string.Format("TYPE={0}", string.Join(",", typeNames.ToArray()).Replace(" ", string.Empty)) };
        }

        return line;
    }
}
