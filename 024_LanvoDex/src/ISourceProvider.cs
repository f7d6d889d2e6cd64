/*
 * Supplies a spr7289 value through a single GetSource method.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer.Entities;

internal interface ISourceProvider {
    spr7289 GetSource();
}
