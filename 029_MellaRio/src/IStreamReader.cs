/*
 * A disposable source that exposes, through getter methods only, a BrushHost, a BorderWriter
 * layout, an integer scale and an ImageFormat2 format.
 */
using System;

internal partial interface IStreamReader : IDisposable
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]
    BrushHost Host();

    [System.Runtime.CompilerServices.SpecialName]
    BorderWriter Layout();

    [System.Runtime.CompilerServices.SpecialName]
    int Scale();

    [System.Runtime.CompilerServices.SpecialName]
    ImageFormat2 Format();
}
