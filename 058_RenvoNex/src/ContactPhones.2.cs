/*
 * Holds up to sixteen phone numbers for one contact and converts them between several sources and
 * the vCard text form. Each constructor fills the private fields from one source: a message's
 * tagged properties, a property bag keyed by the same tags, a web-service contact's keyed phone
 * list, or the TEL, X-MS-TEL and X-EVOLUTION-* lines of a parsed vCard. WriteToVCard goes the
 * other way and appends one content line per non-empty number, read through the public getters.
 * The vCard constructor and outside callers assign through the public setters, most of which run
 * ValidateLength. The message, property-bag and contact constructors assign fields directly and
 * skip that check. The isActive, isFlagged and placeholder state only changes what the HomePhone
 * getter reports when no number is set.
 */
using System;
using System.Collections;
using RenvoNex.Implementation.Webservice.Reference;

internal sealed class ContactPhones
{
    /// <summary>
    /// Together with isActive and placeholder, this affects the HomePhone getter only. When every
    /// number is blank, isActive is true and this is true, HomePhone returns placeholder instead of
    /// the stored value. With the defaults (false, true, "N/A"), a new instance reports its stored
    /// home number until IsFlagged is set.
    /// </summary>
    private bool isFlagged;
    private bool isActive = true;
    private string placeholder = "N/A";
    /// <summary>
    /// Each number field holds one raw string, or null when its source had none. Values are stored
    /// exactly as given, with no trimming.
    /// </summary>
    private string workPhone;
    private string callbackPhone;
    private string homePhone;
    private string primaryPhone;
    private string workPhone2;
    private string mobilePhone;
    private string radioPhone;
    private string carPhone;
    private string otherPhone;
    private string assistantPhone;
    private string homePhone2;
    private string ttyTddPhone;
    private string companyPhone;
    private string telexPhone;
    private string isdnPhone;
    private string pagerPhone;

    /// <summary>
    /// Reads all sixteen numbers unconditionally through ReadAuto with the matching ConstantHolder
    /// tag. Fields are assigned directly, so no length check runs, and whatever ReadAuto returns
    /// for an absent property is stored as is.
    /// </summary>
    internal ContactPhones(OutlookMessage bppropItem)
    {
        workPhone = bppropItem.ReadAuto(ConstantHolder.WorkPhoneTag);
        callbackPhone = bppropItem.ReadAuto(ConstantHolder.CallbackPhoneTag);
        homePhone = bppropItem.ReadAuto(ConstantHolder.HomePhoneTag);
        primaryPhone = bppropItem.ReadAuto(ConstantHolder.PrimaryPhoneTag);
        workPhone2 = bppropItem.ReadAuto(ConstantHolder.WorkPhone2Tag);
        mobilePhone = bppropItem.ReadAuto(ConstantHolder.MobilePhoneTag);
        radioPhone = bppropItem.ReadAuto(ConstantHolder.RadioPhoneTag);
        carPhone = bppropItem.ReadAuto(ConstantHolder.CarPhoneTag);
        otherPhone = bppropItem.ReadAuto(ConstantHolder.OtherPhoneTag);
        assistantPhone = bppropItem.ReadAuto(ConstantHolder.AssistantPhoneTag);
        homePhone2 = bppropItem.ReadAuto(ConstantHolder.HomePhone2Tag);
        ttyTddPhone = bppropItem.ReadAuto(ConstantHolder.TtyTddPhoneTag);
        companyPhone = bppropItem.ReadAuto(ConstantHolder.CompanyPhoneTag);
        telexPhone = bppropItem.ReadAuto(ConstantHolder.TelexPhoneTag);
        isdnPhone = bppropItem.ReadAuto(ConstantHolder.IsdnPhoneTag);
        pagerPhone = bppropItem.ReadAuto(ConstantHolder.PagerPhoneTag);
    }

    /// <summary>
    /// Leaves every number null. HasNoPhones is then true, so HomePhone returns Placeholder once
    /// IsFlagged is set.
    /// </summary>
    public ContactPhones()
    {
    }

