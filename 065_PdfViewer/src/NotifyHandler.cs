/*
 * Declares an event-style callback that receives a sender and an EventArgs.
 */
using System;

internal delegate void NotifyHandler(object sender, EventArgs e);
