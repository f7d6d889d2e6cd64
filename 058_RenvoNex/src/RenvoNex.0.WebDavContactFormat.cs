using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Implementation.Parsing.Outlook.Mapi.Impl.Format;

/// <summary>
/// Contact entry fixed to the WebDav output format.
/// </summary>
internal sealed class WebDavContactFormat : ContactEntry {
    
    public WebDavContactFormat() : 
            base(ContactOutFormat.WebDav) {
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static WebDavContactFormat Create() {
        return new WebDavContactFormat();
    }
}
