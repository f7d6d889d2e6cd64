/*
 * Event-style delegate that passes a sender and a NotifyArgs and returns nothing.
 */
using System.Drawing.Printing;
using System.Security.Permissions;

internal delegate void NotifyHandler(object sender, NotifyArgs e);
