/*
 * An interface with settable Address and DisplayName strings, plus a flags enum that names zero as
 * dvj.
 */
using Spire.License;

internal interface IMailRecipient
{
    string Address
    {
        get;
        set;
    }
    string DisplayName
    {
        get;
        set;
    }
}
[System.Flags]
internal enum FeatureFlags3
{
    dvj = 0,
    dvk = 1,
    dvl = 2,
}
