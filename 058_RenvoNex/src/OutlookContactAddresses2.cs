/*
 * Collects a contact's business, home and other postal addresses from four sources and writes them
 * back out as vCard ADR and LABEL lines. The sources are an Outlook message read by property tag,
 * a PropertyBag2, an EWS Contact and a vCard document. Each constructor first gives every slot an
 * address object, copies in whatever fields its source holds, then marks the mailing address from
 * the source's indicator. In the MAPI, PropertyBag2 and vCard paths that indicator maps 1 to home,
 * 2 to work and 3 to other. The getter and setter pairs expose the three slots directly, and
 * WriteVCardAddresses serialises whatever they hold when it is called.
 */
using System;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Implementation.Webservice.Reference;

/// <summary>
/// Holds three address slots; the object returned by a getter is the stored instance itself, so
/// changes made through it show up in later vCard output.
/// </summary>
internal sealed class OutlookContactAddresses2
{
    /// <summary>
    /// Fixed property tags read only by the PropertyBag2 constructor; the OutlookMessage
    /// constructor resolves its named tags through the message instead, and both also use
    /// ConstantHolder tags for some home and other fields.
    /// </summary>
    private const long WorkAddressCityTag = 0x8046001EL;
    private const long WorkAddressTag = 0x801B001EL;
    private const long WorkAddressCountryTag = 0x8049001EL;
    private const long WorkAddressCountryCodeTag = 0x80DB001EL;
    private const long WorkAddressPostalCodeTag = 0x8048001EL;
    private const long WorkAddressStateTag = 0x8047001EL;
    private const long WorkAddressStreetTag = 0x8045001EL;
    private const long HomeAddressTag = 0x801A001EL;
    private const long HomeAddressCountryCodeTag = 0x80DA001EL;
    private const long OtherAddressTag = 0x801C001EL;
    private const long OtherAddressCountryCodeTag = 0x80DC001EL;
    private const long PostalAddressIdTag = 0x80220003L;

    /// <summary>
    /// These fields start non-null in every constructor, but the setters accept null, which
    /// WriteVCardAddresses handles by skipping that slot.
    /// </summary>
    private OutlookContactAddress WorkAddress;
    private OutlookContactAddress HomeAddress;
    private OutlookContactAddress OtherAddress;

    /// <summary>
    /// Creates three address objects with nothing copied into them, so each slot can be filled
    /// later through the setters.
    /// </summary>
    public OutlookContactAddresses2()
    {
        WorkAddress = new OutlookContactAddress();
        HomeAddress = new OutlookContactAddress();
        OtherAddress = new OutlookContactAddress();
    }

