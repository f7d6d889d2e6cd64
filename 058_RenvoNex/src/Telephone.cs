/*
 * Models a telephone entry: a number plus a set of type flags, read from and written back to a TEL
 * content line. The ContentLine constructor takes the number from the line's content. It then ORs
 * one ExtendedFlags value into the set for each recognised type name among the parameters.
 * ToProperty reverses this, building a TEL line whose TYPE parameter lists the names GetTypeName
 * gives for the set flags.
 */
using System;

internal sealed class Telephone
{
    /// <summary>
    /// Holds the phone number itself; GetNumber and SetNumber read and write it.
    /// </summary>
    private string name;
    /// <summary>
    /// Bitwise union of the phone's types; it is None when no type was recognised.
    /// </summary>
    private ExtendedFlags description;

    public Telephone()
    {
    }

    /// <summary>
    /// A null line throws ArgumentNullException before any field is set.
    /// </summary>
    internal Telephone(ContentLine telProperty)
    {
        if (telProperty == null)
        {
            throw new ArgumentNullException("telProperty");
        }

        this.SetNumber(telProperty.Content());

        System.Collections.ArrayList types = new System.Collections.ArrayList();
        string[] parameterArray = telProperty.Parameters();

        for (int i = 0; i < parameterArray.Length; i++)
        {
            string param = parameterArray[i];

            if (string.IsNullOrEmpty(param))
            {
                continue;
            }

            // A parameter that begins with TYPE, in any case, contributes every comma-separated
            // value after its first '='; for TYPE=work,voice that means work and voice. Without an
            // '=', IndexOf returns -1, so the whole parameter is kept and later matches no case.
            // Any other non-empty parameter, such as a bare PREF, is itself taken as a type name.
            if (param.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                string rawParam = param.Substring(param.IndexOf("=") + 1);
                char[] charArray = new char[] { ',' };

                string[] typesArray = rawParam.Split(charArray);
                types.AddRange(typesArray);
            }
            else
            {
                types.Add(param);
            }
        }

        // Names are upper-cased before matching, so work and WORK give the same flag. Unknown or
        // empty names are ignored, and repeats are harmless because the flags are ORed. For
        // parameters TYPE=work,voice and PREF, the result is Work, Voice and Pref together.
        foreach (string singleType in types)
        {
            string type = singleType.ToUpperInvariant();

            switch (type)
            {
                // VOICE
                case "VOICE":
                    {
                        this.description |= ExtendedFlags.Voice;
                        break;
                    }

                // PREF
                case "PREF":
                    {
                        this.description |= ExtendedFlags.Pref;
                        break;
                    }

                // WORK
                case "WORK":
                    {
                        this.description |= ExtendedFlags.Work;
                        break;
                    }

                // HOME
                case "HOME":
                    {
                        this.description |= ExtendedFlags.Home;
                        break;
                    }

                // FAX
                case "FAX":
                    {
                        this.description |= ExtendedFlags.Fax;
                        break;
                    }

                // MSG
                case "MSG":
                    {
                        this.description |= ExtendedFlags.Msg;
                        break;
                    }

                // CELL
                case "CELL":
                    {
                        this.description |= ExtendedFlags.Cell;
                        break;
                    }

                // PAGER
                case "PAGER":
                    {
                        this.description |= ExtendedFlags.Pager;
                        break;
                    }

                // BBS
                case "BBS":
                    {
                        this.description |= ExtendedFlags.Bbs;
                        break;
                    }

                // MODEM
                case "MODEM":
                    {
                        this.description |= ExtendedFlags.Modem;
                        break;
                    }

                // CAR
                case "CAR":
                    {
                        this.description |= ExtendedFlags.Car;
                        break;
                    }

                // ISDN
                case "ISDN":
                    {
                        this.description |= ExtendedFlags.Isdn;
                        break;
                    }

                // VIDEO
                case "VIDEO":
                    {
                        this.description |= ExtendedFlags.Video;
                        break;
                    }

                // PCS
                case "PCS":
                    {
                        this.description |= ExtendedFlags.Pcs;
                        break;
                    }
            }
        }
    }

    public string GetNumber()
    {
        return this.name;
    }

    public void SetNumber(string value)
    {
        this.name = value;
    }

    public ExtendedFlags GetTypes()
    {
        return this.description;
    }

    public void SetTypes(ExtendedFlags value)
    {
        this.description = value;
    }

    /// <summary>
    /// Maps a single flag to its upper-case name, and None maps to "None". Any value that matches
    /// none of the cases, including a combination of flags equal to no member, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal string GetTypeName(ExtendedFlags phoneType)
    {
        string phoneString = string.Empty;

        switch (phoneType)
        {
            case ExtendedFlags.None:
                phoneString = "None";
                break;

            case ExtendedFlags.Voice:
                phoneString = "VOICE";
                break;

            case ExtendedFlags.Pref:
                phoneString = "PREF";
                break;

            case ExtendedFlags.Work:
                phoneString = "WORK";
                break;

            case ExtendedFlags.Home:
                phoneString = "HOME";
                break;

            case ExtendedFlags.Fax:
                phoneString = "FAX";
                break;

            case ExtendedFlags.Msg:
                phoneString = "MSG";
                break;

            case ExtendedFlags.Cell:
                phoneString = "CELL";
                break;

            case ExtendedFlags.Pager:
                phoneString = "PAGER";
                break;

            case ExtendedFlags.Bbs:
                phoneString = "BBS";
                break;

            case ExtendedFlags.Modem:
                phoneString = "MODEM";
                break;

            case ExtendedFlags.Car:
                phoneString = "CAR";
                break;

            case ExtendedFlags.Isdn:
                phoneString = "ISDN";
                break;

            case ExtendedFlags.Video:
                phoneString = "VIDEO";
                break;

            case ExtendedFlags.Pcs:
                phoneString = "PCS";
                break;

            default:
                throw new ArgumentOutOfRangeException("phoneType", phoneType, null);
        }

        return phoneString;
    }

    internal ContentLine ToProperty()
    {
        ContentLine property = new ContentLine();
        property.Name("TEL");
        property.Content(this.name);

        // The TYPE parameter is written only when the flags lie numerically above None and at or
        // below Msg; otherwise the line carries the number alone.
        if (this.description > ExtendedFlags.None && this.description <= ExtendedFlags.Msg)
        {
            System.Collections.ArrayList typeNames = new System.Collections.ArrayList();
            // Each non-None member fully contained in the set adds its name, in the order
            // Enum.GetValues returns them, which is by underlying value. The names are joined with
            // commas into a single TYPE=... parameter.
            foreach (ExtendedFlags flag in Enum.GetValues(typeof(ExtendedFlags)))
            {
                if (flag != ExtendedFlags.None && (this.description & flag) == flag)
                {
                    typeNames.Add(this.GetTypeName(flag).Replace(" ", string.Empty));
                }
            }

            property.Parameters(new string[] { string.Format("TYPE={0}", string.Join(",", (string[])typeNames.ToArray(typeof(string))))});
        }

        return property;
    }
}
