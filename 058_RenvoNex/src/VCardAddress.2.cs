/*
 * Converts two parts of a vCard between content lines and typed objects. Building a MimeKeyInfo
 * from a VCardDocument copies its KEY and CLASS entries and removes them from that document.
 * SaveTo writes them back, so the document lacks those entries in between. VCardAddress reads an
 * ADR content line into seven address fields and a set of delivery-type flags. ToMimeParameter
 * builds an ADR or LABEL line from those fields and flags.
 */
using System;
using RenvoNex.Implementation.Parsing.Mime;
using RenvoNex.Implementation.Parsing.vCard;

#region MimeKeyInfo
internal sealed class MimeKeyInfo
{
    #region Private fields.....
    /// <summary>
    /// The KEY value as read from the document or set through Key. SaveTo writes it back with
    /// Base64 transfer encoding.
    /// </summary>
    string m_key;
    string m_class;
    #endregion


    #region Constructors....

    public MimeKeyInfo()
    {
        //do nothing
    }
    /// <summary>
    /// Each entry is copied, then removed from the passed document, so later code walking that
    /// document no longer sees KEY or CLASS. A missing entry leaves its field null, and SaveTo then
    /// writes nothing for it.
    /// </summary>
    internal MimeKeyInfo(VCardDocument properties)
    {
        if (properties == null) throw new ArgumentNullException("properties");

        if (properties.Contains("KEY"))
        {
            this.m_key = properties["KEY"].Value;
            properties.Remove("KEY");
        }

        if (properties.Contains("CLASS"))
        {
            this.m_class = properties["CLASS"].Value;
            properties.Remove("CLASS");
        }

    }

    #endregion


    #region Internal methods....

    /// <summary>
    /// Writes KEY as a Base64 entry and CLASS as it was read, replacing any already present; a
    /// null or empty value writes nothing.
    /// </summary>
    internal void SaveTo(VCardDocument properties)
    {
        if (properties == null) throw new ArgumentNullException("properties");

        if (!string.IsNullOrEmpty(this.m_key))
        {
            ContentLine property = new ContentLine();
            property.Name = "KEY";
            property.TransferEncoding = ContentTransferEncoding.Base64;
            property.Value = this.m_key;
            properties["KEY"] = property;
        }

        if (!string.IsNullOrEmpty(this.m_class))
        {
            ContentLine classProperty = new ContentLine();
            classProperty.Name = "CLASS";
            classProperty.Value = this.m_class;
            properties["CLASS"] = classProperty;
        }
    }

    #endregion

    #region Properties.....


    #region Property Key...


    public string Key
    {
        get
        {
            return this.m_key;
        }
        set
        {
            this.m_key = value;
        }
    }

    #endregion

    #region Property ClassName....

    public string ClassName
    {
        get
        {
            return this.m_class;
        }
        // SaveTo writes a non-empty class name back as the CLASS entry.
        set
        {
            this.m_class = value;
        }
    }

    #endregion


    #endregion

   
}
#endregion

#region VCardAddress
/// <summary>
/// Holds one delivery address. Its fields are in ADR order: PO box, extended address, street,
/// locality, region, postal code and country. It also holds the combined delivery-type flags.
/// </summary>
internal sealed class VCardAddress
{
    #region Private fields...
    string m_pOBOX;
    string m_eXTEND;
    string m_sTREET;
    string m_lOCALITY;
    string m_rEGION;
    string m_pOSTALCODE;
    string m_cOUNTRY;
    /// <summary>
    /// Flags from every TYPE name on the line are ORed in here by the constructor. ToMimeParameter
    /// reads them back as TYPE names.
    /// </summary>
    VCardDeliveryAddressType m_type = VCardDeliveryAddressType.None;
    #endregion

    #region Constructors.....

