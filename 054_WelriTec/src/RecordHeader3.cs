/*
 * Holds a record header made of two version numbers and a DocumentSerializer section. The stream
 * constructor reads the major version, then the minor version, then the section. Save writes them
 * in that same order, so the two must change together for saved headers to read back.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class RecordHeader3
{
    private int majorVersion;
    private int minorVersion;
    private DocumentSerializer section = new DocumentSerializer();
    private ByteReader reader = new ByteReader();
    internal int MajorVersion
    {
        get
        {
            return majorVersion;
        }
        set
        {
            majorVersion = value;
        }
    }
    internal int MinorVersion
    {
        get
        {
            return minorVersion;
        }
        set
        {
            minorVersion = value;
        }
    }
    internal DocumentSerializer Section
    {
        get
        {
            return section;
        }
    }
    /// <summary>
    /// Both versions start at zero, alongside the section created at field initialisation.
    /// </summary>
    internal RecordHeader3()
    {
    }
    internal RecordHeader3(Stream stream)
    {
        byte[] buffer = new byte[4];
        majorVersion = reader.ful(stream, buffer);
        minorVersion = reader.ful(stream, buffer);
        section.Read(stream);
    }
    internal void Save(Stream stream)
    {
        reader.ful(stream, majorVersion);
        reader.ful(stream, minorVersion);
        section.Write(stream);
    }
}
