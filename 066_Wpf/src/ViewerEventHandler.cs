/*
 * Declares an internal delegate type for handlers taking a sender and EventArgs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

internal delegate void ViewerEventHandler(object A_0, EventArgs A_1);
