/*
 * Converts telephone and email entries between vCard property lines and small objects that hold a
 * value plus a flags enum. Each converting constructor takes the property's encoded value as the
 * number or address. It then collects type words from the parameter values, where a "TYPE=" entry
 * is split on commas and a bare word is taken as is, and ORs in the flag for each word it knows.
 * ToVCardLine goes the other way: it writes a TEL or EMAIL line and turns each single-bit flag
 * that is set and in range into its word for one TYPE parameter. EmailCollection is an ordered
 * list of email entries.
 */
using System;

internal sealed class TelephoneProperty
{
    private string number;

    /// <summary>
    /// Combined type bits. The field starts at the enum's zero default, and the parsing constructor
    /// only ORs bits into it, so an entry with no recognised words stays at zero.
    /// </summary>
    private DisplayFlags2 phoneType;

    /// <summary>
    /// Leaves Number null and no flags set; callers fill both through the properties before calling
    /// ToVCardLine.
    /// </summary>
    public TelephoneProperty()
    {
    }

    /// <summary>
    /// Builds an entry from a parsed TEL property and throws ArgumentNullException when none is
    /// given.
    /// </summary>
    internal TelephoneProperty(VCardProperty telProperty)
    {
        if (telProperty == null)
        {
            throw new System.ArgumentNullException("telProperty");
        }
        // The encoded value is stored unchanged, with no trimming or format check.
        this.Number = telProperty.GetEncodedValue();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        string[] array = telProperty.GetValues();
        for (int i = 0; i < array.Length; i++)
        {
            string value = array[i];
            // Null or empty parameter entries are skipped, so they never reach the switch below.
            if (!string.IsNullOrEmpty(value))
            {
                // Only the start is tested, ignoring case, so "type=work" counts. An entry such as
                // "TYPEX=..." is also treated as a type list.
                if (value.StartsWith("TYPE", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the text after the first '='. Without an '=', IndexOf gives -1 and the
                    // +1 makes the start 0, so "TYPE" on its own stays a single word that matches
                    // no case and is ignored.
                    string typeList = value.Substring(value.IndexOf("=") + 1);
                    // For example, "TYPE=WORK,CELL" gives the words WORK and CELL. A trailing
                    // comma gives an empty word, which the switch also ignores.
                    string[] collection = typeList.Split(new char[]
                    {
                        ','
                    });
                    arrayList.AddRange(collection);
                }
                else
                {
                    // Bare words such as "CELL" count as types on the same footing as words from a
                    // TYPE list.
                    arrayList.Add(value);
                }
            }
        }
        foreach (string type in arrayList)
        {
            // Matching is case-insensitive through ToUpperInvariant, and words not listed here are skipped
            // without error. ORing makes a repeated word such as "WORK,work" harmless.
            switch (type.ToUpperInvariant())
            {
                case "VOICE":
                    this.phoneType |= DisplayFlags2.Voice;
                    break;
                case "PREF":
                    this.phoneType |= DisplayFlags2.Preferred;
                    break;
                case "WORK":
                    this.phoneType |= DisplayFlags2.Work;
                    break;
                case "HOME":
                    this.phoneType |= DisplayFlags2.Home;
                    break;
                case "FAX":
                    this.phoneType |= DisplayFlags2.Fax;
                    break;
                case "MSG":
                    this.phoneType |= DisplayFlags2.Message;
                    break;
                case "CELL":
                    this.phoneType |= DisplayFlags2.Cellular;
                    break;
                case "PAGER":
                    this.phoneType |= DisplayFlags2.Pager;
                    break;
                case "BBS":
                    this.phoneType |= DisplayFlags2.Bbs;
                    break;
                case "MODEM":
                    this.phoneType |= DisplayFlags2.Modem;
                    break;
                case "CAR":
                    this.phoneType |= DisplayFlags2.Car;
                    break;
                case "ISDN":
                    this.phoneType |= DisplayFlags2.Isdn;
                    break;
                case "VIDEO":
                    this.phoneType |= DisplayFlags2.Video;
                    break;
                case "PCS":
                    this.phoneType |= DisplayFlags2.Pcs;
                    break;
            }
        }
    }

    public string Number
    {
        get
        {
            return this.number;
        }
        set
        {
            this.number = value;
        }
    }

    public DisplayFlags2 PhoneType
    {
        get
        {
            return this.phoneType;
        }
        set
        {
            this.phoneType = value;
        }
    }

    /// <summary>
    /// Maps exactly one flag to its vCard word. Combined values and unlisted values fall to default
    /// and throw ArgumentOutOfRangeException. ToVCardLine filters to single bits first, so it only
    /// reaches the listed cases.
    /// </summary>
    internal string PhoneTypeName(DisplayFlags2 type)
    {
        string result;
        switch (type)
        {
            case DisplayFlags2.None:
                result = "None";
                break;
            case DisplayFlags2.Voice:
                result = "VOICE";
                break;
            case DisplayFlags2.Preferred:
                result = "PREF";
                break;
            case DisplayFlags2.Work:
                result = "WORK";
                break;
            case DisplayFlags2.Home:
                result = "HOME";
                break;
            case DisplayFlags2.Fax:
                result = "FAX";
                break;
            case DisplayFlags2.Cellular:
                result = "CELL";
                break;
            case DisplayFlags2.Pager:
                result = "PAGER";
                break;
            case DisplayFlags2.Bbs:
                result = "BBS";
                break;
            case DisplayFlags2.Modem:
                result = "MODEM";
                break;
            case DisplayFlags2.Car:
                result = "CAR";
                break;
            case DisplayFlags2.Isdn:
                result = "ISDN";
                break;
            case DisplayFlags2.Video:
                result = "VIDEO";
                break;
            case DisplayFlags2.Pcs:
                result = "PCS";
                break;
            case DisplayFlags2.Message:
                result = "MSG";
                break;
            default:
                throw new System.ArgumentOutOfRangeException("phoneType", type, null);
        }
        return result;
    }

    /// <summary>
    /// Builds a TEL line from the current Number and PhoneType. The object is not changed.
    /// </summary>
    internal VCardProperty ToVCardLine()
    {
        VCardProperty property = new VCardProperty();
        property.SetName("TEL");
        property.SetEncodedValue(this.number);
        // The TYPE parameter lists every single flag set that falls inside this numeric range. With
        // no flags, the line carries just the number.
        System.Collections.Generic.List<string> typeNames = new System.Collections.Generic.List<string>();
        // Enum.GetValues returns members in ascending numeric order, so the TYPE words come out in
        // bit order, not in the order they were parsed.
        foreach (DisplayFlags2 flag in System.Enum.GetValues(typeof(DisplayFlags2)))
        {
            // Widening to long lets the power-of-two test below work whatever the enum's
            // underlying type is.
            long bits = System.Convert.ToInt64(flag);
            // bits & (bits - 1) is zero only for a single bit, so members that are combinations
            // are skipped. For example, 6 & 5 = 4 is rejected, while 4 & 3 = 0 is kept. Members
            // above Message in value are dropped even when set.
            if (flag > DisplayFlags2.None && flag <= DisplayFlags2.Message && (bits & (bits - 1)) == 0 && (this.phoneType & flag) == flag)
            {
                typeNames.Add(this.PhoneTypeName(flag));
            }
        }
        if (typeNames.Count > 0)
        {
            // All words go into a single parameter value, for example "TYPE=WORK,CELL", not one
            // parameter per word.
            property.SetValues(new string[]
            {
                string.Format("TYPE={0}", string.Join(",", typeNames.ToArray()).Replace(" ", string.Empty))
            });
        }
        return property;
    }
}
/// <summary>
/// Adds nothing to Collection&lt;T&gt;: order is kept, and duplicates and null entries are
/// accepted.
/// </summary>
internal sealed class EmailCollection : System.Collections.ObjectModel.Collection<EmailProperty>
{

