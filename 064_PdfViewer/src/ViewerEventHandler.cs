/*
 * Event signature taking a sender and plain EventArgs, matching EventHandler.
 */
using System;

internal delegate void ViewerEventHandler(object sender, EventArgs e);
