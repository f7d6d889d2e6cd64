/*
 * Builds chart record 4119 with 6 bytes of data. Bytes 0–1 hold the negated overlap and bytes 2–3
 * the gap, both cut to 16 bits. Byte 4 holds layout flags that ApplyCommand sets from the chart
 * kind and shadow setting, and byte 5 stays zero. ApplyCommand writes into the array the
 * constructor allocates, so the constructor has to run first.
 */
using System;

internal class OffsetRecord : RecordBase
{
    internal OffsetRecord(RecordContext context, int overlap, int gap)
    {
        RecordID = 4119;
        Context = context;
        RecordLength = 6;
        DataArray = new byte[6];

        // The overlap is stored with its sign flipped, so an overlap of 25 is written as -25.
        Array.Copy(BitConverter.GetBytes((short)(-overlap)), 0, DataArray, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)gap), 0, DataArray, 2, 2);
    }

    /// <summary>
    /// Sets byte 4 to 1 for clustered bars, 3 for stacked bars, 7 for 100% stacked bars, 2 for
    /// stacked columns and 6 for 100% stacked columns. Other kinds leave byte 4 as it was.
    /// </summary>
    internal void ApplyCommand(TokenKind3 kind, bool hasShadow)
    {
        switch (kind)
        {
            case TokenKind3.BarClustered:
            case TokenKind3.Bar3DClustered:
            case TokenKind3.CylinderBarClustered:
            case TokenKind3.ConeBarClustered:
            case TokenKind3.PyramidBarClustered:
                DataArray[4] = 1;
                break;
            case TokenKind3.BarStacked:
            case TokenKind3.Bar3DStacked:
            case TokenKind3.CylinderBarStacked:
            case TokenKind3.ConeBarStacked:
            case TokenKind3.PyramidBarStacked:
                DataArray[4] = 3;
                break;
            case TokenKind3.Bar100PercentStacked:
            case TokenKind3.Bar3D100PercentStacked:
            case TokenKind3.CylinderBar100PercentStacked:
            case TokenKind3.ConeBar100PercentStacked:
            case TokenKind3.PyramidBar100PercentStacked:
                DataArray[4] = 7;
                break;
            case TokenKind3.ColumnStacked:
            case TokenKind3.Column3DStacked:
            case TokenKind3.CylinderStacked:
            case TokenKind3.ConeStacked:
            case TokenKind3.PyramidStacked:
                DataArray[4] = 2;
                break;
            case TokenKind3.Column100PercentStacked:
            case TokenKind3.Column3D100PercentStacked:
            case TokenKind3.Cylinder100PercentStacked:
            case TokenKind3.Cone100PercentStacked:
            case TokenKind3.Pyramid100PercentStacked:
                DataArray[4] = 6;
                break;
        }

        // The shadow bit is added on top of the layout value, so a stacked bar with shadow gives 3
        // | 8 = 11. For unlisted kinds, repeated calls keep whatever earlier calls left in byte 4.
        if (hasShadow)
        {
            DataArray[4] |= 8;
        }
    }
}
