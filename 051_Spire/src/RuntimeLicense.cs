using System.ComponentModel;

/// <summary>
/// License that carries a key.
/// </summary>
internal class RuntimeLicense : License
{
    private string m_key = string.Empty;

    public RuntimeLicense(string key)
    {
        m_key = key;
    }

    public override void Dispose()
    {
    }

    public override string LicenseKey
    {
        get { return m_key; }
    }
}
