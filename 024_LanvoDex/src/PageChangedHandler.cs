/*
 * An event handler delegate that follows the sender and arguments pattern, carrying
 * StateEventArgs.
 */
using System.Web;
using System.Web.SessionState;

internal delegate void PageChangedHandler(object sender, StateEventArgs e);