    public EmailCollection()
    {
    }
}
/// <summary>
/// Same round trip as the telephone entry, using the EMAIL name and the ItemFlags2 flags.
/// </summary>
internal sealed class EmailProperty
{
    private string address;

    /// <summary>
    /// Combined email type bits, starting at zero; the parsing constructor only ORs bits in.
    /// </summary>
    private ItemFlags2 emailType;

    public EmailProperty()
    {
    }

    /// <summary>
    /// Builds an entry from a parsed EMAIL property and throws ArgumentNullException when none is
    /// given. Parameters are gathered exactly as for telephones.
    /// </summary>
    internal EmailProperty(VCardProperty emailProperty)
    {
        if (emailProperty == null)
        {
            throw new System.ArgumentNullException("emailProperty");
        }
        this.Address = emailProperty.GetEncodedValue();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        string[] array = emailProperty.GetValues();
        for (int i = 0; i < array.Length; i++)
        {
            string value = array[i];
            // Empty entries are dropped; a "TYPE=" entry with no '=' keeps its whole text as one
            // word, which then matches nothing.
            if (!string.IsNullOrEmpty(value))
            {
                if (value.StartsWith("TYPE", System.StringComparison.OrdinalIgnoreCase))
                {
                    string typeList = value.Substring(value.IndexOf("=") + 1);
                    string[] collection = typeList.Split(new char[]
                    {
                        ','
                    });
                    arrayList.AddRange(collection);
                }
                else
                {
                    arrayList.Add(value);
                }
            }
        }
        foreach (string type in arrayList)
        {
            // Case-insensitive. A repeated word only sets the same bit again, and unknown words
            // are skipped silently.
            switch (type.ToUpperInvariant())
            {
                case "INTERNET":
                    this.emailType |= ItemFlags2.Internet;
                    break;
                case "PREF":
                    this.emailType |= ItemFlags2.Preferred;
                    break;
                case "AOL":
                    this.emailType |= ItemFlags2.Aol;
                    break;
                case "APPLELINK":
                    this.emailType |= ItemFlags2.AppleLink;
                    break;
                case "ATTMAIL":
                    this.emailType |= ItemFlags2.AttMail;
                    break;
                case "CIS":
                    this.emailType |= ItemFlags2.CompuServe;
                    break;
                case "EWORLD":
                    this.emailType |= ItemFlags2.EWorld;
                    break;
                case "IBMMAIL":
                    this.emailType |= ItemFlags2.IbmMail;
                    break;
                case "MCIMAIL":
                    this.emailType |= ItemFlags2.McIMail;
                    break;
                case "POWERSHARE":
                    this.emailType |= ItemFlags2.PowerShare;
                    break;
                case "PRODIGY":
                    this.emailType |= ItemFlags2.Prodigy;
                    break;
                // Both spellings set the same bit. EmailTypeName writes it back as "TLX", so an
                // entry read with "TELEX" is written out as "TLX".
                case "TLX":
                case "TELEX":
                    this.emailType |= ItemFlags2.Telex;
                    break;
                case "X400":
                    this.emailType |= ItemFlags2.X400;
                    break;
                case "IM":
                    this.emailType |= ItemFlags2.InstantMessaging;
                    break;
            }
        }
    }

