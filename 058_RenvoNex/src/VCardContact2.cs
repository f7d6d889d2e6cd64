/*
 * VCardContact2 holds extra contact fields, such as interests, spouse name, web pages, identifiers
 * and gender, and fills them from one of four sources: a message read by key, a dictionary of
 * long-keyed entries, a ContactRecord, or a list of vCard header lines. A field the chosen source
 * lacks stays null, and gender keeps the enum's default value. The properties are plain
 * pass-throughs over the fields. WriteProperties writes four of the fields back as header lines
 * that the header constructor can parse again.
 */
using System;
using RenvoNex.Outlook;

internal sealed class VCardContact2
{
    private string interests;

    private string spouseName;

    private string language;

    private string homePage;

    private string note;

    private string location;

    private string imAddress;

    private string organizationalIdNumber;

    private string customerId;

    private string governmentId;

    private string freeBusyAddress;

    private string account;

    private string webPage;

    private string businessHomePage;

    private string ftpSite;

    private string computerNetworkName;

    private RenvoNex.Outlook.OutlookGender gender;

    private string preferredByName;

    /// <summary>
    /// All string fields stay null and gender keeps the enum's default value.
    /// </summary>
    public VCardContact2()
    {
    }

    /// <summary>
    /// Every text field is read through ReadTextByKey. Most keys are fixed ConstantTable entries,
    /// note comes from its own message method, and gender goes through ReadGender.
    /// </summary>
    internal VCardContact2(OutlookMessage2 message)
    {
        interests = message.ReadTextByKey(ConstantTable.zdy);
        spouseName = message.ReadTextByKey(ConstantTable.zvx);
        language = message.ReadTextByKey(ConstantTable.zhm);
        homePage = message.ReadTextByKey(ConstantTable.zom);
        note = message.__n25fc0e7096fc653718202dc3();
        location = message.ReadTextByKey(ConstantTable.zhx);
        // The text key is not fixed here: it is first read from the message by ReadPropertyLong.
        // The same happens for freeBusyAddress and webPage.
        imAddress = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)32866));
        organizationalIdNumber = message.ReadTextByKey(ConstantTable.zkj);
        customerId = message.ReadTextByKey(ConstantTable.zan);
        governmentId = message.ReadTextByKey(ConstantTable.zdt);
        freeBusyAddress = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)32984));
        account = message.ReadTextByKey(ConstantTable.yuh);
        webPage = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)32811));
        businessHomePage = message.ReadTextByKey(ConstantTable.yxn);
        ftpSite = message.ReadTextByKey(ConstantTable.zdj);
        computerNetworkName = message.ReadTextByKey(ConstantTable.yyr);
        gender = ReadGender(message);
        preferredByName = message.ReadTextByKey(ConstantTable.zsg);
    }

    /// <summary>
    /// Each field is set only when its key is present, so missing keys leave nulls. Note has no key
    /// in this constructor and always stays null. Three fields use literal long keys instead of
    /// ConstantTable entries.
    /// </summary>
    public VCardContact2(LongKeyDictionary properties)
    {
        if (properties.ContainsKey(ConstantTable.zdy))
        {
            interests = properties.GetEntry(ConstantTable.zdy).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zvx))
        {
            spouseName = properties.GetEntry(ConstantTable.zvx).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zhm))
        {
            language = properties.GetEntry(ConstantTable.zhm).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zom))
        {
            homePage = properties.GetEntry(ConstantTable.zom).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zhx))
        {
            location = properties.GetEntry(ConstantTable.zhx).ToString();
        }
        if (properties.ContainsKey(2153906206L))
        {
            imAddress = properties.GetEntry(2153906206L).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zkj))
        {
            organizationalIdNumber = properties.GetEntry(ConstantTable.zkj).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zan))
        {
            customerId = properties.GetEntry(ConstantTable.zan).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zdt))
        {
            governmentId = properties.GetEntry(ConstantTable.zdt).ToString();
        }
        if (properties.ContainsKey(2161639454L))
        {
            freeBusyAddress = properties.GetEntry(2161639454L).ToString();
        }
        if (properties.ContainsKey(ConstantTable.yuh))
        {
            account = properties.GetEntry(ConstantTable.yuh).ToString();
        }
        if (properties.ContainsKey(2150301726L))
        {
            webPage = properties.GetEntry(2150301726L).ToString();
        }
        if (properties.ContainsKey(ConstantTable.yxn))
        {
            businessHomePage = properties.GetEntry(ConstantTable.yxn).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zdj))
        {
            ftpSite = properties.GetEntry(ConstantTable.zdj).ToString();
        }
        if (properties.ContainsKey(ConstantTable.yyr))
        {
            computerNetworkName = properties.GetEntry(ConstantTable.yyr).ToString();
        }
        if (properties.ContainsKey(ConstantTable.zdm))
        {
            // The stored integer is cast straight to OutlookGender without the 1/2 mapping that
            // ReadGender applies. C# allows the cast, so a number with no defined member is kept
            // as is.
            gender = (RenvoNex.Outlook.OutlookGender)properties.GetEntry(ConstantTable.zdm).ReadInt32();
        }
        if (properties.ContainsKey(ConstantTable.zsg))
        {
            preferredByName = properties.GetEntry(ConstantTable.zsg).ToString();
        }
    }

    /// <summary>
    /// Only five fields are copied from the record. Note is copied only when Body is not null, and
    /// only the first IM address is taken. Both webPage and businessHomePage receive
    /// record.BusinessHomePage.
    /// </summary>
    internal VCardContact2(ContactRecord record)
    {
        spouseName = record.SpouseName;
        if (record.Body != null)
        {
            note = record.Body.Value;
        }
        if (record.ImAddresses != null && record.ImAddresses.Length > 0)
        {
            imAddress = record.ImAddresses[0].Value;
        }
        webPage = record.BusinessHomePage;
        businessHomePage = record.BusinessHomePage;
    }

    /// <summary>
    /// Headers are checked in a fixed order, and a later match overwrites an earlier one. For
    /// example, with both X-SPOUSE and X-KADDRESSBOOK-X-SpouseName present, SpouseName ends up with
    /// the KAddressBook value.
    /// </summary>
    internal VCardContact2(HeaderList headers)
    {
        if (headers.Contains("X-INTERESTS"))
        {
            Interests = headers.GetHeader("X-INTERESTS").GetEncodedValue();
        }
        if (headers.Contains("X-MS-INTERESTS"))
        {
            Interests = headers.GetHeader("X-MS-INTERESTS").GetEncodedValue();
        }
        if (headers.Contains("X-SPOUSE"))
        {
            SpouseName = headers.GetHeader("X-SPOUSE").GetEncodedValue();
        }
        if (headers.Contains("X-MS-SPOUSE"))
        {
            SpouseName = headers.GetHeader("X-MS-SPOUSE").GetEncodedValue();
        }
        if (headers.Contains("X-EVOLUTION-SPOUSE"))
        {
            SpouseName = headers.GetHeader("X-EVOLUTION-SPOUSE").GetEncodedValue();
        }
        if (headers.Contains("X-KADDRESSBOOK-X-SpouseName"))
        {
            SpouseName = headers.GetHeader("X-KADDRESSBOOK-X-SpouseName").GetEncodedValue();
        }
        if (headers.Contains("NOTE"))
        {
            Note = headers.GetHeader("NOTE").GetEncodedValue();
        }
        if (headers.Contains("X-MS-IMADDRESS"))
        {
            IMAddress = headers.GetHeader("X-MS-IMADDRESS").GetEncodedValue();
        }
        if (headers.Contains("X-KADDRESSBOOK-X-IMAddress"))
        {
            IMAddress = headers.GetHeader("X-KADDRESSBOOK-X-IMAddress").GetEncodedValue();
        }
        // Any X-GENDER value other than "Male", compared case-insensitively, gives Female, and
        // that includes an empty value. Without the header, gender keeps its default value.
        if (headers.Contains("X-GENDER"))
        {
            if (headers.GetHeader("X-GENDER").GetEncodedValue().Equals("Male", StringComparison.OrdinalIgnoreCase))
            {
                Gender = RenvoNex.Outlook.OutlookGender.Male;
            }
            else
            {
                Gender = RenvoNex.Outlook.OutlookGender.Female;
            }
        }

        // With no URL lines, the method returns here, after the named headers have already been
        // applied.
        VCardProperty[] urls = headers.GetHeaders("URL");
        if (urls == null)
        {
            return;
        }
        foreach (VCardProperty url in urls)
        {
            if (url.GetValues() == null)
            {
                continue;
            }
            // The flags are reset for each URL line, so one line's types never carry over to the
            // next.
            bool isWork = false;
            bool isHome = false;
            foreach (string value in url.GetValues())
            {
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                string[] types;
                // A parameter value is either a list such as "TYPE=WORK,HOME", which splits into
                // {"WORK","HOME"}, or a bare type such as "home". List entries are not trimmed, so
                // in "TYPE=WORK, HOME" the entry " HOME" matches neither case.
                if (value.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    // If there is no '=', IndexOf returns -1 and Substring(0) keeps the whole
                    // value. For example, a bare "TYPE" becomes the single type "TYPE", which
                    // matches nothing.
                    string typeList = value.Substring(value.IndexOf("=") + 1);
                    types = typeList.Split(new char[] { ',' });
                }
                else
                {
                    types = new string[] { value };
                }
                foreach (string type in types)
                {
                    // Types other than WORK and HOME, such as PREF, are ignored.
                    switch (type.ToUpper())
                    {
                        case "WORK":
                            isWork = true;
                            break;
                        case "HOME":
                            isHome = true;
                            break;
                    }
                }
            }
            // A line typed both HOME and WORK sets both fields. A later line of the same type
            // overwrites the earlier value.
            if (isHome)
            {
                HomePage = url.GetEncodedValue();
            }
            if (isWork)
            {
                BusinessHomePage = url.GetEncodedValue();
            }
            // An untyped URL fills BusinessHomePage first, and later untyped URLs go to HomePage.
            // For example, untyped A, B and C give BusinessHomePage=A and HomePage=C, because C
            // overwrites B. If a WORK line came first, an untyped URL goes to HomePage.
            if (!isWork && !isHome)
            {
                if (!string.IsNullOrEmpty(BusinessHomePage))
                {
                    HomePage = url.GetEncodedValue();
                }
                else
                {
                    BusinessHomePage = url.GetEncodedValue();
                }
            }
        }
    }

    /// <summary>
    /// None of the setters check their value; null and empty strings are stored, and
    /// WriteProperties then skips them.
    /// </summary>
    public string SpouseName
    {
        get { return spouseName; }
        set { spouseName = value; }
    }

    public string HomePage
    {
        get { return homePage; }
        set { homePage = value; }
    }

    public string Language
    {
        get { return language; }
        set { language = value; }
    }

    public string Note
    {
        get { return note; }
        set { note = value; }
    }

    public string Interests
    {
        get { return interests; }
        set { interests = value; }
    }

    public string Location
    {
        get { return location; }
        set { location = value; }
    }

    public string IMAddress
    {
        get { return imAddress; }
        set { imAddress = value; }
    }

    public string OrganizationalIdNumber
    {
        get { return organizationalIdNumber; }
        set { organizationalIdNumber = value; }
    }

    public string CustomerId
    {
        get { return customerId; }
        set { customerId = value; }
    }

    public string GovernmentId
    {
        get { return governmentId; }
        set { governmentId = value; }
    }

    public string InternetFreeBusyAddress
    {
        get { return freeBusyAddress; }
        set { freeBusyAddress = value; }
    }

    public string Account
    {
        get { return account; }
        set { account = value; }
    }

    public string WebPage
    {
        get { return webPage; }
        set { webPage = value; }
    }

    public string BusinessHomePage
    {
        get { return businessHomePage; }
        set { businessHomePage = value; }
    }

    public string FtpSite
    {
        get { return ftpSite; }
        set { ftpSite = value; }
    }

    public string ComputerNetworkName
    {
        get { return computerNetworkName; }
        set { computerNetworkName = value; }
    }

    public RenvoNex.Outlook.OutlookGender Gender
    {
        get { return gender; }
        set { gender = value; }
    }

    public string PreferredByName
    {
        get { return preferredByName; }
        set { preferredByName = value; }
    }

    /// <summary>
    /// Writes lines that the HeaderList constructor reads back into the same fields. TYPE=HOME and
    /// TYPE=WORK map to HomePage and BusinessHomePage, X-MS-SPOUSE to SpouseName, and X-MS-INTERESTS
    /// to Interests. Null or empty values are skipped.
    /// </summary>
    internal void WriteProperties(HeaderList headers)
    {
        // Only these four fields are written. Note, IMAddress, Gender, Language and the rest are
        // not, so a write followed by a header read keeps only these four.
        if (!string.IsNullOrEmpty(HomePage))
        {
            VCardProperty homeUrl = new VCardProperty();
            homeUrl.SetName("URL");
            // The header constructor splits this value on '=' and sees HOME, which sends the URL
            // back to HomePage.
            homeUrl.SetValues(new string[] { "TYPE=HOME" });
            homeUrl.SetEncodedValue(HomePage);
            headers.Add(homeUrl);
        }
        if (!string.IsNullOrEmpty(BusinessHomePage))
        {
            VCardProperty workUrl = new VCardProperty();
            workUrl.SetName("URL");
            workUrl.SetValues(new string[] { "TYPE=WORK" });
            workUrl.SetEncodedValue(BusinessHomePage);
            headers.Add(workUrl);
        }
        if (!string.IsNullOrEmpty(SpouseName))
        {
            VCardProperty spouseProperty = new VCardProperty();
            spouseProperty.SetName("X-MS-SPOUSE");
            // The header constructor reads only the encoded value of X-MS-SPOUSE, so this TYPE=N
            // parameter has no effect on the read-back.
            spouseProperty.SetValues(new string[] { "TYPE=N" });
            spouseProperty.SetEncodedValue(SpouseName);
            headers.Add(spouseProperty);
        }
        if (!string.IsNullOrEmpty(Interests))
        {
            VCardProperty interestsProperty = new VCardProperty();
            interestsProperty.SetName("X-MS-INTERESTS");
            // Interests is written without parameters. The reader also accepts X-INTERESTS, but
            // X-MS-INTERESTS is checked after it and wins when both are present.
            interestsProperty.SetEncodedValue(Interests);
            headers.Add(interestsProperty);
        }
    }

    /// <summary>
    /// TryReadInt fills value through ref. A missing value gives None, 1 gives Female and 2 gives
    /// Male, while any other number, such as 0 or 3, gives None.
    /// </summary>
    private RenvoNex.Outlook.OutlookGender ReadGender(OutlookMessage2 message)
    {
        // A ref argument must be definitely assigned before the call, so value starts at 0.
        int value = 0;
        if (!message.TryReadInt(ConstantTable.zdm, ref value))
        {
            return OutlookGender.None;
        }
        if (value == 1)
        {
            return OutlookGender.Female;
        }
        if (value == 2)
        {
            return OutlookGender.Male;
        }
        return OutlookGender.None;
    }
}
