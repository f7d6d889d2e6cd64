/*
 * Declares a delegate for handlers taking a sender and an sprᾹ argument.
 */
using Spire.DorveLioer.Forms;

internal delegate void ViewerEventHandler(object sender, sprᾹ e);
