using System;
using RenvoNex.Implementation.Parsing.vCard;

/// <summary>
/// Represents an email address of a vCard.
/// </summary>
internal sealed class VCardEmail
{
    #region Properties and indexers

    private string emailAddress;

    private VCardEmailType emailType;

    /// <summary>
    /// Represents the email address for electronic mail communication with the object the vCard represents.
    /// </summary>
    public string EmailAddress
    {
        get { return this.emailAddress; }
        set { this.emailAddress = value; }
    }

    /// <summary>
    /// Gets the email type for electronic mail communication.
    /// </summary>
    public VCardEmailType EmailType
    {
        get { return this.emailType; }
        set { this.emailType = value; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="VCardEmail"/> class.
    /// </summary>
    public VCardEmail() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="VCardEmail"/> class based on the given <paramref name="emailProperty"/>.
    /// </summary>
    /// <param name="emailProperty">The <see cref="ContentLine"/> containing the data to get the email address from.</param>
    internal VCardEmail(ContentLine emailProperty)
    {
        // A null line is rejected up front, so the parsing below can assume a line is present.
        if (emailProperty == null)
            throw new ArgumentNullException("emailProperty");

        // The raw line value is kept as the address, with no trimming or validation.
        this.EmailAddress = emailProperty.Value;
        // This collects every type token, whether it came from a TYPE= list or stood alone as a
        // bare parameter.
        var parametersList = new System.Collections.ArrayList();
        foreach (string parameter in emailProperty.Parameters)
        {
            // Empty or null parameter entries are skipped without error.
            if (string.IsNullOrEmpty(parameter) == false)
            {
                // The prefix test ignores case. "TYPE=INTERNET,PREF" yields the tokens "INTERNET"
                // and "PREF".
                if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    // If there is no '=', IndexOf returns -1 and Substring(0) keeps the whole
                    // parameter, so "TYPE" alone becomes the token "TYPE". That token matches no
                    // case below and is ignored.
                    parametersList.AddRange(parameter.Substring(parameter.IndexOf("=") + 1).Split(','));
                    continue;
                }
                // A bare parameter such as "INTERNET" is taken as a type token directly.
                parametersList.Add(parameter);
            }
        }

        // Tokens are OR-ed into EmailType, so several kinds combine into one flag value. A
        // repeated token has no extra effect.
        foreach (string parameter in parametersList)
        {
            // Tokens are upper-cased with the invariant culture before matching. Any token not
            // listed here is dropped silently.
            switch (parameter.ToUpperInvariant())
            {
                case "INTERNET":
                    this.EmailType |= VCardEmailType.INTERNET;
                    break;
                case "PREF":
                    this.EmailType |= VCardEmailType.PREF;
                    break;
                case "AOL":
                    this.EmailType |= VCardEmailType.AOL;
                    break;
                case "APPLELINK":
                    this.EmailType |= VCardEmailType.APPLELINK;
                    break;
                case "ATTMAIL":
                    this.EmailType |= VCardEmailType.ATTMAIL;
                    break;
                case "CIS":
                    this.EmailType |= VCardEmailType.CIS;
                    break;
                case "EWORLD":
                    this.EmailType |= VCardEmailType.EWORLD;
                    break;
                case "IBMMAIL":
                    this.EmailType |= VCardEmailType.IBMMAIL;
                    break;
                case "MCIMAIL":
                    this.EmailType |= VCardEmailType.MCIMAIL;
                    break;
                case "POWERSHARE":
                    this.EmailType |= VCardEmailType.POWERSHARE;
                    break;
                case "PRODIGY":
                    this.EmailType |= VCardEmailType.PRODIGY;
                    break;
                case "TLX":
                    this.EmailType |= VCardEmailType.TLX;
                    break;
                // "TELEX" is an alias that sets the same flag as "TLX". Writing the entry back
                // therefore names it "TLX", never "TELEX".
                case "TELEX":
                    this.EmailType |= VCardEmailType.TLX;
                    break;
                case "X400":
                    this.EmailType |= VCardEmailType.X400;
                    break;
                case "IM":
                    this.EmailType |= VCardEmailType.IM;
                    break;
            }
        }
    }

    #endregion

    #region Methods

    #region GetEmailTypeName
    /// <summary>
    /// Gets the name of the given email type.
    /// </summary>
    /// <param name="emailType">The emailType.</param>
    /// <returns>The name of the email type.</returns>
    internal string GetEmailTypeName(VCardEmailType emailType)
    {
        string emailTypeString = string.Empty;

        // Only an exact single member or None has a name. A combined value such as INTERNET | PREF
        // reaches the default branch and throws ArgumentOutOfRangeException.
        switch (emailType)
        {
            case VCardEmailType.None:
                emailTypeString = "None";
                break;
            case VCardEmailType.INTERNET:
                emailTypeString = "INTERNET";
                break;
            case VCardEmailType.PREF:
                emailTypeString = "PREF";
                break;
            case VCardEmailType.AOL:
                emailTypeString = "AOL";
                break;
            case VCardEmailType.APPLELINK:
                emailTypeString = "APPLELINK";
                break;
            case VCardEmailType.ATTMAIL:
                emailTypeString = "ATTMAIL";
                break;
            case VCardEmailType.CIS:
                emailTypeString = "CIS";
                break;
            case VCardEmailType.EWORLD:
                emailTypeString = "EWORLD";
                break;
            case VCardEmailType.IBMMAIL:
                emailTypeString = "IBMMAIL";
                break;
            case VCardEmailType.MCIMAIL:
                emailTypeString = "MCIMAIL";
                break;
            case VCardEmailType.POWERSHARE:
                emailTypeString = "POWERSHARE";
                break;
            case VCardEmailType.PRODIGY:
                emailTypeString = "PRODIGY";
                break;
            case VCardEmailType.TLX:
                emailTypeString = "TLX";
                break;
            case VCardEmailType.X400:
                emailTypeString = "X400";
                break;
            case VCardEmailType.IM:
                emailTypeString = "IM";
                break;
            default:
                throw new ArgumentOutOfRangeException("emailType", emailType, null);
        }
        return emailTypeString;
    }
    #endregion

    #region ToContentLine
    /// <summary>
    /// Creates a <see cref="ContentLine"/> based on the current instance.
    /// </summary>
    /// <returns>The <see cref="ContentLine"/> representing the current instance.</returns>
    internal ContentLine ToContentLine()
    {
        // The line is always named EMAIL and always carries the address, whatever the type.
        var emailProperty = new ContentLine();
        emailProperty.Name = "EMAIL";
        emailProperty.Value = this.EmailAddress;

        // A TYPE parameter lists every single type set in emailType. Otherwise the line carries no
        // parameters.
        var typeNames = new System.Collections.Generic.List<string>();
        foreach (VCardEmailType type in Enum.GetValues(typeof(VCardEmailType)))
        {
            if (type != VCardEmailType.None && (this.emailType & type) == type)
                typeNames.Add(this.GetEmailTypeName(type));
        }
        if (typeNames.Count > 0)
        {
            // Any spaces are stripped from the formatted parameter. For INTERNET this gives
            // "TYPE=INTERNET".
            emailProperty.Parameters = new String[] { String.Format("TYPE={0}", String.Join(",", typeNames.ToArray())).Replace(" ", String.Empty) };
        }
        return emailProperty;
    }
    #endregion

    #endregion

}
