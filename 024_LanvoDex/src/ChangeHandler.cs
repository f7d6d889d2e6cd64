/*
 * Event-style delegate that passes a sender and a ChangeArgs and returns nothing.
 */
using System.Security.Permissions;

internal delegate void ChangeHandler(object sender, ChangeArgs e);
