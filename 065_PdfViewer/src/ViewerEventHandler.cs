/*
 * Declares an internal event delegate that takes a sender and EventArgs and returns nothing.
 */
using System;

internal delegate void ViewerEventHandler(object sender, EventArgs args);
