/*
 * Contact save options fixed to the WebDav output format; Create returns a new instance on each
 * call.
 */
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed class WebDavContactFormat : ContactSaveOptions {
    
    public WebDavContactFormat() : 
            base(ContactOutFormat.WebDav) {
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static WebDavContactFormat Create() {
        return new WebDavContactFormat();
    }
}
