/*
 * Holds a creation date and creator and producer strings, and builds a metadata stream from them
 * once, in the constructor, into a fixed 1500-byte buffer. Accept writes a header whose length
 * entry is the used byte count and then exactly those bytes. The getters and setters change only
 * the stored properties, so the buffer keeps the values given at construction.
 */
using System;
using System.Text;
using System.IO;

#region Files
class XmpMetadata2 : sprើ
{
    byte[] encryptKey { get; set; }
    MemoryStream Ms { get; set; }
    DateTime CreateDate { get; set; }
    string ProducerStr { get; set; }
    string CreatorStr { get; set; }

    public XmpMetadata2(DocumentContext2 docContainer, DateTime createDate, string creatorStr, string producerStr)
        : base(docContainer)
    {
        CreateDate = createDate;
        ProducerStr = producerStr;
        CreatorStr = creatorStr;

        encryptKey = new byte[1500];
        // The stream wraps the fixed array and cannot grow, so content beyond 1500 bytes makes
        // Write throw.
        Ms = new MemoryStream(encryptKey);
        Ms.Position = 0;

        // With DateTime.MinValue nothing is written and Position stays 0, so Accept emits an empty
        // stream with length 0.
        if (createDate == DateTime.MinValue)
            return;

        string str = StrCloudClear.ᜀ(31);
        Ms.Write(System.Text.Encoding.ASCII.GetBytes(str), 0, str.Length);
        Ms.WriteByte(239);
        Ms.WriteByte(187);
        Ms.WriteByte(191);
        str = StrCloudClear.ᜀ(32);
        str += StrCloudClear.ᜀ(15);
        str += StrCloudClear.ᜀ(33);
        str += StrCloudClear.ᜀ(34);
        str += StrCloudClear.ᜀ(35);
        str += StrCloudClear.ᜀ(36);
        str += StrCloudClear.ᜀ(37);
        str = str.Replace(StrCloudClear.ᜀ(30),
            PdfContentWriter.FormatDateShort(CreateDate));
        str = str.Replace(StrCloudClear.ᜀ(7), CreatorStr);
        str = str.Replace(StrCloudClear.ᜀ(6), ProducerStr);
        // ASCII gives one byte per character, so str.Length matches the byte count, and any
        // non-ASCII character becomes a question mark.
        Ms.Write(System.Text.Encoding.ASCII.GetBytes(str), 0, str.Length);
    }

    public DateTime GetCreationDate()
    {
        return CreateDate;
    }

    public void SetCreationDate(DateTime value)
    {
        CreateDate = value;
    }

    /// <summary>
    /// Returns the creator string that the constructor substituted into the buffer.
    /// </summary>
    internal string GetTitle()
    {
        return CreatorStr;
    }

    internal void SetTitle(string value)
    {
        CreatorStr = value;
    }

    internal string GetAuthor()
    {
        return ProducerStr;
    }

    internal void SetAuthor(string value)
    {
        ProducerStr = value;
    }

    public override void Accept(PdfWriter2 writer)
    {
        writer.ᜀ((sprើ)this);
        writer.ᜉ();
        writer.ᜁ(StrCloudClear.ᜀ(26), StrCloudClear.ᜀ(27));
        writer.ᜁ(StrCloudClear.ᜀ(17), StrCloudClear.ᜀ(28));
        writer.ᜀ(StrCloudClear.ᜀ(29), (float)Ms.Position);
        writer.ᜈ();

        writer.ᜂ(StrCloudClear.ᜀ(25));
        writer.ᜀ(encryptKey, 0, (int)Ms.Position);
        writer.ᜂ(StrCloudClear.ᜀ(25));

        writer.ᜂ();
    }
}
#endregion
