/*
 * Builds a message, hands it to a dispatcher call together with the host, and then, in the default
 * path, throws that same message as an exception; ExecuteQuietly dispatches it through a different
 * call and returns normally.
 */
using System;

internal class ErrorThrowingAction : global::ActionBase5 {
    private global::IHost host;
    public ErrorThrowingAction(global::IHost host) {
        this.host = host;
    }
    public override void __n4e07408562bedb8b60ce05c1() {
        string message;
        int key = 17;
        message = __nef2d127de37b942baad06145();
        global::Dispatcher.hym(this.host.qiy(), this.host.qiy().hxg, global::LanvoDex.Actions.PdfNamedAction.b("", key), global::LanvoDex.Actions.PdfNamedAction.b("", key), new global::System.Object[1] {message});
        // This runs after dispatch but before the throw, so it takes effect even though the method
        // always ends by exception.
        this.host.qhy.ibj();
        throw new global::System.Exception(message);
    }
    public override void ExecuteQuietly() {
        string message;
        int key = 0;
        message = __nef2d127de37b942baad06145();
        // Unlike the throwing path, this uses hyi with key 0 and never throws.
        global::Dispatcher.hyi(this.host.qiy(), this.host.qiy().hxg, global::LanvoDex.Actions.PdfNamedAction.b("", key), global::LanvoDex.Actions.PdfNamedAction.b("", key), new global::System.Object[1] {message});
    }
}
