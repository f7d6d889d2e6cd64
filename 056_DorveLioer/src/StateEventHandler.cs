/*
 * Declares a delegate for handlers taking a sender and System.EventArgs.
 */
using System;

internal delegate void StateEventHandler(object sender, System.EventArgs e);
