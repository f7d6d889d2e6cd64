/*
 * Reads and writes a record made of a 16-bit marker that must equal 24, followed by six
 * sub-records in a fixed order; Write mirrors Read exactly.
 */
using System;
using System.IO;

internal class ComponentBundle : RecordBase
{
    internal SubRecord FirstPart { get; set; }

    internal SubRecord SecondPart { get; set; }

    internal SubRecord ThirdPart { get; set; }

    internal SubRecord FourthPart { get; set; }

    internal SubRecord FifthPart { get; set; }

    internal SubRecord SixthPart { get; set; }

    protected override void Read(BinaryReader A_0)
    {
        int errorCode = 0;
        // Any other marker value throws before any sub-record is read.
        if (BinaryHelper.ReadInt16(A_0) != 24)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
        FirstPart.ReadFrom(A_0);
        SecondPart.ReadFrom(A_0);
        ThirdPart.ReadFrom(A_0);
        FourthPart.ReadFrom(A_0);
        FifthPart.ReadFrom(A_0);
        SixthPart.ReadFrom(A_0);
    }

    protected override void Write(BinaryWriter A_0)
    {
        // The marker is always written as 24, matching the check in Read.
        BinaryHelper.Write(A_0, (short)24);
        FirstPart.WriteTo(A_0);
        SecondPart.WriteTo(A_0);
        ThirdPart.WriteTo(A_0);
        FourthPart.WriteTo(A_0);
        FifthPart.WriteTo(A_0);
        SixthPart.WriteTo(A_0);
    }

    /// <summary>
    /// All six parts are created up front because Read and Write call into them without null
    /// checks.
    /// </summary>
    public ComponentBundle()
    {
        FirstPart = new SubRecord();
        SecondPart = new SubRecord();
        ThirdPart = new SubRecord();
        FourthPart = new SubRecord();
        FifthPart = new SubRecord();
        SixthPart = new SubRecord();
    }
}
