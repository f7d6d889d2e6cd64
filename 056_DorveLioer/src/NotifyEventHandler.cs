/*
 * Declares a delegate for handlers taking a sender and plain EventArgs.
 */
using System;

internal delegate void NotifyEventHandler(object sender, EventArgs e);
