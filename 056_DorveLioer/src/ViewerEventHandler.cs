/*
 * Handler signature taking a sender and plain EventArgs with no extra data.
 */
using System;

internal delegate void ViewerEventHandler(object sender, EventArgs e);
