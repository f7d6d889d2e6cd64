/*
 * Disposable element whose font can only be set, while its color and index can be both read and
 * set.
 */
using System;
using System.Drawing;

internal partial interface ElementBase : IDisposable
{
    Font Font { set; }
    Color Color { get; set; }
    int Index { get; set; }
}
