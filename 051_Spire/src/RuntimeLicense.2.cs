/*
 * A License whose key is the string given at construction, with nothing to release on Dispose.
 */
using System.ComponentModel;

internal class RuntimeLicense : License
{
	private string key = string.Empty;

	public override string LicenseKey
	{
		get
		{
			return key;
		}
	}

	public RuntimeLicense(string licenseKey)
	{
		key = licenseKey;
	}

	public override void Dispose()
	{
	}
}