    public VCardAddress()
    { 
        //do nothing
    }
    /// <summary>
    /// Fields are filled by position in the split value. If the value has fewer than seven parts,
    /// the trailing fields stay null; parts after the seventh are ignored.
    /// </summary>
    internal VCardAddress(ContentLine adrProperty)
    {
        if (adrProperty == null)
            throw new ArgumentNullException("adrProperty");

        string[] propertyValues = ContentLine.SplitSemicolons(adrProperty.Value);

        if (propertyValues.Length > 0)
            this.m_pOBOX = propertyValues[0];
        if (propertyValues.Length > 1)
            this.m_eXTEND = propertyValues[1];
        if (propertyValues.Length > 2)
            this.m_sTREET = propertyValues[2];
        if (propertyValues.Length > 3)
            this.m_lOCALITY = propertyValues[3];
        if (propertyValues.Length > 4)
            this.m_rEGION = propertyValues[4];
        if (propertyValues.Length > 5)
            this.m_pOSTALCODE = propertyValues[5];
        if (propertyValues.Length > 6)
            this.m_cOUNTRY = propertyValues[6];

        // A parameter may be "TYPE=HOME,WORK" or a bare name such as "HOME". Both forms are
        // reduced to a list of names and ORed into m_type.
        if (adrProperty.Parameters != null)
        {
            string[] parameterValues = adrProperty.Parameters;
            foreach (string parameter in parameterValues)
            {
                if (string.IsNullOrEmpty(parameter))
                    continue;

                string[] subTypes;
                if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    // Everything after the first '=' is kept. If there is no '=', IndexOf gives
                    // -1, so the whole parameter is kept and falls to the default case.
                    string subType = parameter.Substring(parameter.IndexOf("=") + 1);
                    subTypes = subType.Split(',');
                }
                else
                    subTypes = new string[] { parameter };

                foreach (string s in subTypes)
                {
                    #region Parse the type...
                    VCardDeliveryAddressType type;
                    // Name matching ignores case, so "home" and "Home" both become HOME. Any
                    // unknown name maps to None.
                    switch (s.ToUpperInvariant())
                    {
                        case "DOM": type = VCardDeliveryAddressType.DOM; break;
                        case "INTL": type = VCardDeliveryAddressType.INTL; break;
                        case "POSTAL": type = VCardDeliveryAddressType.POSTAL; break;
                        case "PARCEL": type = VCardDeliveryAddressType.PARCEL; break;
                        case "HOME": type = VCardDeliveryAddressType.HOME; break;
                        case "WORK": type = VCardDeliveryAddressType.WORK; break;
                        case "PREF": type = VCardDeliveryAddressType.PREF; break;
                        default: type = VCardDeliveryAddressType.None; break;
                    }
                    #endregion

                    this.m_type |= type;
                }

            }

        }
    }
    #endregion

    #region Properties....

    #region Property PoBox...

    public string PoBox
    {
        get
        {
            return this.m_pOBOX;
        }
        set
        {
            this.m_pOBOX = value;
        }
    }

    #endregion

    #region Property ExtendedAddress...

    public string ExtendedAddress
    {
        get
        {
            return this.m_eXTEND;
        }
        set
        {
            this.m_eXTEND = value;
        }
    }

    #endregion

    #region Property Street...

    public string Street
    {
        get
        {
            return this.m_sTREET;
        }
        set
        {
            this.m_sTREET = value;
        }
    }

    #endregion

    #region Property Locality...

    public string Locality
    {
        get
        {
            return this.m_lOCALITY;
        }
        set
        {
            this.m_lOCALITY = value;
        }
    }

    #endregion

    #region Property Region...

    public string Region
    {
        get
        {
            return this.m_rEGION;
        }
        set
        {
            this.m_rEGION = value;
        }
    }

    #endregion

    #region Property PostalCode...

    public string PostalCode
    {
        get
        {
            return this.m_pOSTALCODE;
        }
        set
        {
            this.m_pOSTALCODE = value;
        }
    }

    #endregion

    #region Property Country...

    public string Country
    {
        get
        {
            return this.m_cOUNTRY;
        }
        set
        {
            this.m_cOUNTRY = value;
        }
    }

    #endregion

    #region Property AddressType...

    public VCardDeliveryAddressType AddressType
    {
        get
        {
            return this.m_type;
        }
        set
        {
            this.m_type = value;
        }
    }

    #endregion

    #endregion

    #region Internal methods....

    /// <summary>
    /// Returns the name of a single flag value. A value that matches no case, such as a combination
    /// of flags, gives the empty string.
    /// </summary>
    internal string GetAddressTypeName( VCardDeliveryAddressType type )
    {
        string retString = string.Empty;
        switch( type )
        {
            case VCardDeliveryAddressType.None:
                retString = "None";
                break;
            case VCardDeliveryAddressType.HOME:
                retString = "HOME";
                break;
            case VCardDeliveryAddressType.WORK:
                retString = "WORK";
                break;
            case VCardDeliveryAddressType.POSTAL:
                retString = "POSTAL";
                break;
            case VCardDeliveryAddressType.PARCEL:
                retString = "PARCEL";
                break;
            case VCardDeliveryAddressType.DOM:
                retString = "DOM";
                break;
            case VCardDeliveryAddressType.INTL:
                retString = "INTL";
                break;
            case VCardDeliveryAddressType.PREF:
                retString = "PREF";
                break;
        }

        return retString;
    }

    /// <summary>
    /// With isPref the line is named LABEL and marked quoted-printable; otherwise it is named ADR.
    /// The seven-part value is built the same way in both cases.
    /// </summary>
    internal ContentLine ToMimeParameter( bool isPref )
    {
        ContentLine adrProperty = new ContentLine();

        if( isPref )
        {
            adrProperty.Name = "LABEL";
            adrProperty.TransferEncoding = ContentTransferEncoding.QuotedPrintable;
        }
        else
            adrProperty.Name = "ADR";

        string[] values = new string[]{ this.m_pOBOX, this.m_eXTEND, this.m_sTREET, this.m_lOCALITY, 
            this.m_rEGION, this.m_pOSTALCODE, this.m_cOUNTRY };
        // The fields are joined in the same order the constructor reads them, so each field keeps
        // its position when a parsed address is written back.
        adrProperty.Value = ContentLine.JoinSemicolons( values );

        // The TYPE parameter is added only when the flag value is between 1 and 64; a combined
        // value in that range is written as a comma-separated list of its type names.
        if( (int)this.m_type > 0 && (int)this.m_type <= 64 )
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            // Names are emitted in this fixed order, whatever order they were read in. When the
            // range check passes, a line read as TYPE=HOME,PREF is written back as TYPE=PREF,HOME.
            foreach( VCardDeliveryAddressType flag in new VCardDeliveryAddressType[]{ VCardDeliveryAddressType.PREF, VCardDeliveryAddressType.WORK,
                VCardDeliveryAddressType.HOME, VCardDeliveryAddressType.POSTAL, VCardDeliveryAddressType.DOM, VCardDeliveryAddressType.INTL, VCardDeliveryAddressType.PARCEL } )
            {
                if( (this.m_type & flag) == flag )
                    names.Add( this.GetAddressTypeName( flag ) );
            }
            // All matched names go into one comma-joined TYPE parameter, the form the constructor
            // splits on commas when reading. This replaces any parameters set on the new line.
            adrProperty.Parameters = new string[]{ string.Format( "TYPE={0}", string.Join( ",", names.ToArray() ).Replace( " ", string.Empty ) ) };
        }

        return adrProperty;
    }
    #endregion
}
#endregion
