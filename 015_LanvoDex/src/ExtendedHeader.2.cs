/*
 * Same header record as FileHeader, except that its validation accepts descriptor index 61463
 * where the base expects 61460.
 */
using LanvoDex.Actions;
using System;

internal class ExtendedHeader : FileHeader
{
    protected override void Validate()
    {
        if (Descriptor.Kind != 0 || Descriptor.Level != 0 || Descriptor.Index != 61463 || Descriptor.Offset != 8)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }
}
