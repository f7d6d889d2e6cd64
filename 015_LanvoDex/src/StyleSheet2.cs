/*
 * Holds a defaults container followed by a run of style property records, read until the stream
 * ends and written back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class StyleSheet2 : RecordBase
{
    public ContainerRecord Defaults
    {
        get
        {
            return xai;
        }
    }
   
    public ArrayList Styles
    {
        get
        {
            return xaj;
        }
    }

    public StyleSheet2()
    {
        xai = new ContainerRecord();
        xaj = new ArrayList();
    }

    protected override void Read(BinaryReader reader)
    {
        Defaults.Read(reader);
        while (true)
        {
            // Reading Length and Position requires a seekable stream.
            if (reader.BaseStream.Position >= reader.BaseStream.Length)
            {
                break;
            }
            try
            {
                PropertyRecord record = new PropertyRecord();
                record.Read(reader);
                Styles.Add(record);
            }
            catch (Exception)
            {
                // Any exception while reading a record ends the loop without being rethrown; the
                // failing record is not added, and the styles read so far are kept.
                break;
            }
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        Defaults.Write(writer);
        foreach (PropertyRecord record in Styles)
        {
            record.Write(writer);
        }
    }
}
