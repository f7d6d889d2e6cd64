/*
 * Minimal License whose key is the string given to its constructor. Dispose has nothing to
 * release.
 */
using System.ComponentModel;

class TrialLicense : License
{
    private string password = string.Empty;

    public TrialLicense(string str)
    {
        password = str;
    }

    public override void Dispose()
    {

    }

    public override string LicenseKey
    {
        get { return password; }
    }
}
