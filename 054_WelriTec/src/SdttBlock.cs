/*
 * Represents a block with a type, id, position, optional text and a list of SdtItem entries, built
 * either from values or by reading a binary stream. Write emits the tag 12, the length, id,
 * position, type, item count and text byte length, then the items, then the text, which is the
 * same order the reading constructor expects.
 */
using WelriTec.Documents.Converters.BinaryDoc.Markup;
using System;
using System.Collections;
using System.IO;

internal class SdttBlock
{
    private const int HeaderTag = 12;
    private readonly Sdtt type;
    private readonly int id;
    private readonly int position;
    private readonly string text;
    private readonly int length;
    private readonly ArrayList items = new ArrayList();

    internal SdttBlock(Sdtt type, int id, int position, string text)
    {
        this.type = type;
        this.id = id;
        this.position = position;
        this.text = text;
    }

    internal SdttBlock(BinaryReader reader)
    {
        // Skips the two-byte tag that Write emits, without checking its value.
        reader.ReadInt16();
        this.length = reader.ReadInt32();
        this.id = reader.ReadInt32();
        this.position = reader.ReadInt32();
        this.type = (Sdtt) reader.ReadInt32();
        int num = reader.ReadInt32();
        // Byte length of the text; when it is zero or less, text stays null.
        int num2 = reader.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            this.items.Add(new SdtItem(reader));
        }
        if (num2 > 0)
        {
            this.text = FixedTextCodec.ReadString(reader, num2);
        }
    }

    /// <summary>
    /// The length argument is written as given and the stored length field is not used; blocks
    /// built from values keep length 0.
    /// </summary>
    internal void Write(BinaryWriter writer, int length)
    {
        writer.Write((short) 12);
        writer.Write(length);
        writer.Write(this.id);
        writer.Write(this.position);
        writer.Write((int) this.Type());
        writer.Write(this.items.Count);
        // Two bytes per character plus two, so the text "abc" gives 3*2+2 = 8; empty text gives 0.
        int textLength = DataUtilities.HasText(this.text) ? (this.text.Length * 2) + 2 : 0;
        writer.Write(textLength);
        foreach (SdtItem item in this.items)
        {
            item.Write(writer);
        }
        if (DataUtilities.HasText(this.text))
        {
            FixedTextCodec.WriteString(this.text, writer);
        }
    }

    internal Sdtt Type()
    {
        return this.type;
    }

    internal int Id()
    {
        return this.id;
    }

    internal int Position()
    {
        return this.position;
    }

    /// <summary>
    /// Returns an empty string in place of null or any text that HasText rejects.
    /// </summary>
    internal string Text()
    {
        if (!DataUtilities.HasText(this.text))
        {
            return "";
        }
        return this.text;
    }

    internal ArrayList Items()
    {
        return this.items;
    }

    internal int Length()
    {
        return this.length;
    }
}
