/*
 * Disposable brush view exposing whether it is empty, its System.Drawing color and its text
 * alignment, all read-only.
 */
using System;
using System.Drawing;

internal partial interface BrushHost : IDisposable
{
    bool IsEmpty { get; }
    Color Color { get; }
    TextAlign Alignment { get; }
}
