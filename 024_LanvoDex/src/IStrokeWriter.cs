/*
 * Disposable resource that gives a stroke color and moves a path to a pair of float coordinates.
 */
using System;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IStrokeWriter : ResourceBase, IDisposable
{
    ColorValue4 StrokeColor();

    void MoveTo(GraphicsPath2 A_0, float A_1, float A_2);
}
