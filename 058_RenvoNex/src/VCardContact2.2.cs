/*
 * Holds a contact's job details: title, organization, department, office, manager, assistant and
 * role. Constructors fill them from an OutlookMessage, a PropertyTable, a ContactRecord, vCard
 * header lines or four plain strings, and ToProperties writes them back as vCard content lines.
 * Header reading accepts several vendor names for manager, assistant and role, while writing emits
 * one name for each, so reading and then writing can change header names. Office is neither read
 * from nor written to headers.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
internal sealed class VCardContact2
{
    private string title;
    private string organization;
    private string department;
    private string office;
    private string manager;
    private string assistant;
    private string role;
    public VCardContact2()
    {
    }

    internal VCardContact2(OutlookMessage message)
    {
        // Each field takes ReadText's result for its property constant.
        this.title = message.ReadText(Constants.Title);
        this.organization = message.ReadText(Constants.CompanyName);
        this.department = message.ReadText(Constants.DepartmentName);
        this.office = message.ReadText(Constants.OfficeLocation);
        this.manager = message.ReadText(Constants.ManagerName);
        this.assistant = message.ReadText(Constants.AssistantName);
        this.role = message.ReadText(Constants.Profession);
    }

    /// <summary>
    /// Fields whose key is missing stay null; present entries are stored as their ToString text.
    /// </summary>
    public VCardContact2(PropertyTable properties)
    {
        if (properties.ContainsKey(Constants.Title))
        {
            this.title = properties.EntryByKey(Constants.Title).ToString();
        }
        if (properties.ContainsKey(Constants.CompanyName))
        {
            this.organization = properties.EntryByKey(Constants.CompanyName).ToString();
        }
        if (properties.ContainsKey(Constants.DepartmentName))
        {
            this.department = properties.EntryByKey(Constants.DepartmentName).ToString();
        }
        if (properties.ContainsKey(Constants.OfficeLocation))
        {
            this.office = properties.EntryByKey(Constants.OfficeLocation).ToString();
        }
        if (properties.ContainsKey(Constants.ManagerName))
        {
            this.manager = properties.EntryByKey(Constants.ManagerName).ToString();
        }
        if (properties.ContainsKey(Constants.AssistantName))
        {
            this.assistant = properties.EntryByKey(Constants.AssistantName).ToString();
        }
        if (properties.ContainsKey(Constants.Profession))
        {
            this.role = properties.EntryByKey(Constants.Profession).ToString();
        }
    }

    internal VCardContact2(ContactRecord contact)
    {
        // Copies each value straight from the record's getters.
        this.title = contact.GetTitle();
        this.organization = contact.GetCompanyName();
        this.department = contact.GetDepartmentName();
        this.office = contact.GetOfficeLocation();
        this.manager = contact.GetManagerName();
        this.assistant = contact.GetAssistantName();
        this.role = contact.GetProfession();
    }

    /// <summary>
    /// Order matters: each manager header overwrites the one before, so
    /// X-KADDRESSBOOK-X-ManagersName beats X-EVOLUTION-MANAGER, which beats X-MS-MANAGER and
    /// X-MANAGER; assistant headers follow the same order.
    /// </summary>
    internal VCardContact2(VCardHeaderList headers)
    {
        if (headers.Contains("TITLE"))
        {
            this.SetTitle(headers.GetHeader("TITLE").Content());
        }
        if (headers.Contains("ORG"))
        {
            // ORG is split on semicolons: the first part is the organization, the second the
            // department, and the rest are ignored, so "X;Y;Z" gives X and Y.
            string[] strArray = ContentLine.SplitSemicolons(headers.GetHeader("ORG").Content());
            if (strArray.Length > 0)
            {
                this.SetOrganization(strArray[0]);
                if (strArray.Length > 1)
                {
                    this.SetDepartment(strArray[1]);
                }
            }
        }
        if (headers.Contains("X-MANAGER"))
        {
            this.SetManager(headers.GetHeader("X-MANAGER").Content());
        }
        if (headers.Contains("X-MS-MANAGER"))
        {
            this.SetManager(headers.GetHeader("X-MS-MANAGER").Content());
        }
        if (headers.Contains("X-EVOLUTION-MANAGER"))
        {
            this.SetManager(headers.GetHeader("X-EVOLUTION-MANAGER").Content());
        }
        if (headers.Contains("X-KADDRESSBOOK-X-ManagersName"))
        {
            this.SetManager(headers.GetHeader("X-KADDRESSBOOK-X-ManagersName").Content());
        }
        if (headers.Contains("X-ASSISTANT"))
        {
            this.SetAssistant(headers.GetHeader("X-ASSISTANT").Content());
        }
        if (headers.Contains("X-MS-ASSISTANT"))
        {
            this.SetAssistant(headers.GetHeader("X-MS-ASSISTANT").Content());
        }
        if (headers.Contains("X-EVOLUTION-ASSISTANT"))
        {
            this.SetAssistant(headers.GetHeader("X-EVOLUTION-ASSISTANT").Content());
        }
        if (headers.Contains("X-KADDRESSBOOK-X-AssistantsName"))
        {
            this.SetAssistant(headers.GetHeader("X-KADDRESSBOOK-X-AssistantsName").Content());
        }
        // ROLE wins; X-KADDRESSBOOK-X-Profession is read only when ROLE is absent.
        if (headers.Contains("ROLE"))
        {
            this.SetRole(headers.GetHeader("ROLE").Content());
        }
        else if (headers.Contains("X-KADDRESSBOOK-X-Profession"))
        {
            this.SetRole(headers.GetHeader("X-KADDRESSBOOK-X-Profession").Content());
        }
    }

    /// <summary>
    /// Manager, assistant and role stay null.
    /// </summary>
    internal VCardContact2(string organization, string department, string office, string title)
    {
        this.organization = organization;
        this.department = department;
        this.office = office;
        this.title = title;
    }

    [SpecialName]
    public string GetTitle()
    {
        return this.title;
    }

    [SpecialName]
    public void SetTitle(string value)
    {
        this.title = value;
    }

    [SpecialName]
    public string GetOrganization()
    {
        return this.organization;
    }

    [SpecialName]
    public void SetOrganization(string value)
    {
        this.organization = value;
    }

    [SpecialName]
    public string GetDepartment()
    {
        return this.department;
    }

    [SpecialName]
    public void SetDepartment(string value)
    {
        this.department = value;
    }

    [SpecialName]
    public string GetOffice()
    {
        return this.office;
    }

    [SpecialName]
    public void SetOffice(string value)
    {
        this.office = value;
    }

    [SpecialName]
    public string GetManager()
    {
        return this.manager;
    }

    [SpecialName]
    public void SetManager(string value)
    {
        this.manager = value;
    }

    [SpecialName]
    public string GetAssistant()
    {
        return this.assistant;
    }

    [SpecialName]
    public void SetAssistant(string value)
    {
        this.assistant = value;
    }

    [SpecialName]
    public string GetRole()
    {
        return this.role;
    }

    [SpecialName]
    public void SetRole(string value)
    {
        this.role = value;
    }

    /// <summary>
    /// Appends lines in the order TITLE, ROLE, ORG, X-MS-MANAGER, X-MS-ASSISTANT, skipping any
    /// field that is null or empty; office is not written.
    /// </summary>
    internal void ToProperties(VCardHeaderList headers)
    {
        if (!string.IsNullOrEmpty(this.title))
        {
            ContentLine titleLine = new ContentLine();
            titleLine.Name("TITLE");
            titleLine.Content(this.title);
            headers.Add(titleLine);
        }
        if (!string.IsNullOrEmpty(this.GetRole()))
        {
            ContentLine roleLine = new ContentLine();
            roleLine.Name("ROLE");
            roleLine.Content(this.GetRole());
            headers.Add(roleLine);
        }
        // Null parts format as empty, then trailing semicolons are cut: organization X with no
        // department gives "X;" and then "X", both empty give ";" and then no ORG line, and
        // department Y alone keeps ";Y".
        string str = string.Format("{0};{1}", this.GetOrganization(), this.GetDepartment());
        str = Regex.Replace(str, ";+$", string.Empty);
        if (!string.IsNullOrEmpty(str))
        {
            ContentLine organizationLine = new ContentLine();
            organizationLine.Name("ORG");
            organizationLine.Content(str);
            headers.Add(organizationLine);
        }
        if (!string.IsNullOrEmpty(this.GetManager()))
        {
            ContentLine managerLine = new ContentLine();
            // Manager and assistant lines carry a TYPE=N parameter and always use the X-MS names,
            // whichever header they were read from.
            managerLine.Name("X-MS-MANAGER");
            managerLine.Parameters(new string[] { "TYPE=N" });
            managerLine.Content(this.GetManager());
            headers.Add(managerLine);
        }
        if (!string.IsNullOrEmpty(this.GetAssistant()))
        {
            ContentLine assistantLine = new ContentLine();
            assistantLine.Name("X-MS-ASSISTANT");
            assistantLine.Parameters(new string[] { "TYPE=N" });
            assistantLine.Content(this.GetAssistant());
            headers.Add(assistantLine);
        }
    }
}
