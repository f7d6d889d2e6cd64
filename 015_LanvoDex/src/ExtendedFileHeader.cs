/*
 * Variant of FileHeader whose Validate accepts only root group 61463 instead of 61460; the index,
 * code and value checks match the base.
 */
using System;

internal class ExtendedFileHeader : FileHeader
{
    protected override void Validate()
    {
        // Runs inside the base ReadContent, right after the root is read and before the offset and
        // length.
        if (Root().Group() != 61463)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        if (Root().Index() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        if (Root().Code() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        if (Root().Value() != 8)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }
}