    /// <summary>
    /// Copies only the tags the bag contains and converts each value with ToString; tags that are
    /// missing leave their field null. Fields are assigned directly, so ValidateLength is not
    /// applied.
    /// </summary>
    public ContactPhones(PropertyBag2 Sinfo)
    {
        if (Sinfo.ContainsKey(ConstantHolder.WorkPhoneTag))
        {
            workPhone = Sinfo.GetValue(ConstantHolder.WorkPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.CallbackPhoneTag))
        {
            callbackPhone = Sinfo.GetValue(ConstantHolder.CallbackPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.HomePhoneTag))
        {
            homePhone = Sinfo.GetValue(ConstantHolder.HomePhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.PrimaryPhoneTag))
        {
            primaryPhone = Sinfo.GetValue(ConstantHolder.PrimaryPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.WorkPhone2Tag))
        {
            workPhone2 = Sinfo.GetValue(ConstantHolder.WorkPhone2Tag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.MobilePhoneTag))
        {
            mobilePhone = Sinfo.GetValue(ConstantHolder.MobilePhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.RadioPhoneTag))
        {
            radioPhone = Sinfo.GetValue(ConstantHolder.RadioPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.CarPhoneTag))
        {
            carPhone = Sinfo.GetValue(ConstantHolder.CarPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.OtherPhoneTag))
        {
            otherPhone = Sinfo.GetValue(ConstantHolder.OtherPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.AssistantPhoneTag))
        {
            assistantPhone = Sinfo.GetValue(ConstantHolder.AssistantPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.HomePhone2Tag))
        {
            homePhone2 = Sinfo.GetValue(ConstantHolder.HomePhone2Tag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.TtyTddPhoneTag))
        {
            ttyTddPhone = Sinfo.GetValue(ConstantHolder.TtyTddPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.CompanyPhoneTag))
        {
            companyPhone = Sinfo.GetValue(ConstantHolder.CompanyPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.TelexPhoneTag))
        {
            telexPhone = Sinfo.GetValue(ConstantHolder.TelexPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.IsdnPhoneTag))
        {
            isdnPhone = Sinfo.GetValue(ConstantHolder.IsdnPhoneTag).ToString();
        }
        if (Sinfo.ContainsKey(ConstantHolder.PagerPhoneTag))
        {
            pagerPhone = Sinfo.GetValue(ConstantHolder.PagerPhoneTag).ToString();
        }
    }

