using System;
using System.IO;
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

/// <summary>
/// This is the horizontal header table for a True Type font. (Named HheaFontTable here: the name HorizontalHeaderTable is
/// 024 HorizontalHeaderTable.2.cs, the hhea reader of TrueTypeFontParser/015 PdfTrueTypeFont, another class.)
/// </summary>
internal class HheaFontTable : FontTable3
{
    /// <summary>
    /// Font header table.
    /// </summary>
    public const string HheaTag = "hhea";

    /// <summary>
    /// Font header table.
    /// </summary>
    public const string HheaTableTag = "hhea";
    private float version;
    private ushort numberOfHMetrics;
    private ushort advanceWidthMax;
    private short minLeftSideBearing;
    private short ascender;
    private short descender;
    private short lineGap;
    private short metricDataFormat;
    private short minRightSideBearing;
    private short xMaxExtent;
    private short caretSlopeRise;
    private short caretSlopeRun;
    private short caretOffset;
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="owner">The owner of the table.</param>
    public HheaFontTable(FontTableOwner owner) : base(owner)
    {
        version = 1.0f;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public HheaFontTable(ChainLink link, uint checksum, uint offset, uint length) : base(link, checksum, offset, length)
    {
    }

    /// <summary>
    /// Gets or sets the number of metrics in the hmtx table.  This is only required
    /// to read the hmtx table.
    /// </summary>
    /// <value> The number of hmetrics.</value>
    public ushort NumberOfHMetrics
    {
        get
        {
            return numberOfHMetrics;
        }
        set
        {
            numberOfHMetrics = value;
        }
    }

    /// <summary>
    /// This will get the maximum advance width.
    /// </summary>
    /// <value> advanceWidthMax</value>
    public ushort AdvanceWidthMax
    {
        get
        {
            return advanceWidthMax;
        }
    }

    /// <summary>
    /// Gets or sets the ascender value.  This is the maximum extent above the
    /// baseline for the font.
    /// </summary>
    /// <value> The ascender.</value>
    public short Ascender
    {
        get
        {
            return ascender;
        }
        set
        {
            ascender = value;
        }
    }

    /// <summary>
    /// Gets or sets the descender value.  This is the maximum extent below the
    /// baseline for the font.
    /// </summary>
    /// <value> The descender.</value>
    public short Descender
    {
        get
        {
            return descender;
        }
        set
        {
            descender = value;
        }
    }

    /// <summary>
    /// This will get the line gap value.  This is the line gap for the font.
    /// </summary>
    /// <value> The line gap.</value>
    public short LineGap
    {
        get
        {
            return lineGap;
        }
    }

    /// <summary>
    /// This will parse the data from the stream into a new table format.
    /// </summary>
    /// <param name="data">The stream of data to parse.</param>
    internal override void Read2(BigEndianReader data)
    {
        
            data.Seek(Length);
            version = data.ReadFixed();
            ascender = data.ReadShort();
            descender = data.ReadShort();
            lineGap = data.ReadShort();
            advanceWidthMax = data.ReadUShort();
            minLeftSideBearing = data.ReadShort();
            minRightSideBearing = data.ReadShort();
            xMaxExtent = data.ReadShort();
            caretSlopeRise = data.ReadInt16();
            caretSlopeRun = data.ReadInt16();
            caretOffset = data.ReadInt16();
            data.ReadInt16();                             // reserved
            data.ReadInt16();                             // reserved
            data.ReadInt16();                             // reserved
            data.ReadInt16();                             // reserved
            metricDataFormat = data.ReadInt16();
            numberOfHMetrics = data.ReadUInt16();
            base.Read2(data);
        
    }

    /// <summary>
    /// This will get the raw data for a table.
    /// </summary>
    internal override void GetTableData(out byte[] buffer, out uint lengthUsed, out uint lengthTotal)
    {
        
            MemoryStream outputStream = null;

            if (IsComplete)
            {
                outputStream = new MemoryStream();
                try
                {
                    using (BigEndianWriter2 out1 = new BigEndianWriter2(outputStream, true))
                    {
                        minLeftSideBearing = 10; 
                        minRightSideBearing = -100; 
                        xMaxExtent = 100; 

                        out1.WriteFixed(version);
                        out1.WriteInt16Value(ascender);
                        out1.WriteInt16Value(descender);
                        out1.WriteInt16Value(lineGap);
                        out1.WriteUInt16Value(advanceWidthMax);
                        out1.WriteInt16Value(minLeftSideBearing);
                        out1.WriteInt16Value(minRightSideBearing);
                        out1.WriteInt16Value(xMaxExtent);
                        out1.WriteInt16(caretSlopeRise);
                        out1.WriteInt16(caretSlopeRun);
                        out1.WriteInt16(caretOffset);
                        out1.WriteInt16((short)0);
                        out1.WriteInt16((short)0);
                        out1.WriteInt16((short)0);
                        out1.WriteInt16((short)0);
                        out1.WriteInt16(metricDataFormat);
                        out1.WriteUInt16(numberOfHMetrics);


                        WriteTable(out1, outputStream, out buffer, out lengthUsed, out lengthTotal); 
                    }
                }
                finally
                {
                    if (outputStream != null)
                    {
                        outputStream.Dispose();
                    }
                }
            }
            else
            {
                base.GetTableData(out buffer, out lengthUsed, out lengthTotal);
            }
    }
}
