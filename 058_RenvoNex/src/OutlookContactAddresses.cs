/*
 * Holds up to three email addresses and three fax entries for a contact, each as an
 * OutlookEmailAddress slot. Separate constructors fill the slots from an OutlookMessage2, a
 * PropertyBag2, a web-service Contact, a VCardDocument or a single address string, and WriteVCard
 * writes the filled slots back out as TEL and EMAIL lines. Plain getters and setters expose every
 * slot. GetPrimaryEmail alone can return something other than its field: it falls back to a shared
 * default address when all six slots are empty and both the enabled and suppressed flags are set.
 */
using RenvoNex.Outlook;
using System;
using System.Collections;

/// <summary>
/// Slot fields may be null, depending on the constructor used, so every reader of the raw fields
/// (HasEmptyAddress, WriteVCard) checks for null before touching a slot.
/// </summary>
internal sealed class OutlookContactAddresses
{
    /// <summary>
    /// Starts false, so GetPrimaryEmail never returns the default address until SetSuppressed(true)
    /// is called.
    /// </summary>
    private bool suppressed;
    /// <summary>
    /// Starts true, so once suppressed is set, only the emptiness check stands between callers and
    /// the default address.
    /// </summary>
    private bool enabled = true;
    /// <summary>
    /// Built through OutlookEmailAddress's conversion from a string; GetPrimaryEmail returns it in
    /// place of primaryEmail when the fallback conditions hold.
    /// </summary>
    private OutlookEmailAddress defaultAddress = (OutlookEmailAddress)"N/A";
    private OutlookEmailAddress primaryEmail;
    private OutlookEmailAddress secondaryEmail;
    private OutlookEmailAddress tertiaryEmail;
    private OutlookEmailAddress firstFax;
    private OutlookEmailAddress secondFax;
    private OutlookEmailAddress thirdFax;

