/*
 * An event delegate that takes a sender and RecipientMailEventArgs and returns nothing.
 */
using Spire.License;

internal delegate void ReminderEventHandler(object sender, RecipientMailEventArgs e);
