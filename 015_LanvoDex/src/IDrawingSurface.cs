/*
 * Disposable drawable with a Canvas3 owner, drawn onto Graphics2 at x, y.
 */
using System;
using System.Runtime.CompilerServices;

internal interface IDrawingSurface : IDrawable, IDisposable
{
    [SpecialName]
    Canvas3 Owner();

    void Draw(Graphics2 graphics, float x, float y);
}