    public string Address
    {
        get
        {
            return this.address;
        }
        set
        {
            this.address = value;
        }
    }

    public ItemFlags2 EmailType
    {
        get
        {
            return this.emailType;
        }
        set
        {
            this.emailType = value;
        }
    }

    /// <summary>
    /// Maps exactly one email flag to its word. Combined or unlisted values throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal string EmailTypeName(ItemFlags2 type)
    {
        string result;
        switch (type)
        {
            case ItemFlags2.None:
                result = "None";
                break;
            case ItemFlags2.Internet:
                result = "INTERNET";
                break;
            case ItemFlags2.Preferred:
                result = "PREF";
                break;
            case ItemFlags2.Aol:
                result = "AOL";
                break;
            case ItemFlags2.AttMail:
                result = "ATTMAIL";
                break;
            case ItemFlags2.CompuServe:
                result = "CIS";
                break;
            case ItemFlags2.EWorld:
                result = "EWORLD";
                break;
            case ItemFlags2.IbmMail:
                result = "IBMMAIL";
                break;
            case ItemFlags2.McIMail:
                result = "MCIMAIL";
                break;
            case ItemFlags2.PowerShare:
                result = "POWERSHARE";
                break;
            case ItemFlags2.Prodigy:
                result = "PRODIGY";
                break;
            case ItemFlags2.Telex:
                result = "TLX";
                break;
            case ItemFlags2.X400:
                result = "X400";
                break;
            case ItemFlags2.InstantMessaging:
                result = "IM";
                break;
            case ItemFlags2.AppleLink:
                result = "APPLELINK";
                break;
            default:
                throw new System.ArgumentOutOfRangeException("emailType", type, null);
        }
        return result;
    }

    /// <summary>
    /// Builds an EMAIL line from the current Address and EmailType without changing either.
    /// </summary>
    internal VCardProperty ToVCardLine()
    {
        VCardProperty property = new VCardProperty();
        property.SetName("EMAIL");
        property.SetEncodedValue(this.address);
        // TYPE lists every single flag set that falls in this range. An entry with no flags produces a
        // bare EMAIL line.
        System.Collections.Generic.List<string> typeNames = new System.Collections.Generic.List<string>();
        // Members come back in ascending numeric order, which fixes the order of the TYPE words.
        foreach (ItemFlags2 flag in System.Enum.GetValues(typeof(ItemFlags2)))
        {
            long bits = System.Convert.ToInt64(flag);
            // Keeps single-bit members only (bits & (bits - 1) == 0). Members above AppleLink in
            // value are left out even when set on the entry.
            if (flag > ItemFlags2.None && flag <= ItemFlags2.AppleLink && (bits & (bits - 1)) == 0 && (this.emailType & flag) == flag)
            {
                typeNames.Add(this.EmailTypeName(flag));
            }
        }
        if (typeNames.Count > 0)
        {
            // Every word shares one comma-separated TYPE value.
            property.SetValues(new string[]
            {
                string.Format("TYPE={0}", string.Join(",", typeNames.ToArray()).Replace(" ", string.Empty))
            });
        }
        return property;
    }
}
