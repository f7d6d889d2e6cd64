// Exchange directory (global address list) search entry, in no copy; written from its compiled caller only: ContactItem's
// constructor from a directory entry reads these ten getters. The search readers that fill it (DirectoryContactSearch.6,
// DavConditionBuilder.8, ExchangeWebDavClient.7: cmd=galfind, fields dn fn ln an tl ph cp dp of cy em) are outside the build
// and name its fields differently, so no setter is written while they stay out.
internal class Contact2
{
    private string firstName;
    private string lastName;
    private string title;
    private string middleName;
    private string companyName;
    private string jobTitle;
    private string department;
    private string officeLocation;
    private string businessPhone;
    private string emailAddress;

    public string GetFirstName()
    {
        return firstName;
    }

    public string GetLastName()
    {
        return lastName;
    }

    public string GetTitle()
    {
        return title;
    }

    public string GetMiddleName()
    {
        return middleName;
    }

    public string GetCompanyName()
    {
        return companyName;
    }

    public string GetJobTitle()
    {
        return jobTitle;
    }

    public string GetDepartment()
    {
        return department;
    }

    public string GetOfficeLocation()
    {
        return officeLocation;
    }

    public string GetBusinessPhone()
    {
        return businessPhone;
    }

    public string GetEmailAddress()
    {
        return emailAddress;
    }
}
