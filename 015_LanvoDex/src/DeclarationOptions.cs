/*
 * Holds mutable settings for handling a declaration: a prefix string, an enabled flag, a vendor
 * and a media context, each read and written through a getter and setter pair. Create is the
 * factory that fills in vendor and context. A plain constructor call leaves vendor at the enum's
 * default value and context null, while prefix starts null and enabled false either way.
 */
using LanvoDex.General.Paper.Css.Model;

internal sealed class DeclarationOptions
{
    private string prefix;

    private bool enabled;

    private LanvoDex.General.Paper.Css.Model.Vendor vendor;

    private MediaContext context;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetPrefix()
    {
        return this.prefix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrefix(string A_0)
    {
        this.prefix = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnabled(bool A_0)
    {
        this.enabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.Vendor GetVendor()
    {
        return this.vendor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVendor(LanvoDex.General.Paper.Css.Model.Vendor A_0)
    {
        this.vendor = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MediaContext GetContext()
    {
        return this.context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetContext(MediaContext A_0)
    {
        this.context = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static DeclarationOptions Create()
    {
        DeclarationOptions specialCase;
        // Prefix and enabled are not set here, so a created instance has a null prefix and stays
        // disabled until SetPrefix and SetEnabled are called.
        specialCase = new DeclarationOptions();
        specialCase.SetVendor(LanvoDex.General.Paper.Css.Model.Vendor.Unkown);
        specialCase.SetContext(MediaContext.CreateDefault);
        return specialCase;
    }
}
