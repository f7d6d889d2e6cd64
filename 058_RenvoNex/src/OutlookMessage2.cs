/*
 * Adds license checking and construction to OutlookMessage2. Both constructors that take a sole or
 * no argument run _Initialize, which sets rfcValue, runs the license check through LicenseManager
 * and creates recipient, attachment and property containers bound to this instance. The license
 * result ends up in the _license and initialized fields.
 */
using System.ComponentModel;
using RenvoNex.Outlook;
using Spire.License;

[System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, System.ICloneable, System.IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Checks run in order: a null license, a license of another class, or expired update rights
    /// give None. Of the rest, Evaluation stays Evaluation and any other type becomes Full.
    /// </summary>
    internal static LicenseType ValidateLicense(License license)
    {
        if (license == null)
            return LicenseType.None;

        if (license.GetType() != typeof(LicenseInfo))
            return LicenseType.None;

        LicenseInfo info = (LicenseInfo)license;
        if (info.IsUpdateRightExpired)
            return LicenseType.None;

        if (info.Type == LicenseType.Evaluation)
            return LicenseType.Evaluation;

        return LicenseType.Full;
    }

    private bool IsInitialized
    {
        get
        {
            if (!initialized)
                return false;

            return true;
        }
    }

    private void ValidateSpireLicense()
    {
        // The bool returned by IsValid is ignored, and a null license maps to None. The
        // initialized field ends false only for an Evaluation license, and Full and None both
        // leave it true.
        initialized = true;
        _license = null;
        License license;
        LicenseManager.IsValid(typeof(OutlookMessage2), this, out license);
        LicenseType type = ValidateLicense(license);

        _license = license;
        switch (type)
        {
            case LicenseType.Full:
                initialized = true;
                return;
            case LicenseType.None:
                initialized = true;
                return;
            case LicenseType.Evaluation:
                initialized = false;
                return;
        }
    }

    public OutlookMessage2()
        : base()
    {
        _Initialize();
    }

    /// <summary>
    /// Forwards the four strings to another constructor with ResultOrder.Default as the fifth
    /// argument.
    /// </summary>
    public OutlookMessage2(string codePage,
                    string willEncrypt,
                    string canRead,
                    string canModify)
        : this(codePage,
               willEncrypt,
               canRead,
               canModify,
               ResultOrder.Default)
    {
    }

    /// <summary>
    /// Builds the message over an existing LongKeyDictionary through the base class, then runs the
    /// same initialization as the default constructor.
    /// </summary>
    private OutlookMessage2(LongKeyDictionary sourceFile)
        : base(sourceFile)
    {
        _Initialize();
    }

    private void _Initialize()
    {
        rfcValue = 3;
        this.ValidateSpireLicense();
        // The license check runs before the containers are created. Each container receives this
        // instance, and pendingProperties starts empty.
        this.recipients = new OutlookRecipientCollection(this);
        this.attachments = new OutlookAttachmentCollection(this);
        this.cachedData = new OutlookPropertyStore(this);
        this.pendingProperties = new LongKeyDictionary();
    }

    private License _license;
    private int rfcValue;
}
