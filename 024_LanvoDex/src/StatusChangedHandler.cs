/*
 * An event handler delegate that follows the sender and arguments pattern, carrying
 * StatusEventArgs.
 */
using System.Web;
using System.Web.SessionState;

internal delegate void StatusChangedHandler(object sender, StatusEventArgs e);