    /// <summary>
    /// Resolves named property IDs to message-specific tags with GetNamedPropertyTag before each
    /// ReadAuto, because those IDs have no fixed tag the way the ConstantHolder ones do.
    /// </summary>
    internal OutlookContactAddresses2(OutlookMessage readBuffer)
    {
        WorkAddress = new OutlookContactAddress
        {
            City = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressCity)),
            Address = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddress)),
            Country = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressCountry)),
            CountryCode = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressCountryCode)),
            PostalCode = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressPostalCode)),
            StateOrProvince = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressState)),
            Street = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.WorkAddressStreet))
        };

        // Home and other addresses mix both kinds of tag: Address and CountryCode go through
        // named-property lookup, while the remaining fields use ConstantHolder tags directly.
        HomeAddress = new OutlookContactAddress
        {
            City = readBuffer.ReadAuto(ConstantHolder.HomeAddressCity),
            Address = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.HomeAddress)),
            Country = readBuffer.ReadAuto(ConstantHolder.HomeAddressCountry),
            CountryCode = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.HomeAddressCountryCode)),
            PostalCode = readBuffer.ReadAuto(ConstantHolder.HomeAddressPostalCode),
            StateOrProvince = readBuffer.ReadAuto(ConstantHolder.HomeAddressStateOrProvince),
            Street = readBuffer.ReadAuto(ConstantHolder.HomeAddressStreet)
        };

        OtherAddress = new OutlookContactAddress
        {
            City = readBuffer.ReadAuto(ConstantHolder.OtherAddressCity),
            Address = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.OtherAddress)),
            Country = readBuffer.ReadAuto(ConstantHolder.OtherAddressCountry),
            CountryCode = readBuffer.ReadAuto(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.OtherAddressCountryCode)),
            PostalCode = readBuffer.ReadAuto(ConstantHolder.OtherAddressPostalCode),
            StateOrProvince = readBuffer.ReadAuto(ConstantHolder.OtherAddressStateOrProvince),
            Street = readBuffer.ReadAuto(ConstantHolder.OtherAddressStreet)
        };

        // Starts at 0, which matches no case, so no slot is marked as mailing address unless the
        // read stores 1, 2 or 3.
        int addressType = 0;
        readBuffer.TryReadInt(readBuffer.GetNamedPropertyTag(OutlookNamedPropertyId.PostalAddressId), ref addressType);

        // Only one slot can be marked here, since a single integer picks it; for example a stored
        // 2 marks only WorkAddress.
        switch (addressType)
        {
            case 2: WorkAddress.IsMailingAddress = true; break;
            case 1: HomeAddress.IsMailingAddress = true; break;
            case 3: OtherAddress.IsMailingAddress = true; break;
            default: break;
        }
    }

    /// <summary>
    /// Copies a field only when its tag is present, so an absent property leaves that field as a
    /// new OutlookContactAddress holds it rather than storing an empty string.
    /// </summary>
    public OutlookContactAddresses2(PropertyBag2 properties)
    {
        WorkAddress = new OutlookContactAddress();
        // Each present value is turned into text with ToString, whatever type the bag holds for
        // that tag.
        if (properties.HasProperty(WorkAddressCityTag)) {
            WorkAddress.City = properties.GetProperty(WorkAddressCityTag).ToString();
        }
        if (properties.HasProperty(WorkAddressTag)) {
            WorkAddress.Address = properties.GetProperty(WorkAddressTag).ToString();
        }
        if (properties.HasProperty(WorkAddressPostalCodeTag)) {
            WorkAddress.PostalCode = properties.GetProperty(WorkAddressPostalCodeTag).ToString();
        }
        if (properties.HasProperty(WorkAddressStateTag)) {
            WorkAddress.StateOrProvince = properties.GetProperty(WorkAddressStateTag).ToString();
        }
        if (properties.HasProperty(WorkAddressStreetTag)) {
            WorkAddress.Street = properties.GetProperty(WorkAddressStreetTag).ToString();
        }
        if (properties.HasProperty(WorkAddressCountryTag)) {
            WorkAddress.Country = properties.GetProperty(WorkAddressCountryTag).ToString();
        }
        if (properties.HasProperty(WorkAddressCountryCodeTag)) {
            WorkAddress.CountryCode = properties.GetProperty(WorkAddressCountryCodeTag).ToString();
        }

        // Home address uses ConstantHolder tags except for Address and CountryCode, which use this
        // class's own constants.
        HomeAddress = new OutlookContactAddress();
        if (properties.HasProperty(ConstantHolder.HomeAddressCity)) {
            HomeAddress.City = properties.GetProperty(ConstantHolder.HomeAddressCity).ToString();
        }
        if (properties.HasProperty(HomeAddressTag)) {
            HomeAddress.Address = properties.GetProperty(HomeAddressTag).ToString();
        }
        if (properties.HasProperty(ConstantHolder.HomeAddressPostalCode)) {
            HomeAddress.PostalCode = properties.GetProperty(ConstantHolder.HomeAddressPostalCode).ToString();
        }
        if (properties.HasProperty(ConstantHolder.HomeAddressStateOrProvince)) {
            HomeAddress.StateOrProvince = properties.GetProperty(ConstantHolder.HomeAddressStateOrProvince).ToString();
        }
        if (properties.HasProperty(ConstantHolder.HomeAddressStreet)) {
            HomeAddress.Street = properties.GetProperty(ConstantHolder.HomeAddressStreet).ToString();
        }
        if (properties.HasProperty(ConstantHolder.HomeAddressCountry)) {
            HomeAddress.Country = properties.GetProperty(ConstantHolder.HomeAddressCountry).ToString();
        }
        if (properties.HasProperty(HomeAddressCountryCodeTag)) {
            HomeAddress.CountryCode = properties.GetProperty(HomeAddressCountryCodeTag).ToString();
        }

        OtherAddress = new OutlookContactAddress();
        if (properties.HasProperty(ConstantHolder.OtherAddressCity)) {
            OtherAddress.City = properties.GetProperty(ConstantHolder.OtherAddressCity).ToString();
        }
        if (properties.HasProperty(OtherAddressTag)) {
            OtherAddress.Address = properties.GetProperty(OtherAddressTag).ToString();
        }
        if (properties.HasProperty(ConstantHolder.OtherAddressPostalCode)) {
            OtherAddress.PostalCode = properties.GetProperty(ConstantHolder.OtherAddressPostalCode).ToString();
        }
        if (properties.HasProperty(ConstantHolder.OtherAddressStateOrProvince)) {
            OtherAddress.StateOrProvince = properties.GetProperty(ConstantHolder.OtherAddressStateOrProvince).ToString();
        }
        if (properties.HasProperty(ConstantHolder.OtherAddressStreet)) {
            OtherAddress.Street = properties.GetProperty(ConstantHolder.OtherAddressStreet).ToString();
        }
        if (properties.HasProperty(ConstantHolder.OtherAddressCountry)) {
            OtherAddress.Country = properties.GetProperty(ConstantHolder.OtherAddressCountry).ToString();
        }
        if (properties.HasProperty(OtherAddressCountryCodeTag)) {
            OtherAddress.CountryCode = properties.GetProperty(OtherAddressCountryCodeTag).ToString();
        }

        // The indicator is read only when present; values other than 1, 2 or 3 mark no address.
        if (properties.HasProperty(PostalAddressIdTag)) {
            switch (properties.GetProperty(PostalAddressIdTag).ToInt32()) {
                case 2: WorkAddress.IsMailingAddress = true; break;
                case 1: HomeAddress.IsMailingAddress = true; break;
                case 3: OtherAddress.IsMailingAddress = true; break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Address and CountryCode are not set from EWS, so those fields keep whatever a new
    /// OutlookContactAddress holds.
    /// </summary>
    internal OutlookContactAddresses2(Contact ewsContact)
    {
        WorkAddress = new OutlookContactAddress();
        HomeAddress = new OutlookContactAddress();
        OtherAddress = new OutlookContactAddress();
        
        // With no PhysicalAddresses the postal index below is never consulted, so no slot is
        // marked even if the index is specified.
        if (ewsContact.PhysicalAddresses != null)
        {
            foreach (var address in ewsContact.PhysicalAddresses)
            {
                // A later entry with the same key overwrites the fields written by an earlier one.
                switch (address.Key)
                {
                    case PhysicalAddressKeyType.Business:
                        WorkAddress.City = address.GetCity();
                        WorkAddress.Country = address.GetCountryOrRegion();
                        WorkAddress.PostalCode = address.GetPostalCode();
                        WorkAddress.StateOrProvince = address.GetState();
                        WorkAddress.Street = address.GetStreet();
                        break;
                    case PhysicalAddressKeyType.Home:
                        HomeAddress.City = address.GetCity();
                        HomeAddress.Country = address.GetCountryOrRegion();
                        HomeAddress.PostalCode = address.GetPostalCode();
                        HomeAddress.StateOrProvince = address.GetState();
                        HomeAddress.Street = address.GetStreet();
                        break;
                    case PhysicalAddressKeyType.Other:
                        OtherAddress.City = address.GetCity();
                        OtherAddress.Country = address.GetCountryOrRegion();
                        OtherAddress.PostalCode = address.GetPostalCode();
                        OtherAddress.StateOrProvince = address.GetState();
                        OtherAddress.Street = address.GetStreet();
                        break;
                    // Any key outside Business, Home and Other aborts the whole construction with
                    // ArgumentOutOfRangeException.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Here the mapping is by enum member, not by the numeric 1/2/3 codes used in the other
            // constructors.
            if (ewsContact.PostalAddressIndexSpecified)
            {
                switch (ewsContact.GetPostalAddressIndex())
                {
                    case PhysicalAddressIndexType.Business:
                        WorkAddress.IsMailingAddress = true;
                        break;
                    case PhysicalAddressIndexType.Other:
                        OtherAddress.IsMailingAddress = true;
                        break;
                    case PhysicalAddressIndexType.Home:
                        HomeAddress.IsMailingAddress = true;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// If the document has no ADR lines, all three slots remain the new objects made just above.
    /// </summary>
    internal OutlookContactAddresses2(VCardDocument addressInfo)
    {
        WorkAddress = new OutlookContactAddress();
        HomeAddress = new OutlookContactAddress();
        OtherAddress = new OutlookContactAddress();

        var vadr = addressInfo.GetLines("ADR");
        if (vadr == null)
        {
            return;
        }

        var postalByDefault = false;
        var workByDefault = false;
        var homeByDefault = false;
        // A later ADR line of the same kind replaces the slot set by an earlier one, so the last
        // WORK, HOME or other line wins.
        foreach (var vLine in vadr)
        {
            // Flags are reset per line so one line's TYPE parameters never leak into the next.
            postalByDefault = false;
            workByDefault = false;
            homeByDefault = false;
            if (vLine.Parameters != null)
            {
                foreach (var val in vLine.Parameters)
                {
                    if (String.IsNullOrEmpty(val))
                    {
                        continue;
                    }

                    string[] values;

                    // A TYPE parameter lists comma-separated values after '='; for example
                    // "TYPE=WORK,PREF" splits into WORK and PREF.
                    if (val.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                    {
                        values = val.Substring(val.IndexOf("=") + 1).Split(',');
                    }
                    else
                    {
                        // A bare parameter such as "PREF" is treated as a one-element list, so
                        // both vCard parameter styles reach the same switch.
                        values = new string[] { val };
                    }


                    foreach (var value in values)
                    {
                        // Matching is case-insensitive through ToUpper; values such as POSTAL
                        // match nothing, so a line typed only POSTAL lands in OtherAddress.
                        switch (value.ToUpper())
                        {
                            case "PREF": postalByDefault = true; break;
                            case "WORK": workByDefault = true; break;
                            case "HOME": homeByDefault = true; break;
                            default: break;
                        }
                    }
                }
            }

            // One parsed object is created per line, and its IsMailingAddress comes only from a
            // PREF on that same line.
            var address = VCardAddressParser.Parse(vLine.Value);
            address.IsMailingAddress = postalByDefault;
            // When a line is typed both WORK and HOME, WorkAddress and HomeAddress refer to the
            // same object.
            if (workByDefault)
            {
                WorkAddress = address;
            }
            if (homeByDefault)
            {
                HomeAddress = address;
            }
            // A line typed neither WORK nor HOME goes to OtherAddress.
            if (!workByDefault && !homeByDefault)
            {
                OtherAddress = address;
            }
        }

        // This header can only set IsMailingAddress to true, never clear it, so a PREF-marked line
        // and the slot it names may both end up marked.
        if (addressInfo.Contains("X-MS-OL-DEFAULT-POSTAL-ADDRESS"))
        {
            int addressType = 0;
            // A value that is not an integer is ignored, leaving the PREF-based marks as they are.
            if (int.TryParse(addressInfo.GetLine("X-MS-OL-DEFAULT-POSTAL-ADDRESS").Value, out addressType))
            {
                switch (addressType)
                {
                    case 1: HomeAddress.IsMailingAddress = true; break;
                    case 2: WorkAddress.IsMailingAddress = true; break;
                    case 3: OtherAddress.IsMailingAddress = true; break;
                    default: break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored instance, not a copy.
    /// </summary>
    public OutlookContactAddress GetBusinessAddress()
    {
        return WorkAddress;
    }

    /// <summary>
    /// Replaces the slot outright, null included, which makes WriteVCardAddresses skip the business
    /// address.
    /// </summary>
    public void SetBusinessAddress(OutlookContactAddress value)
    {
        WorkAddress = value;
    }

    public OutlookContactAddress GetHomeAddress()
    {
        return HomeAddress;
    }

    public void SetHomeAddress(OutlookContactAddress value)
    {
        HomeAddress = value;
    }

    public OutlookContactAddress GetOtherAddress()
    {
        return OtherAddress;
    }

    public void SetOtherAddress(OutlookContactAddress value)
    {
        OtherAddress = value;
    }

    /// <summary>
    /// Emits work, home and other in that order, each as an ADR line followed by a LABEL line, and
    /// only for slots that are non-null and format to a non-empty string.
    /// </summary>
    internal void WriteVCardAddresses(VCardDocument cardInfo)
    {
        if (WorkAddress != null)
        {
            // Format produces the single value used for both the ADR and LABEL lines; an empty or
            // null result writes nothing for this slot.
            string workAddress = WorkAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(workAddress))
            {
                var vadr = new ContentLine();
                vadr.Name = "ADR";
                vadr.Parameters = new string[] { "TYPE=WORK" };

                // Appends PREF to the first parameter, so "TYPE=WORK" becomes "TYPE=WORK,PREF",
                // which the vCard constructor reads back as WORK plus PREF.
                if (WorkAddress.IsMailingAddress)
                {
                    string[] val;
                    string[] parameterValues = vadr.Parameters;
                    val = parameterValues;
                    parameterValues[0] = val[0] + ",PREF"; // add "preferred" text in parameter list
                }

                vadr.Value = workAddress;
                cardInfo.Add(vadr);

                // The LABEL line is built from the ADR line through CreateCopy and renamed, and is
                // added after the ADR line.
                vadr = ContentLine.CreateCopy(vadr);
                vadr.Name = "LABEL";
                cardInfo.Add(vadr);// line with the corresponding label to the address.
            }
        }

        if (HomeAddress != null)
        {
            string homeAddress = HomeAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(homeAddress))
            {
                var vadr = new ContentLine();
                vadr.Name = "ADR";
                vadr.Parameters = new string[] { "TYPE=HOME" };

                if (HomeAddress.IsMailingAddress)
                {
                    string[] val;
                    var parameterValues = vadr.Parameters;
                    val = parameterValues;
                    val[0] = val[0] + ",PREF";
                }

                vadr.Value = homeAddress;
                cardInfo.Add(vadr);

                vadr = ContentLine.CreateCopy(vadr);
                vadr.Name = "LABEL";
                cardInfo.Add(vadr);
            }
        }

        if (OtherAddress != null)
        {
            string otherAddress = OtherAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(otherAddress))
            {
                var vadr = new ContentLine();
                vadr.Name = "ADR";
                // The other address is written with POSTAL, which the vCard constructor does not
                // match, so on reading back it falls into OtherAddress.
                vadr.Parameters = new string[] { "TYPE=POSTAL" };

                // Same PREF handling as for work: "TYPE=POSTAL" becomes "TYPE=POSTAL,PREF".
                if (OtherAddress.IsMailingAddress)
                {
                    string[] val;
                    var parameterValues = vadr.Parameters;
                    val = parameterValues;
                    val[0] = val[0] + ",PREF";
                }

                vadr.Value = otherAddress;
                cardInfo.Add(vadr);

                vadr = ContentLine.CreateCopy(vadr);
                vadr.Name = "LABEL";
                cardInfo.Add(vadr);
            }
        }
    }
}
