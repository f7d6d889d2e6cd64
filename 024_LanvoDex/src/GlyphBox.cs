/*
 * Holds integer minimum and maximum X and Y bounds as public fields.
 */
using System;
using System.Runtime;
using System.Resources;
using System.Security;
internal class GlyphBox
{
    public Int32 MinX;
    public Int32 MinY;
    public Int32 MaxX;
    public Int32 MaxY;
}
