/*
 * Declares an assembly-internal delegate type for event handlers.
 */
using System;

/// <summary>
/// It has EventHandler's signature, but the two types are not interchangeable.
/// </summary>
internal delegate void ViewerEventHandler(object sender, EventArgs e);
