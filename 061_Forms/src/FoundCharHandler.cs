/*
 * Event delegate with the standard sender and EventArgs signature, carrying no extra data.
 */
using System;

internal delegate void FoundCharHandler(object sender, EventArgs e);