    internal ContactPhones(Contact contact)
    {
        // A null list leaves every number null instead of entering the loop.
        if (contact.PhoneNumbers != null)
        {
            foreach (PhoneNumberEntry phNumber in contact.PhoneNumbers)
            {
                // Each key type maps to exactly one field. If the list holds two entries with the
                // same key, the later one wins, e.g. two MobilePhone entries leave the second
                // value in mobilePhone.
                switch (phNumber.Key)
                {
                    case PhoneNumberKeyType.BusinessPhone:
                        workPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.BusinessPhone2:
                        workPhone2 = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.Callback:
                        callbackPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.MobilePhone:
                        mobilePhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.AssistantPhone:
                        assistantPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.CarPhone:
                        carPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.CompanyMainPhone:
                        companyPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.HomePhone:
                        homePhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.HomePhone2:
                        homePhone2 = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.Isdn:
                        isdnPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.Pager:
                        pagerPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.OtherTelephone:
                        otherPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.RadioPhone:
                        radioPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.Telex:
                        telexPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.TtyTddPhone:
                        ttyTddPhone = phNumber.Value;
                        break;
                    case PhoneNumberKeyType.PrimaryPhone:
                        primaryPhone = phNumber.Value;
                        break;
                    // This class has no fax fields, so fax keys fall through to the same no-op as
                    // unknown keys.
                    case PhoneNumberKeyType.BusinessFax:
                    case PhoneNumberKeyType.HomeFax:
                    case PhoneNumberKeyType.OtherFax:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Parses three groups of vCard lines in a fixed order: standard TEL lines, then X-MS-TEL
    /// lines, then single X-EVOLUTION-* lines. Assignments go through the public setters, so a
    /// value of more than 255 characters after trimming throws ArgumentOutOfRangeException from any
    /// setter that calls ValidateLength.
    /// </summary>
    internal ContactPhones(VCardDocument vCard)
    {
        ContentLine[] someTels = vCard.GetContentLines("TEL");
        if (someTels != null)
        {
            foreach (ContentLine aTelPro in someTels)
            {
                // Collects the type names of this one line. The list is rebuilt for each line, so
                // types never carry over to the next line.
                ArrayList theTypesOfPhone = new ArrayList();
                bool isFax = false;

                string[] someTypes = aTelPro.Parameters;
                // Parameters come in two shapes: a TYPE=a,b list or a bare name such as HOME. Both
                // shapes are flattened into theTypesOfPhone, and a FAX anywhere marks the whole
                // line to be skipped.
                foreach (string aType in someTypes)
                {
                    if (string.IsNullOrEmpty(aType))
                        continue;

                    if (aType.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                    {
                        // Takes everything after the first '='. If there is none, IndexOf gives
                        // -1, so the substring starts at 0 and the whole parameter is kept; a bare
                        // TYPE then becomes the type TYPE, which matches no case below. For
                        // TYPE=WORK,VOICE this step yields WORK and VOICE.
                        string pars = aType.Substring(aType.IndexOf("=") + 1);
                        string[] theTypesOfPar = pars.Split(new char[] { ',' });
                        foreach (string aPar in theTypesOfPar)
                        {
                            if (aPar.Equals("FAX", StringComparison.OrdinalIgnoreCase))
                            {
                                isFax = true;
                                break;
                            }
                        }
                        // The inner break only leaves the comma loop; this second break also stops
                        // scanning the remaining parameters of the line.
                        if (isFax)
                            break;
                        theTypesOfPhone.AddRange(theTypesOfPar);
                    }
                    else
                    {
                        if (aType.Equals("FAX", StringComparison.OrdinalIgnoreCase))
                        {
                            isFax = true;
                            break;
                        }
                        theTypesOfPhone.Add(aType);
                    }
                }

                // Fax lines are dropped entirely, including any types collected from parameters
                // read before FAX was seen.
                if (isFax)
                    continue;

                // One line can set several fields: TYPE=WORK,VOICE sets WorkPhone and then
                // OtherPhone to the same value. Matching is case-insensitive through
                // ToUpperInvariant. When several TEL lines carry the same type, the last one wins.
                foreach (string aType in theTypesOfPhone)
                {
                    switch (aType.ToUpperInvariant())
                    {
                        case "WORK":
                            WorkPhone = aTelPro.Value;
                            break;
                        case "HOME":
                            HomePhone = aTelPro.Value;
                            break;
                        case "PREF":
                            PrimaryPhone = aTelPro.Value;
                            break;
                        case "CELL":
                            MobilePhone = aTelPro.Value;
                            break;
                        case "CAR":
                            CarPhone = aTelPro.Value;
                            break;
                        case "ISDN":
                            IsdnPhone = aTelPro.Value;
                            break;
                        case "PAGER":
                            PagerPhone = aTelPro.Value;
                            break;
                        // Five generic types all land in OtherPhone. WriteToVCard writes
                        // OtherPhone back as VOICE, which this case reads again as OtherPhone.
                        case "MSG":
                        case "VOICE":
                        case "VIDEO":
                        case "BBS":
                        case "MODEM":
                            OtherPhone = aTelPro.Value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // X-MS-TEL lines carry the kinds that have no TEL type here. Parameters are flattened the
        // same way as in the TEL loop but without a FAX check. Each type maps to one of six fields
        // that the TEL loop never sets.
        someTels = vCard.GetContentLines("X-MS-TEL");
        if (someTels != null)
        {
            foreach (ContentLine aTelPro in someTels)
            {
                ArrayList theTypesOfPhone = new ArrayList();

                string[] someTypes = aTelPro.Parameters;
                foreach (string aType in someTypes)
                {
                    if (string.IsNullOrEmpty(aType))
                        continue;

                    if (aType.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                    {
                        string pars = aType.Substring(aType.IndexOf("=") + 1);
                        string[] theTypesOfPar = pars.Split(new char[] { ',' });
                        theTypesOfPhone.AddRange(theTypesOfPar);
                        continue;
                    }

                    theTypesOfPhone.Add(aType);
                }

                foreach (string aType in theTypesOfPhone)
                {
                    switch (aType.ToUpperInvariant())
                    {
                        case "ASSISTANT":
                            AssistantPhone = aTelPro.Value;
                            break;
                        case "RADIO":
                            RadioPhone = aTelPro.Value;
                            break;
                        case "CALLBACK":
                            CallbackPhone = aTelPro.Value;
                            break;
                        case "COMPANY":
                            CompanyPhone = aTelPro.Value;
                            break;
                        // The literal TTY/TDD is the one WriteToVCard emits for TtyTddPhone, so
                        // the value round-trips through this case.
                        case "TTY/TDD":
                            TtyTddPhone = aTelPro.Value;
                            break;
                        case "TELEX":
                            TelexPhone = aTelPro.Value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // These checks run last, so a present X-EVOLUTION line replaces any value an X-MS-TEL line
        // gave the same field. Only the value of the line that GetContentLine returns is used.
        if (vCard.Contains("X-EVOLUTION-CALLBACK"))
        {
            CallbackPhone = vCard.GetContentLine("X-EVOLUTION-CALLBACK").Value;
        }
        if (vCard.Contains("X-EVOLUTION-RADIO"))
        {
            RadioPhone = vCard.GetContentLine("X-EVOLUTION-RADIO").Value;
        }
        if (vCard.Contains("X-EVOLUTION-TELEX"))
        {
            TelexPhone = vCard.GetContentLine("X-EVOLUTION-TELEX").Value;
        }
        if (vCard.Contains("X-EVOLUTION-TTYTDD"))
        {
            TtyTddPhone = vCard.GetContentLine("X-EVOLUTION-TTYTDD").Value;
        }
    }

    #region  property

    /// <summary>
    /// True when each of the sixteen fields is null, empty or whitespace only; e.g. a contact whose
    /// only number is "  " counts as having none. The check reads the fields, not the properties,
    /// so the HomePhone getter can call it without recursing into itself.
    /// </summary>
    public bool HasNoPhones
    {
        get
        {
            return
                (workPhone == null || workPhone.Trim() == string.Empty) &&
                (callbackPhone == null || callbackPhone.Trim() == string.Empty) &&
                (homePhone == null || homePhone.Trim() == string.Empty) &&
                (primaryPhone == null || primaryPhone.Trim() == string.Empty) &&
                (workPhone2 == null || workPhone2.Trim() == string.Empty) &&
                (mobilePhone == null || mobilePhone.Trim() == string.Empty) &&
                (radioPhone == null || radioPhone.Trim() == string.Empty) &&
                (carPhone == null || carPhone.Trim() == string.Empty) &&
                (otherPhone == null || otherPhone.Trim() == string.Empty) &&
                (assistantPhone == null || assistantPhone.Trim() == string.Empty) &&
                (homePhone2 == null || homePhone2.Trim() == string.Empty) &&
                (ttyTddPhone == null || ttyTddPhone.Trim() == string.Empty) &&
                (companyPhone == null || companyPhone.Trim() == string.Empty) &&
                (telexPhone == null || telexPhone.Trim() == string.Empty) &&
                (isdnPhone == null || isdnPhone.Trim() == string.Empty) &&
                (pagerPhone == null || pagerPhone.Trim() == string.Empty);
        }
    }

    /// <summary>
    /// The value HomePhone reports in place of a missing number, "N/A" unless replaced.
    /// </summary>
    public string Placeholder
    {
        get { return placeholder; }
        set { placeholder = value; }
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    internal bool IsFlagged
    {
        get { return isFlagged; }
        set { isFlagged = value; }
    }

    public string CallbackPhone
    {
        get { return callbackPhone; }
        set
        {
            // Rejects numbers longer than 255 characters after trimming. Null and empty values are
            // allowed and clear the number.
            ValidateLength(value);
            callbackPhone = value;
        }
    }

    public string WorkPhone
    {
        get { return workPhone; }
        set
        {
            ValidateLength(value);
            workPhone = value;
        }
    }

    public string HomePhone
    {
        get
        {
            // Returns Placeholder only when all three conditions hold: no field has a non-blank
            // number, IsActive is true and IsFlagged is true. Example: a fresh instance with
            // IsFlagged set returns "N/A", and WriteToVCard then writes that as a HOME line. A
            // non-blank value in any field, even pagerPhone, makes it return the stored homePhone,
            // which may be null.
            if (HasNoPhones && IsActive && IsFlagged)
            {
                return Placeholder;
            }
            return homePhone;
        }
        set
        {
            ValidateLength(value);
            homePhone = value;
        }
    }

    public string PrimaryPhone
    {
        get { return primaryPhone; }
        set
        {
            ValidateLength(value);
            primaryPhone = value;
        }
    }

    public string WorkPhone2
    {
        get { return workPhone2; }
        set
        {
            ValidateLength(value);
            workPhone2 = value;
        }
    }

    public string MobilePhone
    {
        get { return mobilePhone; }
        set
        {
            ValidateLength(value);
            mobilePhone = value;
        }
    }

    public string RadioPhone
    {
        get { return radioPhone; }
        set
        {
            ValidateLength(value);
            radioPhone = value;
        }
    }

    public string CarPhone
    {
        get { return carPhone; }
        set
        {
            ValidateLength(value);
            carPhone = value;
        }
    }

    public string OtherPhone
    {
        get { return otherPhone; }
        set
        {
            ValidateLength(value);
            otherPhone = value;
        }
    }

    public string AssistantPhone
    {
        get { return assistantPhone; }
        set
        {
            ValidateLength(value);
            assistantPhone = value;
        }
    }

    public string HomePhone2
    {
        get { return homePhone2; }
        set
        {
            ValidateLength(value);
            homePhone2 = value;
        }
    }

    public string TtyTddPhone
    {
        get { return ttyTddPhone; }
        set
        {
            ValidateLength(value);
            ttyTddPhone = value;
        }
    }

    public string CompanyPhone
    {
        get { return companyPhone; }
        set
        {
            ValidateLength(value);
            companyPhone = value;
        }
    }

    public string TelexPhone
    {
        get { return telexPhone; }
        set
        {
            ValidateLength(value);
            telexPhone = value;
        }
    }

    public string IsdnPhone
    {
        get { return isdnPhone; }
        set
        {
            ValidateLength(value);
            isdnPhone = value;
        }
    }

    public string PagerPhone
    {
        get { return pagerPhone; }
        set { pagerPhone = value; }
    }

    /// <summary>
    /// Appends at most fourteen lines in a fixed order: eight TEL and six X-MS-TEL, each for a
    /// number that is non-null and non-empty. Whitespace-only numbers are still written, since this
    /// test differs from the one in HasNoPhones. Values are read through the getters, so HomePhone
    /// may contribute the placeholder.
    /// </summary>
    internal void WriteToVCard(VCardDocument vCard)
    {
        // HomePhone2 is written only when HomePhone is empty, and under the same TYPE=HOME, so at
        // most one HOME line results. Reading that line back through the vCard constructor fills
        // HomePhone, not HomePhone2.
        if (!string.IsNullOrEmpty(HomePhone))
        {
            ContentLine vHOME = new ContentLine();
            vHOME.Name = "TEL";
            vHOME.Parameters = new string[] { "TYPE=HOME" };
            vHOME.Value = HomePhone;
            vCard.Add(vHOME);
        }
        else if (!string.IsNullOrEmpty(HomePhone2))
        {
            ContentLine vHOME2 = new ContentLine();
            vHOME2.Name = "TEL";
            vHOME2.Parameters = new string[] { "TYPE=HOME" };
            vHOME2.Value = HomePhone2;
            vCard.Add(vHOME2);
        }

        // The work pair follows the same rule: WorkPhone2 is written only when WorkPhone is empty,
        // and it comes back as WorkPhone.
        if (!string.IsNullOrEmpty(WorkPhone))
        {
            ContentLine vWORK = new ContentLine();
            vWORK.Name = "TEL";
            vWORK.Parameters = new string[] { "TYPE=WORK" };
            vWORK.Value = WorkPhone;
            vCard.Add(vWORK);
        }
        else if (!string.IsNullOrEmpty(WorkPhone2))
        {
            ContentLine vWORK2 = new ContentLine();
            vWORK2.Name = "TEL";
            vWORK2.Parameters = new string[] { "TYPE=WORK" };
            vWORK2.Value = WorkPhone2;
            vCard.Add(vWORK2);
        }

        if (!string.IsNullOrEmpty(MobilePhone))
        {
            ContentLine vTEL = new ContentLine();
            vTEL.Name = "TEL";
            vTEL.Parameters = new string[] { "TYPE=CELL" };
            vTEL.Value = MobilePhone;
            vCard.Add(vTEL);
        }

        if (!string.IsNullOrEmpty(PagerPhone))
        {
            ContentLine vPAGER = new ContentLine();
            vPAGER.Name = "TEL";
            vPAGER.Parameters = new string[] { "TYPE=PAGER" };
            vPAGER.Value = PagerPhone;
            vCard.Add(vPAGER);
        }

        if (!string.IsNullOrEmpty(CarPhone))
        {
            ContentLine vTEL = new ContentLine();
            vTEL.Name = "TEL";
            vTEL.Parameters = new string[] { "TYPE=CAR" };
            vTEL.Value = CarPhone;
            vCard.Add(vTEL);
        }

        if (!string.IsNullOrEmpty(IsdnPhone))
        {
            ContentLine vTEL = new ContentLine();
            vTEL.Name = "TEL";
            vTEL.Parameters = new string[] { "TYPE=ISDN" };
            vTEL.Value = IsdnPhone;
            vCard.Add(vTEL);
        }

        // PrimaryPhone is written as TYPE=PREF, which the vCard constructor reads back into
        // PrimaryPhone.
        if (!string.IsNullOrEmpty(PrimaryPhone))
        {
            ContentLine vPREF = new ContentLine();
            vPREF.Name = "TEL";
            vPREF.Parameters = new string[] { "TYPE=PREF" };
            vPREF.Value = PrimaryPhone;
            vCard.Add(vPREF);
        }

        if (!string.IsNullOrEmpty(OtherPhone))
        {
            ContentLine vVOICE = new ContentLine();
            vVOICE.Name = "TEL";
            vVOICE.Parameters = new string[] { "TYPE=VOICE" };
            vVOICE.Value = OtherPhone;
            vCard.Add(vVOICE);
        }

        // The next six kinds use X-MS-TEL with the type names the constructor's second loop
        // matches, so each comes back into the same field.
        if (!string.IsNullOrEmpty(TelexPhone))
        {
            ContentLine vMStel = new ContentLine();
            vMStel.Name = "X-MS-TEL";
            vMStel.Parameters = new string[] { "TYPE=TELEX" };
            vMStel.Value = TelexPhone;
            vCard.Add(vMStel);
        }

        if (!string.IsNullOrEmpty(CallbackPhone))
        {
            ContentLine vCALLBACK = new ContentLine();
            vCALLBACK.Name = "X-MS-TEL";
            vCALLBACK.Parameters = new string[] { "TYPE=CALLBACK" };
            vCALLBACK.Value = CallbackPhone;
            vCard.Add(vCALLBACK);
        }

        if (!string.IsNullOrEmpty(RadioPhone))
        {
            ContentLine vRADIO = new ContentLine();
            vRADIO.Name = "X-MS-TEL";
            vRADIO.Parameters = new string[] { "TYPE=RADIO" };
            vRADIO.Value = RadioPhone;
            vCard.Add(vRADIO);
        }

        if (!string.IsNullOrEmpty(CompanyPhone))
        {
            ContentLine vCOMPANY = new ContentLine();
            vCOMPANY.Name = "X-MS-TEL";
            vCOMPANY.Parameters = new string[] { "TYPE=COMPANY" };
            vCOMPANY.Value = CompanyPhone;
            vCard.Add(vCOMPANY);
        }

        if (!string.IsNullOrEmpty(TtyTddPhone))
        {
            ContentLine vTTYTDD = new ContentLine();
            vTTYTDD.Name = "X-MS-TEL";
            vTTYTDD.Parameters = new string[] { "TYPE=TTY/TDD" };
            vTTYTDD.Value = TtyTddPhone;
            vCard.Add(vTTYTDD);
        }

        if (!string.IsNullOrEmpty(AssistantPhone))
        {
            ContentLine vASSISTANT = new ContentLine();
            vASSISTANT.Name = "X-MS-TEL";
            vASSISTANT.Parameters = new string[] { "TYPE=ASSISTANT" };
            vASSISTANT.Value = AssistantPhone;
            vCard.Add(vASSISTANT);
        }
    }

    /// <summary>
    /// Null or empty values pass. Otherwise the trimmed length must be at most 255; e.g. 260
    /// characters ending in ten spaces trim to 250 and are accepted, and the setter then stores all
    /// 260 untrimmed.
    /// </summary>
    private void ValidateLength(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        if (value.Trim().Length > 255)
        {
            throw new ArgumentOutOfRangeException("value", "Property must not exceed a length of 255 characters");
        }
    }

    #endregion
}
