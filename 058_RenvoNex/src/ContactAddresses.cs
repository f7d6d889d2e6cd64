/*
 * Holds a contact's work, home and other postal addresses. The constructors fill them from one of
 * four sources: a message read through property keys, a dictionary of long-keyed property values,
 * a contact record with typed physical address entries, or vCard ADR headers. Except for the
 * parameterless one, each constructor also sets IsMailingAddress from a stored index or a
 * preference flag. The three message-based sources share one index mapping: 1 is home, 2 is work,
 * 3 is other. WriteVCard goes the other way, writing an ADR and a LABEL header for each address
 * that formats to non-empty text.
 */
using RenvoNex.Implementation.Webservice.Reference;

internal sealed class ContactAddresses {
    /// <summary>
    /// All three address fields are non-null once any constructor returns. The setters can replace
    /// them with null, and WriteVCard skips a null address.
    /// </summary>
    private RenvoNex.Outlook.OutlookContactAddress workAddress;

    private RenvoNex.Outlook.OutlookContactAddress homeAddress;

    private RenvoNex.Outlook.OutlookContactAddress otherAddress;

    /// <summary>
    /// Starts with three empty addresses, assigned through the setters rather than directly to the
    /// fields.
    /// </summary>
    public ContactAddresses() {
        this.SetHomeAddress(new RenvoNex.Outlook.OutlookContactAddress());
        this.SetWorkAddress(new RenvoNex.Outlook.OutlookContactAddress());
        this.SetOtherAddress(new RenvoNex.Outlook.OutlookContactAddress());
    }