    /// <summary>
    /// Fills all six slots from named properties of the message; every slot gets a new object even
    /// when the message lacks the property.
    /// </summary>
    internal OutlookContactAddresses(OutlookMessage2 message)
    {
        this.SetPrimaryEmail(new OutlookEmailAddress());
        // The getter here returns the field just set, because suppressed is still false during
        // construction and the fallback in GetPrimaryEmail cannot trigger.
        this.GetPrimaryEmail().AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email1AddressType));
        this.GetPrimaryEmail().EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email1EmailAddress));
        this.GetPrimaryEmail().DisplayAs = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email1DisplayName));
        this.GetPrimaryEmail().DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email1OriginalDisplayName));
        this.SetSecondaryEmail(new OutlookEmailAddress());
        this.GetSecondaryEmail().AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email2AddressType));
        this.GetSecondaryEmail().EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email2EmailAddress));
        this.GetSecondaryEmail().DisplayAs = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email2DisplayName));
        this.GetSecondaryEmail().DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email2OriginalDisplayName));
        this.SetTertiaryEmail(new OutlookEmailAddress());
        this.GetTertiaryEmail().AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email3AddressType));
        this.GetTertiaryEmail().EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email3EmailAddress));
        this.GetTertiaryEmail().DisplayAs = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email3DisplayName));
        this.GetTertiaryEmail().DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Email3OriginalDisplayName));
        this.firstFax = new OutlookEmailAddress();
        // The fax slots read FaxNumber by passing a ConstantHolder key straight to ReadTextByKey.
        // The other fields go through FindValueById first. The fax slots also leave DisplayAs
        // unset, unlike the email slots.
        this.firstFax.FaxNumber = message.ReadTextByKey(ConstantHolder.uba);
        this.firstFax.AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax1AddressType));
        this.firstFax.EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax1EmailAddress));
        this.firstFax.DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax1OriginalDisplayName));
        this.secondFax = new OutlookEmailAddress();
        this.secondFax.FaxNumber = message.ReadTextByKey(ConstantHolder.tiq);
        this.secondFax.AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax2AddressType));
        this.secondFax.EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax2EmailAddress));
        this.secondFax.DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax2OriginalDisplayName));
        this.thirdFax = new OutlookEmailAddress();
        this.thirdFax.FaxNumber = message.ReadTextByKey(ConstantHolder.tpz);
        this.thirdFax.AddressType = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax3AddressType));
        this.thirdFax.EmailAddress = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax3EmailAddress));
        this.thirdFax.DisplayName = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Fax3OriginalDisplayName));
    }

    /// <summary>
    /// Leaves every slot as a fresh, non-null object, so HasEmptyAddress depends only on each
    /// object's IsEmpty.
    /// </summary>
    public OutlookContactAddresses()
    {
        this.SetPrimaryEmail(new OutlookEmailAddress());
        this.SetSecondaryEmail(new OutlookEmailAddress());
        this.SetTertiaryEmail(new OutlookEmailAddress());
        this.firstFax = new OutlookEmailAddress();
        this.secondFax = new OutlookEmailAddress();
        this.thirdFax = new OutlookEmailAddress();
    }

    /// <summary>
    /// Each slot is always created. Only EmailAddress (for the emails) or FaxNumber (for the faxes)
    /// is filled, and only when __nd4735e3a265e16eee03f5971 returns true for that slot's key.
    /// </summary>
    public OutlookContactAddresses(PropertyBag2 properties)
    {
        this.SetPrimaryEmail(new OutlookEmailAddress());
        if (properties.__nd4735e3a265e16eee03f5971(2156068894L))
        {
            // The stored value is turned into text with ToString, so a null value here throws
            // rather than leaving the field empty.
            this.GetPrimaryEmail().EmailAddress = properties.__n6b86b273ff34fce19d6b804e(2156068894L).ToString();
        }
        this.SetSecondaryEmail(new OutlookEmailAddress());
        if (properties.__nd4735e3a265e16eee03f5971(2157117470L))
        {
            this.GetSecondaryEmail().EmailAddress = properties.__n6b86b273ff34fce19d6b804e(2157117470L).ToString();
        }
        this.SetTertiaryEmail(new OutlookEmailAddress());
        if (properties.__nd4735e3a265e16eee03f5971(2158166046L))
        {
            this.GetTertiaryEmail().EmailAddress = properties.__n6b86b273ff34fce19d6b804e(2158166046L).ToString();
        }
        this.firstFax = new OutlookEmailAddress();
        if (properties.__nd4735e3a265e16eee03f5971(ConstantHolder.uba))
        {
            this.firstFax.FaxNumber = properties.__n6b86b273ff34fce19d6b804e(ConstantHolder.uba).ToString();
        }
        this.secondFax = new OutlookEmailAddress();
        if (properties.__nd4735e3a265e16eee03f5971(ConstantHolder.tiq))
        {
            this.secondFax.FaxNumber = properties.__n6b86b273ff34fce19d6b804e(ConstantHolder.tiq).ToString();
        }
        this.thirdFax = new OutlookEmailAddress();
        if (properties.__nd4735e3a265e16eee03f5971(ConstantHolder.tpz))
        {
            this.thirdFax.FaxNumber = properties.__n6b86b273ff34fce19d6b804e(ConstantHolder.tpz).ToString();
        }
    }

    /// <summary>
    /// Maps web-service entries onto slots by key, then replaces any slot still null with an empty
    /// object, so afterwards no slot is null.
    /// </summary>
    internal OutlookContactAddresses(Contact contact)
    {
        if (contact.EmailAddresses != null)
        {
            foreach (EmailAddressEntry entry in contact.EmailAddresses)
            {
                OutlookEmailAddress address = null;
                // An entry without a value still produces an address carrying its name and routing
                // type; an entry with a value uses the three-argument constructor instead.
                if (string.IsNullOrEmpty(entry.Value))
                {
                    address = new OutlookEmailAddress();
                    address.DisplayAs = entry.Name;
                    address.AddressType = entry.RoutingType;
                }
                else
                {
                    address = new OutlookEmailAddress(entry.Name, entry.RoutingType, entry.Value);
                }
                // Each case continues to the next entry, so only an unmatched key reaches the
                // throw. A later entry with the same key overwrites an earlier one.
                switch (entry.Key)
                {
                    case RenvoNex.Implementation.Webservice.Reference.EmailAddressKeyType.EmailAddress1:
                        this.primaryEmail = address;
                        continue;

                    case RenvoNex.Implementation.Webservice.Reference.EmailAddressKeyType.EmailAddress2:
                        this.secondaryEmail = address;
                        continue;

                    case RenvoNex.Implementation.Webservice.Reference.EmailAddressKeyType.EmailAddress3:
                        this.tertiaryEmail = address;
                        continue;
                }
                // Any email key other than the three handled ones aborts construction with
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException();
            }
        }
        if (contact.PhoneNumbers != null)
        {
            foreach (PhoneNumberEntry number in contact.PhoneNumbers)
            {
                // Unlike the email keys, phone keys outside the three fax kinds are ignored.
                // BusinessFax goes to secondFax, HomeFax to thirdFax and OtherFax to firstFax.
                switch (number.Key)
                {
                    case RenvoNex.Implementation.Webservice.Reference.PhoneNumberKeyType.BusinessFax:
                        this.secondFax = new OutlookEmailAddress();
                        this.secondFax.FaxNumber = number.Value;
                        break;

                    case RenvoNex.Implementation.Webservice.Reference.PhoneNumberKeyType.HomeFax:
                        this.thirdFax = new OutlookEmailAddress();
                        this.thirdFax.FaxNumber = number.Value;
                        break;

                    case RenvoNex.Implementation.Webservice.Reference.PhoneNumberKeyType.OtherFax:
                        this.firstFax = new OutlookEmailAddress();
                        this.firstFax.FaxNumber = number.Value;
                        break;
                }
            }
        }
        // Backfills slots that the entries above did not set, so getters return empty objects
        // rather than null.
        if (this.primaryEmail == null)
        {
            this.primaryEmail = new OutlookEmailAddress();
        }
        if (this.secondaryEmail == null)
        {
            this.secondaryEmail = new OutlookEmailAddress();
        }
        if (this.tertiaryEmail == null)
        {
            this.tertiaryEmail = new OutlookEmailAddress();
        }
        if (this.firstFax == null)
        {
            this.firstFax = new OutlookEmailAddress();
        }
        if (this.secondFax == null)
        {
            this.secondFax = new OutlookEmailAddress();
        }
        if (this.thirdFax == null)
        {
            this.thirdFax = new OutlookEmailAddress();
        }
    }

    /// <summary>
    /// EMAIL lines fill the email slots in document order, at most three. Slots beyond the number
    /// of EMAIL lines remain null, and so do fax slots with no matching TEL line.
    /// </summary>
    internal OutlookContactAddresses(VCardDocument vCard)
    {
        VCardProperty[] emailLines = vCard.GetHeaders("EMAIL");
        // The nesting means the second line is read only when there is a first, and the third only
        // when there is a second. For example, two EMAIL lines set primary and secondary and leave
        // tertiary null.
        if (emailLines.Length > 0)
        {
            this.SetPrimaryEmail(new OutlookEmailAddress());
            this.GetPrimaryEmail().EmailAddress = emailLines[0].GetEncodedValue();
            if (emailLines.Length > 1)
            {
                this.SetSecondaryEmail(new OutlookEmailAddress());
                this.GetSecondaryEmail().EmailAddress = emailLines[1].GetEncodedValue();
                if (emailLines.Length > 2)
                {
                    this.SetTertiaryEmail(new OutlookEmailAddress());
                    this.tertiaryEmail.EmailAddress = emailLines[2].GetEncodedValue();
                }
            }
        }
        // A null result ends construction here, so no fax slot is set.
        VCardProperty[] phoneLines = vCard.GetHeaders("TEL");
        if (phoneLines == null)
        {
            return;
        }
        foreach (VCardProperty line in phoneLines)
        {
            // Collects every type token on this TEL line, and flag records whether any of them is
            // FAX; only FAX lines are used.
            ArrayList types = new ArrayList();
            bool flag = false;
            foreach (string text in line.GetValues())
            {
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // Handles both the "TYPE=WORK,FAX" form and bare tokens such as "WORK" or "FAX".
                if (text.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the text after the first '=' and splits it on commas. For example,
                    // "TYPE=HOME,FAX" yields "HOME" and "FAX". With no '=', IndexOf returns -1 and
                    // the whole text is split.
                    string[] values = text.Substring(text.IndexOf("=") + 1).Split(new char[] { ',' });
                    foreach (string value in values)
                    {
                        if (value.Equals("FAX", StringComparison.OrdinalIgnoreCase))
                        {
                            flag = true;
                            // The break only stops the FAX search; the AddRange below still adds
                            // every split value, including those after FAX.
                            break;
                        }
                    }
                    // All values are kept, because the switch below picks the slot from the
                    // non-FAX tokens.
                    types.AddRange(values);
                }
                else
                {
                    if (text.Equals("FAX", StringComparison.OrdinalIgnoreCase))
                    {
                        flag = true;
                    }
                    types.Add(text);
                }
            }
            if (!flag)
            {
                continue;
            }
            // Each matching token assigns its own new object with the same number.
            // "TYPE=WORK,PREF,FAX" therefore sets both secondFax and firstFax. A later duplicate
            // token replaces an earlier assignment, and tokens such as FAX or VOICE fall through
            // the switch unused.
            foreach (string type in types)
            {
                OutlookEmailAddress address = new OutlookEmailAddress();
                address.FaxNumber = line.GetEncodedValue();
                switch (type.ToUpper())
                {
                    case "WORK":
                        this.SetSecondFax(address);
                        break;

                    case "HOME":
                        this.SetThirdFax(address);
                        break;

                    case "PREF":
                        this.SetFirstFax(address);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only primaryEmail is set; the other five slots stay null, which HasEmptyAddress and
    /// WriteVCard tolerate.
    /// </summary>
    internal OutlookContactAddresses(string primaryEmailAddress)
    {
        // Rejects both null and the empty string before any slot is created.
        if (string.IsNullOrEmpty(primaryEmailAddress))
        {
            throw new ArgumentException("Email address is not specified.", "primaryEmailAddress");
        }
        this.primaryEmail = new OutlookEmailAddress();
        this.primaryEmail.EmailAddress = primaryEmailAddress;
    }

    /// <summary>
    /// Returns false as soon as any slot is non-null and not IsEmpty. It returns true only when all
    /// six slots are null or empty, for example on an object from the parameterless constructor.
    /// </summary>
    public bool HasEmptyAddress()
    {
        if (this.primaryEmail != null && !this.primaryEmail.IsEmpty)
        {
            return false;
        }
        if (this.secondaryEmail != null && !this.secondaryEmail.IsEmpty)
        {
            return false;
        }
        if (this.tertiaryEmail != null && !this.tertiaryEmail.IsEmpty)
        {
            return false;
        }
        if (this.firstFax != null && !this.firstFax.IsEmpty)
        {
            return false;
        }
        if (this.secondFax != null && !this.secondFax.IsEmpty)
        {
            return false;
        }
        // The last slot is handled separately, so a null thirdFax counts as empty and its IsEmpty
        // result becomes the answer.
        if (this.thirdFax == null)
        {
            return true;
        }
        return this.thirdFax.IsEmpty;
    }

    public OutlookEmailAddress GetDefaultAddress()
    {
        return this.defaultAddress;
    }

    public void SetDefaultAddress(OutlookEmailAddress value)
    {
        this.defaultAddress = value;
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    internal bool GetSuppressed()
    {
        return this.suppressed;
    }

    internal void SetSuppressed(bool value)
    {
        this.suppressed = value;
    }

    /// <summary>
    /// Returns the default address only when all three conditions hold. With the initial flags
    /// (enabled true, suppressed false) it returns primaryEmail, which may be null after some
    /// constructors.
    /// </summary>
    public OutlookEmailAddress GetPrimaryEmail()
    {
        // The flag checks run after HasEmptyAddress, so each call walks the slots even when the
        // flags would rule out the fallback.
        if (this.HasEmptyAddress() && this.GetEnabled() && this.GetSuppressed())
        {
            return this.GetDefaultAddress();
        }
        return this.primaryEmail;
    }

    public void SetPrimaryEmail(OutlookEmailAddress value)
    {
        this.primaryEmail = value;
    }

    public OutlookEmailAddress GetSecondaryEmail()
    {
        return this.secondaryEmail;
    }

    public void SetSecondaryEmail(OutlookEmailAddress value)
    {
        this.secondaryEmail = value;
    }

    public OutlookEmailAddress GetTertiaryEmail()
    {
        return this.tertiaryEmail;
    }

    public void SetTertiaryEmail(OutlookEmailAddress value)
    {
        this.tertiaryEmail = value;
    }

    public OutlookEmailAddress GetFirstFax()
    {
        return this.firstFax;
    }

    public void SetFirstFax(OutlookEmailAddress value)
    {
        this.firstFax = value;
    }

    public OutlookEmailAddress GetSecondFax()
    {
        return this.secondFax;
    }

    public void SetSecondFax(OutlookEmailAddress value)
    {
        this.secondFax = value;
    }

    public OutlookEmailAddress GetThirdFax()
    {
        return this.thirdFax;
    }

    public void SetThirdFax(OutlookEmailAddress value)
    {
        this.thirdFax = value;
    }

    /// <summary>
    /// Reads the fields directly rather than through GetPrimaryEmail, so the default address is
    /// never written. Only slots with a non-empty number or address produce a line.
    /// </summary>
    internal void WriteVCard(VCardDocument vCard)
    {
        VCardProperty item;
        // Fax lines come first, in the order work, home, preferred, each tagged with its type and
        // FAX. Together these match the WORK, HOME and PREF tokens the vCard constructor maps to
        // secondFax, thirdFax and firstFax.
        if (this.secondFax != null && !string.IsNullOrEmpty(this.secondFax.FaxNumber))
        {
            item = new VCardProperty();
            item.SetName("TEL");
            item.SetValues(new string[] { "TYPE=WORK;FAX" });
            item.SetEncodedValue(this.secondFax.FaxNumber);
            vCard.Add(item);
        }
        if (this.thirdFax != null && !string.IsNullOrEmpty(this.thirdFax.FaxNumber))
        {
            item = new VCardProperty();
            item.SetName("TEL");
            item.SetValues(new string[] { "TYPE=HOME;FAX" });
            item.SetEncodedValue(this.thirdFax.FaxNumber);
            vCard.Add(item);
        }
        if (this.firstFax != null && !string.IsNullOrEmpty(this.firstFax.FaxNumber))
        {
            item = new VCardProperty();
            item.SetName("TEL");
            item.SetValues(new string[] { "TYPE=PREF;FAX" });
            item.SetEncodedValue(this.firstFax.FaxNumber);
            vCard.Add(item);
        }
        // Email lines are written in slot order. The vCard constructor assigns EMAIL lines by
        // position, so a missing primary address would shift the secondary into the first position
        // on reading.
        if (this.primaryEmail != null && !string.IsNullOrEmpty(this.primaryEmail.EmailAddress))
        {
            item = new VCardProperty();
            item.SetName("EMAIL");
            item.SetValues(new string[] { "TYPE=INTERNET" });
            item.SetEncodedValue(this.primaryEmail.EmailAddress);
            vCard.Add(item);
        }
        if (this.secondaryEmail != null && !string.IsNullOrEmpty(this.secondaryEmail.EmailAddress))
        {
            item = new VCardProperty();
            item.SetName("EMAIL");
            item.SetValues(new string[] { "TYPE=INTERNET" });
            item.SetEncodedValue(this.secondaryEmail.EmailAddress);
            vCard.Add(item);
        }
        if (this.tertiaryEmail != null && !string.IsNullOrEmpty(this.tertiaryEmail.EmailAddress))
        {
            item = new VCardProperty();
            item.SetName("EMAIL");
            item.SetValues(new string[] { "TYPE=INTERNET" });
            item.SetEncodedValue(this.tertiaryEmail.EmailAddress);
            vCard.Add(item);
        }
    }
}
