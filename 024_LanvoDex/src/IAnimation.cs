/*
 * Declares an animation contract over spr1963: a Brush2 timeline, a float progress with getter and
 * setter, and Interpolate along an IPathSource between a start and an end value.
 */
using System;
using System.Drawing.Imaging;

internal interface IAnimation : spr1963
{
    [System.Runtime.CompilerServices.SpecialName]
    Brush2 Timeline();

    [System.Runtime.CompilerServices.SpecialName]
    float Progress();

    [System.Runtime.CompilerServices.SpecialName]
    void SetProgress(float value);

    void Interpolate(IPathSource path, float start, float end);
}