    /// <summary>
    /// Each field is read with ReadTextByKey. For some fields the key is first resolved with
    /// ReadPropertyLong from an EncodingCode number; for most home and other fields it is taken
    /// straight from ConstantTable.
    /// </summary>
    internal ContactAddresses(OutlookMessage2 message) {
        this.workAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.workAddress.City = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32838))));
        this.workAddress.Address = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32795))));
        this.workAddress.Country = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32841))));
        this.workAddress.CountryCode = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32987))));
        this.workAddress.PostalCode = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32840))));
        this.workAddress.StateOrProvince = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32839))));
        this.workAddress.Street = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32837))));
        this.homeAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.homeAddress.City = message.ReadTextByKey(ConstantTable.zeb);
        this.homeAddress.Address = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32794))));
        this.homeAddress.Country = message.ReadTextByKey(ConstantTable.zee);
        this.homeAddress.CountryCode = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32986))));
        this.homeAddress.PostalCode = message.ReadTextByKey(ConstantTable.zek);
        this.homeAddress.StateOrProvince = message.ReadTextByKey(ConstantTable.zen);
        this.homeAddress.Street = message.ReadTextByKey(ConstantTable.zeq);
        this.otherAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.otherAddress.City = message.ReadTextByKey(ConstantTable.znh);
        this.otherAddress.Address = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32796))));
        this.otherAddress.Country = message.ReadTextByKey(ConstantTable.znk);
        this.otherAddress.CountryCode = message.ReadTextByKey(message.ReadPropertyLong(((EncodingCode)(32988))));
        this.otherAddress.PostalCode = message.ReadTextByKey(ConstantTable.znq);
        this.otherAddress.StateOrProvince = message.ReadTextByKey(ConstantTable.znt);
        this.otherAddress.Street = message.ReadTextByKey(ConstantTable.znw);
        // postalIndex starts at 0, which matches no case below. Unless TryGetInt writes 1, 2 or 3
        // through the ref, no address is marked as the mailing address.
        int postalIndex = 0;
        message.TryGetInt(message.ReadPropertyLong(((EncodingCode)(32802))), ref postalIndex);
        int selectedIndex = postalIndex;
        // Example: a stored value of 2 marks only workAddress. Any value outside 1 to 3 leaves all
        // three unmarked.
        switch (selectedIndex) {
            case 2:
                this.workAddress.IsMailingAddress = true;
                break;
            case 1:
                this.homeAddress.IsMailingAddress = true;
                break;
            case 3:
                this.otherAddress.IsMailingAddress = true;
                break;
        }
    }

    /// <summary>
    /// Each field is assigned only when its key is present, so a missing key leaves that field at
    /// whatever a new OutlookContactAddress holds. Values are converted with ToString on the stored
    /// entry.
    /// </summary>
    public ContactAddresses(LongKeyDictionary properties) {
        this.workAddress = new RenvoNex.Outlook.OutlookContactAddress();
        if (properties.ContainsKey(2152071198L)) {
            this.workAddress.City = properties.GetEntry(2152071198L).ToString();
        }
        if (properties.ContainsKey(2152202270L)) {
            this.workAddress.PostalCode = properties.GetEntry(2152202270L).ToString();
        }
        if (properties.ContainsKey(2152136734L)) {
            this.workAddress.StateOrProvince = properties.GetEntry(2152136734L).ToString();
        }
        if (properties.ContainsKey(2161836062L)) {
            this.workAddress.CountryCode = properties.GetEntry(2161836062L).ToString();
        }
        if (properties.ContainsKey(2152005662L)) {
            this.workAddress.Street = properties.GetEntry(2152005662L).ToString();
        }
        if (properties.ContainsKey(2152267806L)) {
            this.workAddress.Country = properties.GetEntry(2152267806L).ToString();
        }
        if (properties.ContainsKey(2149253150L)) {
            this.workAddress.Address = properties.GetEntry(2149253150L).ToString();
        }
        this.homeAddress = new RenvoNex.Outlook.OutlookContactAddress();
        if (properties.ContainsKey(ConstantTable.zeb)) {
            this.homeAddress.City = properties.GetEntry(ConstantTable.zeb).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zek)) {
            this.homeAddress.PostalCode = properties.GetEntry(ConstantTable.zek).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zen)) {
            this.homeAddress.StateOrProvince = properties.GetEntry(ConstantTable.zen).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zee)) {
            this.homeAddress.Country = properties.GetEntry(ConstantTable.zee).ToString();
        }
        if (properties.ContainsKey(2161770526L)) {
            this.homeAddress.CountryCode = properties.GetEntry(2161770526L).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zeq)) {
            this.homeAddress.Street = properties.GetEntry(ConstantTable.zeq).ToString();
        }
        if (properties.ContainsKey(2149187614L)) {
            this.homeAddress.Address = properties.GetEntry(2149187614L).ToString();
        }
        this.otherAddress = new RenvoNex.Outlook.OutlookContactAddress();
        if (properties.ContainsKey(ConstantTable.znh)) {
            this.otherAddress.City = properties.GetEntry(ConstantTable.znh).ToString();
        }
        if (properties.ContainsKey(ConstantTable.znq)) {
            this.otherAddress.PostalCode = properties.GetEntry(ConstantTable.znq).ToString();
        }
        if (properties.ContainsKey(ConstantTable.znt)) {
            this.otherAddress.StateOrProvince = properties.GetEntry(ConstantTable.znt).ToString();
        }
        if (properties.ContainsKey(ConstantTable.znk)) {
            this.otherAddress.Country = properties.GetEntry(ConstantTable.znk).ToString();
        }
        if (properties.ContainsKey(2161901598L)) {
            this.otherAddress.CountryCode = properties.GetEntry(2161901598L).ToString();
        }
        if (properties.ContainsKey(ConstantTable.znw)) {
            this.otherAddress.Street = properties.GetEntry(ConstantTable.znw).ToString();
        }
        if (properties.ContainsKey(2149318686L)) {
            this.otherAddress.Address = properties.GetEntry(2149318686L).ToString();
        }
        // The mailing index is read with ReadInt32 only when its key is present. It uses the same
        // mapping as the message constructor.
        if (properties.ContainsKey(2149711875L)) {
            int postalIndex = properties.GetEntry(2149711875L).ReadInt32();
            int selectedIndex = postalIndex;
            switch (selectedIndex) {
                case 2:
                    this.workAddress.IsMailingAddress = true;
                    break;
                case 1:
                    this.homeAddress.IsMailingAddress = true;
                    break;
                case 3:
                    this.otherAddress.IsMailingAddress = true;
                    break;
            }
        }
    }

    /// <summary>
    /// The three addresses are created before the null check, so a contact with no
    /// PhysicalAddresses still yields three empty, non-null addresses. Only City, Country,
    /// PostalCode, StateOrProvince and Street are copied; CountryCode and Address are left unset.
    /// </summary>
    internal ContactAddresses(ContactRecord contact) {
        this.workAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.homeAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.otherAddress = new RenvoNex.Outlook.OutlookContactAddress();
        if ((contact.PhysicalAddresses != null)) {
            PhysicalAddressEntry[] addresses = contact.PhysicalAddresses;
            int index = 0;
            // When two entries share a key, the later one overwrites the earlier fields.
            for (; (index < addresses.Length); index = (index + 1)) {
                PhysicalAddressEntry address = addresses[index];
                switch (address.Key) {
                    case PhysicalAddressKeyType.Business:
                        this.workAddress.City = address.City;
                        this.workAddress.Country = address.CountryOrRegion;
                        this.workAddress.PostalCode = address.PostalCode;
                        this.workAddress.StateOrProvince = address.State;
                        this.workAddress.Street = address.Street;
                        break;
                    case PhysicalAddressKeyType.Home:
                        this.homeAddress.City = address.City;
                        this.homeAddress.Country = address.CountryOrRegion;
                        this.homeAddress.PostalCode = address.PostalCode;
                        this.homeAddress.StateOrProvince = address.State;
                        this.homeAddress.Street = address.Street;
                        break;
                    case PhysicalAddressKeyType.Other:
                        this.otherAddress.City = address.City;
                        this.otherAddress.Country = address.CountryOrRegion;
                        this.otherAddress.PostalCode = address.PostalCode;
                        this.otherAddress.StateOrProvince = address.State;
                        this.otherAddress.Street = address.Street;
                        break;
                    default:
                        // An entry whose key is none of the three kinds aborts construction with
                        // ArgumentOutOfRangeException.
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            // The mailing flag is applied only when PhysicalAddresses is non-null and
            // PostalAddressIndexSpecified is true. Other enum values mark nothing.
            if (contact.PostalAddressIndexSpecified) {
                switch (contact.PostalAddressIndex) {
                    case PhysicalAddressIndexType.Business:
                        this.workAddress.IsMailingAddress = true;
                        break;
                    case PhysicalAddressIndexType.Home:
                        this.homeAddress.IsMailingAddress = true;
                        break;
                    case PhysicalAddressIndexType.Other:
                        this.otherAddress.IsMailingAddress = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Each ADR property is classified by its parameters into work, home or other, with PREF
    /// marking it as the mailing address.
    /// </summary>
    internal ContactAddresses(HeaderList headers) {
        this.workAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.homeAddress = new RenvoNex.Outlook.OutlookContactAddress();
        this.otherAddress = new RenvoNex.Outlook.OutlookContactAddress();
        VCardProperty[] found = headers.GetHeaders("ADR");
        // Without any ADR header the three addresses stay empty.
        if ((found == null)) {
            return;
        }
        VCardProperty[] properties = found;
        int index = 0;
        for (; (index < properties.Length); index = (index + 1)) {
            VCardProperty property = properties[index];
            bool isPreferred = false;
            bool isWork = false;
            bool isHome = false;
            if ((property.GetValues() != null)) {
                string[] parameters = property.GetValues();
                int parameterIndex = 0;
                for (; (parameterIndex < parameters.Length); parameterIndex = (parameterIndex + 1)) {
                    string parameter = parameters[parameterIndex];
                    if (string.IsNullOrEmpty(parameter)) {
                        continue;
                    }
                    else {
                        string[] types;
                        // A TYPE parameter is split on commas after the first "=". For example,
                        // "TYPE=WORK,PREF" gives WORK and PREF, setting isWork and isPreferred. If
                        // there is no "=", IndexOf returns -1 and Substring(0) keeps the whole
                        // text, so "TYPE" yields the single name TYPE, which matches nothing. A
                        // parameter without the TYPE prefix, such as "HOME", is treated as one
                        // type name.
                        if (parameter.StartsWith("TYPE", System.StringComparison.OrdinalIgnoreCase)) {
                            string typeList = parameter.Substring((parameter.IndexOf("=") + 1));
                            types = typeList.Split(new char[] {
                                        ',',});
                        }
                        else {
                            types = new string[] {
                                        parameter,};
                        }
                        string[] typeNames = types;
                        int typeIndex = 0;
                        for (; (typeIndex < typeNames.Length); typeIndex = (typeIndex + 1)) {
                            string typeName = typeNames[typeIndex];
                            // Names are upper-cased before comparison, so "work" and "WORK" match
                            // alike. Unknown names are ignored.
                            switch (typeName.ToUpper()) {
                                case "PREF":
                                    isPreferred = true;
                                    break;
                                case "WORK":
                                    isWork = true;
                                    break;
                                case "HOME":
                                    isHome = true;
                                    break;
                            }
                        }
                    }
                }
            }
            // A fresh address is parsed from the encoded value for every ADR property. Its mailing
            // flag comes only from PREF at this point.
            RenvoNex.Outlook.OutlookContactAddress address = OutlookAddressFactory.Parse(property.GetEncodedValue());
            address.IsMailingAddress = isPreferred;
            // If an ADR carries both WORK and HOME, the same instance becomes both addresses, so a
            // later change through one shows in the other. With neither, it goes to otherAddress.
            // A later ADR of the same kind replaces an earlier one.
            if (isWork) {
                this.SetWorkAddress(address);
            }
            if (isHome) {
                this.SetHomeAddress(address);
            }
            if ((!isWork && !isHome)) {
                this.SetOtherAddress(address);
            }
        }
        // This header is applied after all ADR properties. It can therefore mark a second address
        // on top of one already marked by PREF. It only ever sets the flag to true. A value that
        // is not an integer is ignored.
        if (headers.Contains("X-MS-OL-DEFAULT-POSTAL-ADDRESS")) {
            int postalIndex;
            if (int.TryParse(headers.GetHeader("X-MS-OL-DEFAULT-POSTAL-ADDRESS").GetEncodedValue(), out postalIndex)) {
                switch (postalIndex) {
                    case 2:
                        this.workAddress.IsMailingAddress = true;
                        break;
                    case 1:
                        this.homeAddress.IsMailingAddress = true;
                        break;
                    case 3:
                        this.otherAddress.IsMailingAddress = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The getters and setters give plain field access with no validation. A setter accepts null,
    /// and WriteVCard then omits that address.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    public RenvoNex.Outlook.OutlookContactAddress GetWorkAddress() {
        return this.workAddress;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetWorkAddress(RenvoNex.Outlook.OutlookContactAddress value) {
        this.workAddress = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public RenvoNex.Outlook.OutlookContactAddress GetHomeAddress() {
        return this.homeAddress;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetHomeAddress(RenvoNex.Outlook.OutlookContactAddress value) {
        this.homeAddress = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public RenvoNex.Outlook.OutlookContactAddress GetOtherAddress() {
        return this.otherAddress;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetOtherAddress(RenvoNex.Outlook.OutlookContactAddress value) {
        this.otherAddress = value;
    }

    /// <summary>
    /// Addresses are written in a fixed order: work, home, then other. An address is skipped when
    /// it is null or when OutlookAddressHelper.Format returns null or empty. Each written address
    /// produces an ADR property followed by a LABEL property with the same parameters and value.
    /// </summary>
    internal void WriteVCard(HeaderList headers) {
        if ((this.workAddress != null)) {
            string addressText = this.workAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(addressText)) {
                VCardProperty workProperty = new VCardProperty();
                workProperty.SetName("ADR");
                workProperty.SetValues(new string[] {
                            "TYPE=WORK",});
                if (this.workAddress.IsMailingAddress) {
                    string[] workValues = workProperty.GetValues();
                    workValues[0] = (workValues[0] + ",PREF");
                }
                workProperty.SetEncodedValue(addressText);
                headers.Add(workProperty);
                // The LABEL is made from a duplicate rather than by renaming workProperty, because
                // workProperty has already been added to headers as the ADR entry.
                workProperty = VCardProperty.Duplicate(workProperty);
                workProperty.SetName("LABEL");
                headers.Add(workProperty);
            }
        }
        if ((this.homeAddress != null)) {
            string addressText = this.homeAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(addressText)) {
                VCardProperty homeProperty = new VCardProperty();
                homeProperty.SetName("ADR");
                homeProperty.SetValues(new string[] {
                            "TYPE=HOME",});
                if (this.homeAddress.IsMailingAddress) {
                    string[] homeValues = homeProperty.GetValues();
                    homeValues[0] = (homeValues[0] + ",PREF");
                }
                homeProperty.SetEncodedValue(addressText);
                headers.Add(homeProperty);
                homeProperty = VCardProperty.Duplicate(homeProperty);
                homeProperty.SetName("LABEL");
                headers.Add(homeProperty);
            }
        }
        if ((this.otherAddress != null)) {
            string addressText = this.otherAddress.OutlookAddressHelper.Format();
            if (!string.IsNullOrEmpty(addressText)) {
                VCardProperty otherProperty = new VCardProperty();
                otherProperty.SetName("ADR");
                // The other address is written with TYPE=POSTAL. When read back by the HeaderList
                // constructor, POSTAL matches neither WORK nor HOME, so it lands in otherAddress
                // again.
                otherProperty.SetValues(new string[] {
                            "TYPE=POSTAL",});
                if (this.otherAddress.IsMailingAddress) {
                    string[] otherValues = otherProperty.GetValues();
                    otherValues[0] = (otherValues[0] + ",PREF");
                }
                otherProperty.SetEncodedValue(addressText);
                headers.Add(otherProperty);
                otherProperty = VCardProperty.Duplicate(otherProperty);
                otherProperty.SetName("LABEL");
                headers.Add(otherProperty);
            }
        }
    }
}
