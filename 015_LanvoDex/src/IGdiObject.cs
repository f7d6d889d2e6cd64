/*
 * Contract for an object reporting its MfGdiObjectType and an integer index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal interface IGdiObject
{
    MfGdiObjectType ObjectType();

    int Index();
}
