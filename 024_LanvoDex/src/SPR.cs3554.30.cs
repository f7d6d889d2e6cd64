/*
 * Describes a record format whose type code is 1760 or 1761: a default builder lists both codes,
 * the header's code selects the extended flag and exit code, and reading checks the input against
 * a fresh default builder, throwing on a mismatch.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordFormatCodec : RecordCodecBase
{
    public static RecordBuilder CreateDefault()
    {
        RecordBuilder builder = new RecordBuilder();
        builder.SetFlags(0);
        builder.AddType((short)1760);
        builder.AddType((short)1761);
        builder.SetLength(61470);
        return builder;
    }

    public override RecordBuilder GetBuilder()
    {
        return CreateDefault();
    }

    protected override bool IsExtendedType()
    {
        return GetHeader().GetTypeCode() == 1761;
    }

    protected override int GetExitCode()
    {
        // Any code other than 1760, including 1761, gives 33.
        if (GetHeader().GetTypeCode() != 1760)
        {
            return 33;
        }
        return 17;
    }

    protected override short ResolveCode()
    {
        // Both parts must be non-null to select 1761; otherwise 1760.
        if (GetPrimary() != null && GetSecondary() != null)
        {
            return 1761;
        }
        return 1760;
    }

    protected override void ReadValidate(BinaryReader reader)
    {
        // A new default builder is made on each call, so reads share no builder state.
        if (!RecordBuilder.Read(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.DecodeString("\u0015o瘼\ue860", 18));
        }
    }

    public RecordFormatCodec()
    {
    }
}
