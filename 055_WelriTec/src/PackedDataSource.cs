/*
 * Builds a record from a BinaryReader: the constructor passes the input's underlying stream and a
 * new MemoryStream to a helper, then wraps that buffer in a ValueReader. It reads a first name and
 * loops while the reader accepts it, reading one child name per pass and dispatching on it.
 * Branches build the payload, decode two byte arrays from Base64 text, or check items in turn. A
 * null or unrecognised name throws InvalidOperationException, so construction either finishes or
 * fails as a whole. The three accessors return whatever was read, and any field never assigned
 * stays null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec.Collections;

internal class PackedDataSource : ReadableRecord
{
    /// <summary>
    /// Set only by ReadBytes; a repeated matching name overwrites the earlier value.
    /// </summary>
    private byte[] primaryBytes;

    private byte[] secondaryBytes;

    /// <summary>
    /// Readonly, so it can be assigned only in the constructor, which is why the PayloadObject is
    /// built inline there.
    /// </summary>
    private readonly PayloadObject payload;

    /// <summary>
    /// Initializes a new instance of the <see cref="PackedDataSource" /> class.
    /// </summary>
    internal PackedDataSource(BinaryReader input)
    {
        MemoryStream buffer;
        ValueReader reader;
        string elementName;
        string childName;

        buffer = new MemoryStream();
        StringHelper.ᜀ(input.BaseStream, buffer);
        reader = new ValueReader(buffer);
        // This first name is passed to reader.ᜃ on every pass as the loop condition.
        elementName = reader.ᜭ();

        while (reader.ᜃ(elementName))
        {
            childName = reader.ᜭ();
            if (childName == null)
                throw new InvalidOperationException(ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 6));

            if (childName == ColumnCollection.b("+F;BQC7H1", 6))
                ReadChildren(reader);
            else if (childName == ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 6))
                ReadBytes(reader);
            else if (childName == ColumnCollection.b("", 6))
                continue;
            else if (childName == ColumnCollection.b("", 6))
                continue;
            else if (childName == ColumnCollection.b("", 6))
                payload = new PayloadObject(reader);
            else
                throw new InvalidOperationException(ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 6));
        }
    }

    /// <summary>
    /// Loops while reader.ᜧ returns true; the first item for which ᜂ returns false throws and
    /// aborts construction.
    /// </summary>
    private void ReadChildren(ValueReader reader)
    {
        while (reader.ᜧ())
        {
            if (!ᜂ(reader))
                throw new InvalidOperationException(ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 14));
        }
    }

    private void ReadBytes(ValueReader reader)
    {
        string name;

        while (reader.ᜧ())
        {
            name = reader.ᜭ();
            if (name == null)
                throw new InvalidOperationException(ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 14));

            if (name == ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 14))
                primaryBytes = Convert.FromBase64String(reader.ᜪ());
            else if (name == ColumnCollection.b("-4/%.0-5'+4B9'1(0", 14))
                secondaryBytes = Convert.FromBase64String(reader.ᜪ());
            else
                throw new InvalidOperationException(ColumnCollection.b("\x003C\x0039\x0039\x004F\x004E\x0042\x004E\x004B\x0030\x007E\x007A\x005B\x0064", 14));
        }
    }

    [SpecialName]
    internal byte[] PrimaryBytes()
    {
        // Returns the stored array itself, so a caller that writes to it changes this record's
        // data.
        return primaryBytes;
    }

    [SpecialName]
    internal byte[] SecondaryBytes()
    {
        return secondaryBytes;
    }

    [SpecialName]
    internal PayloadObject Payload()
    {
        return payload;
    }
}
