/*
 * An event delegate that takes a sender and AddressedMailEventArgs and returns nothing.
 */
using Spire.License;

internal delegate void RuleEventHandler(object sender, AddressedMailEventArgs e);
