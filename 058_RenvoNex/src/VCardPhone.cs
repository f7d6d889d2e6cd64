/*
 * Holds one vCard telephone number with its type flags and converts between it and a TEL
 * ContentLine. The ContentLine constructor takes the line's value as the number and folds both
 * TYPE lists and bare parameters into VCardPhoneType flags. ToContentLine goes the other way: it
 * spells out each set flag with GetPhoneTypeName and joins the names into a single TYPE parameter.
 */
using System;
using RenvoNex.Implementation.Parsing.vCard;

/// <summary>
/// Represents a telephone of a vCard.
/// </summary>
internal sealed class VCardPhone
{
    #region Properties and indexers

    private string phoneNumber;

    /// <summary>
    /// A bit set: several VCardPhoneType flags can be set at once. The parameterless constructor
    /// leaves this at the enum's default value.
    /// </summary>
    private VCardPhoneType phoneType;

    /// <summary>
    /// Represents the telephone number for telephony communication with the object the vCard represents.
    /// </summary>
    public string PhoneNumber
    {
        get { return this.phoneNumber; }
        set { this.phoneNumber = value; }
    }

    /// <summary>
    /// Get the phone type for telephony communication.
    /// </summary>
    public VCardPhoneType PhoneType
    {
        get { return this.phoneType; }
        set { this.phoneType = value; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="VCardPhone"/> class.
    /// </summary>
    public VCardPhone() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="VCardPhone"/> class based on the given <paramref name="telProperty"/>.
    /// </summary>
    /// <param name="telProperty">The <see cref="ContentLine"/> containing the data to get the telephone from.</param>
    internal VCardPhone(ContentLine telProperty)
    {
        // A null line is rejected before anything is read.
        if (telProperty == null)
            throw new ArgumentNullException("telProperty");

        this.PhoneNumber = telProperty.Value;
        // Collects every type token before any flag is set, so both parameter styles go through
        // the same matching step below.
        var parametersList = new System.Collections.ArrayList();
        foreach (string parameter in telProperty.Parameters)
        {
            // Null or empty parameters are skipped, so they never reach the switch.
            if (string.IsNullOrEmpty(parameter) == false)
            {
                // The match is case-insensitive, so "type=..." is handled too. Example:
                // "TYPE=work,cell" becomes the tokens "work" and "cell".
                if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the text after the first '='. With no '=', IndexOf gives -1, so the
                    // whole parameter is split instead.
                    parametersList.AddRange(parameter.Substring(parameter.IndexOf("=") + 1).Split(','));
                    continue;
                }
                // A parameter without a TYPE prefix, such as a bare "HOME", counts as a single
                // token.
                parametersList.Add(parameter);
            }
        }

        // Flags are combined with |=, so a token that repeats, like "WORK" given twice, changes
        // nothing.
        foreach (string parameter in parametersList)
        {
            // Tokens are upper-cased with the invariant culture before matching. Any token not
            // listed here is dropped silently.
            switch (parameter.ToUpperInvariant())
            {
                case "VOICE":
                    this.PhoneType |= VCardPhoneType.VOICE;
                    break;
                case "PREF":
                    this.PhoneType |= VCardPhoneType.PREF;
                    break;
                case "WORK":
                    this.PhoneType |= VCardPhoneType.WORK;
                    break;
                case "HOME":
                    this.PhoneType |= VCardPhoneType.HOME;
                    break;
                case "FAX":
                    this.PhoneType |= VCardPhoneType.FAX;
                    break;
                case "MSG":
                    this.PhoneType |= VCardPhoneType.MSG;
                    break;
                case "CELL":
                    this.PhoneType |= VCardPhoneType.CELL;
                    break;
                case "PAGER":
                    this.PhoneType |= VCardPhoneType.PAGER;
                    break;
                case "BBS":
                    this.PhoneType |= VCardPhoneType.BBS;
                    break;
                case "MODEM":
                    this.PhoneType |= VCardPhoneType.MODEM;
                    break;
                case "CAR":
                    this.PhoneType |= VCardPhoneType.CAR;
                    break;
                case "ISDN":
                    this.PhoneType |= VCardPhoneType.ISDN;
                    break;
                case "VIDEO":
                    this.PhoneType |= VCardPhoneType.VIDEO;
                    break;
                case "PCS":
                    this.PhoneType |= VCardPhoneType.PCS;
                    break;
            }
        }
    }

    #endregion

    #region Methods

    #region GetPhoneTypeName
    /// <summary>
    /// Gets the name of the given phone type.
    /// </summary>
    /// <param name="phoneType">The phoneType.</param>
    /// <returns>The name of the phone type.</returns>
    internal string GetPhoneTypeName(VCardPhoneType phoneType)
    {
        string phoneTypeString = string.Empty;

        // Matches one exact enum value. A combined value such as WORK|CELL matches no case and
        // falls through to default.
        switch (phoneType)
        {
            case VCardPhoneType.None:
                phoneTypeString = "None";
                break;
            case VCardPhoneType.VOICE:
               phoneTypeString =  "VOICE";
               break;
            case VCardPhoneType.PREF:
                 phoneTypeString = "PREF";
                break;
            case VCardPhoneType.WORK:
                phoneTypeString = "WORK";
                break;
            case VCardPhoneType.HOME:
                phoneTypeString = "HOME";
                break;
            case VCardPhoneType.FAX:
                 phoneTypeString = "FAX";
                break;
            case VCardPhoneType.MSG:
                phoneTypeString = "MSG";
                break;
            case VCardPhoneType.CELL:
                phoneTypeString = "CELL";
                break;
            case VCardPhoneType.PAGER:
               phoneTypeString =  "PAGER";
                break;
            case VCardPhoneType.BBS:
                phoneTypeString = "BBS";
                break;
            case VCardPhoneType.MODEM:
                phoneTypeString = "MODEM";
                break;
            case VCardPhoneType.CAR:
                phoneTypeString =  "CAR";
                break;
            case VCardPhoneType.ISDN:
                phoneTypeString =  "ISDN";
                break;
            case VCardPhoneType.VIDEO:
                phoneTypeString = "VIDEO";
                break;
            case VCardPhoneType.PCS:
                phoneTypeString = "PCS";
                break;
            // Any value not listed above, including every combination of flags, throws instead of
            // returning a name.
            default:
                throw new ArgumentOutOfRangeException("phoneType", phoneType, null);
        }
        return phoneTypeString;
    }
    #endregion

    #region ToContentLine
    /// <summary>
    /// Creates a <see cref="ContentLine"/> based on the current instance.
    /// </summary>
    /// <returns>The <see cref="ContentLine"/> representing the current instance.</returns>
    internal ContentLine ToContentLine()
    {
        var telProperty = new ContentLine();
        telProperty.Name = "TEL";
        telProperty.Value = this.PhoneNumber;
        // Compares the whole combined value by its number, not flag by flag. If it falls outside
        // this range, no TYPE parameter is written, and Parameters stays as the new ContentLine
        // left it.
        if (this.phoneType > VCardPhoneType.None && this.phoneType <= VCardPhoneType.MSG)
        {
            var typeNames = new System.Collections.Generic.List<string>();
            // Enum.GetValues returns values in ascending numeric order, so the names come out in
            // that order.
            foreach (VCardPhoneType type in Enum.GetValues(typeof(VCardPhoneType)))
            {
                // Keeps only single defined flags that are fully set. Skipping None keeps "None"
                // out of the list.
                if (type != VCardPhoneType.None && (this.phoneType & type) == type)
                    typeNames.Add(this.GetPhoneTypeName(type));
            }
            // Example: with the HOME and VOICE flags set, this builds one parameter such as
            // "TYPE=VOICE,HOME", with the names in enum order. Any spaces are then removed.
            telProperty.Parameters = new String[] { String.Format("TYPE={0}", String.Join(",", typeNames.ToArray())).Replace(" ", String.Empty) };
        }
        return telProperty;
    }
    #endregion

    #endregion

}
