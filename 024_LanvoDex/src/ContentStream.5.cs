using System;
using System.Collections;
using System.IO;

/// <summary>
/// Represents a table of records followed by their complex data.
/// </summary>
internal partial class ContentStream : FlagRecordBase
{
    /// <summary>
    /// Gets general records data.
    /// </summary>
    /// <returns>Records data.</returns>
    public ArrayList Items()
    {
        return items;
    }

    public byte[] Payload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    /// <summary>
    /// .ctor.
    /// </summary>
    /// <param name="blockStart">Block start.</param>
    /// <param name="blockEnd">Number of records.</param>
    public ContentStream(int blockStart, int blockEnd) : base()
    {
        items = new ArrayList();
        count = blockEnd;
    }

    /// <summary>
    /// .ctor.
    /// </summary>
    public ContentStream() : base()
    {
        items = new ArrayList();
    }
    #region Overriden methods
    /// <summary>
    /// Reads the data from the specified BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader to read the data from.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        long startPos = 0;
        startPos = reader.BaseStream.Position;
        // Read all records
        for (int i = 0; i < count; i++)
        {
            // Read generall record data
            ContentItem generalRec = new ContentItem();
            generalRec.Read(reader);
            Items().Add(generalRec);
        }
        // Parse got data.
        foreach (ContentItem rec in Items())
        {
            // Check, if the record carries complex data
            if (rec.Property().IsComplex() && rec.Value() > 0)
            {
                // Mark properties
                PropertyKind.Properties recProp = rec.Property().Kind();
                if (recProp == PropertyKind.Properties.pGuides)
                {
                    // Add specific data format
                    rec.Property().SetComplexData(new GuidesSection());
                    // Read specific records data
                    rec.Property().ComplexData().Read(reader);
                }
                else if (recProp == PropertyKind.Properties.pSegmentInfo)
                {
                    // Add specific data format
                    rec.Property().SetComplexData(new SegmentInfoSection());
                    // Read records data
                    rec.Property().ComplexData().Read(reader);
                }
                else if (recProp == PropertyKind.Properties.pConnectionSites)
                {
                    // Add specific data format
                    rec.Property().SetComplexData(new ConnectionSitesSection());
                    // Read records data
                    rec.Property().ComplexData().Read(reader);
                }
                else if (recProp == PropertyKind.Properties.pVertices)
                {
                    // Add specific data format
                    rec.Property().SetComplexData(new VerticesSection());
                    // Read records data
                    rec.Property().ComplexData().Read(reader);
                }
                else
                {
                    long size = (long)rec.Value();
                    if (size < 0 || size > int.MaxValue ||
                        (reader.BaseStream.CanSeek && size > reader.BaseStream.Length - reader.BaseStream.Position))
                    {
                        throw new Exception(WMFMessages.InvalidMetaStructure);
                    }
                    // Add specific data format
                    rec.Property().SetComplexData(new ByteCountSection((int)size));
                    // Read records data
                    rec.Property().ComplexData().Read(reader);
                }
            }
        }
    }

    /// <summary>
    /// Writes the data to the specified BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter to write the data to.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Generate all records data
        foreach (ContentItem rec in Items())
        {
            // Write genral  data for all records
            rec.Write(writer);
        }
        // Generate all records data
        foreach (ContentItem generalRec in Items())
        {
            // Write specific data for all records
            if (generalRec.Property().IsComplex() && generalRec.Property().ComplexData() != null)
            {
                generalRec.Property().ComplexData().Write(writer);
            }
        }
    }


    #endregion
}
