/*
 * Describes a record whose fixed prefix comes from CreateDefault, which both seeds new buffers and
 * is matched against input in VerifySignature. The category depends on whether Extra and Trailer
 * are both set, and the length follows from the category.
 */
using Spire.License;
using LanvoDex.Actions;
using System;
using System.Printing;
using System.IO;
using System.IO.Packaging;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

internal class CmapHeader : EncryptionEntry
{
    public static ValueStore CreateDefault()
    {
        ValueStore tx = new ValueStore();
        tx.ReplaceExtraShort(0);
        tx.AddShort(1760);
        tx.AddShort(1761);
        tx.ReplaceInt(61470);
        return tx;
    }

    public override ValueStore CreateBuffer()
    {
        return CreateDefault();
    }

    protected override bool HasValidTag()
    {
        return this.Header.Category == 1761;
    }

    /// <summary>
    /// Category 1760 gives 17 bytes (0x11); any other value, including 1761, gives 33.
    /// </summary>
    protected override int ComputeLength()
    {
        if (this.Header.Category != 1760)
        {
            return 33;
        }

        return (0x11);
    }

    protected override short ResolveCategory()
    {
        int tx;
        if (this.Extra != null && this.Trailer != null)
        {
            tx = 1761;
        }
        else
        {
            tx = 1760;
        }

        return ((short) tx);
    }

    protected override void VerifySignature(BinaryReader reader)
    {
        int z = 0xF;

        // A read that does not match the default prefix throws, so parsing stops here.
        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.b("reece", z));
        }
    }

    public CmapHeader()
    {
    }
}
