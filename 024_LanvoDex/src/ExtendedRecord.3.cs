/*
 * Reads and writes a record made of a 16-bit tag of 24 followed by six SubRecord parts. The parts
 * go in a fixed order: head, body, tail, footer, index, trailer. The constructor creates all six
 * parts, and ReadFields and WriteFields call each one's Read or Write through its getter with no
 * null check, so every slot must hold an instance before either method runs.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal partial class ExtendedRecord : RecordBase
{
    internal SubRecord GetHead()
    {
        {
            return head;
        }
    }
    internal void SetHead(SubRecord value)
    {
        {
            head = value;
        }
        
    }
    internal SubRecord GetBody()
    {
        while (true)
        {
            return body;
        }
    }
    internal void SetBody(SubRecord value)
    {
        while (true)
        {
            body = value;
            return;
        }
    }
    internal SubRecord GetTail()
    {
        {
            return tail;
        }
    }
    internal void SetTail(SubRecord value)
    {
        {
            tail = value;
        }
        
    }
    internal SubRecord GetFooter()
    {
        {
            return footer;
        }
    }
    internal void SetFooter(SubRecord value)
    {
        {
            footer = value;
        }
        
    }
    internal SubRecord GetIndex()
    {
        {
            return index;
        }
    }
    internal void SetIndex(SubRecord value)
    {
        while (true)
        {
            index = value;
            return;
        }
    }
    internal SubRecord GetTrailer()
    {
        {
            return trailer;
        }
    }
    internal void SetTrailer(SubRecord value)
    {
        {
            trailer = value;
        }
        
    }
    protected override void ReadFields(BinaryReader reader)
    {
        int num = 4;
        // The tag must be 24, and any other value throws before any part is read. In that case all
        // six parts keep whatever they held before.
        if (BinaryHelper.ReadInt16(reader) != 24)
        {
            throw new Exception(PdfNamedAction.GetString("", num));
        }
        // Parts are read in the same order WriteFields writes them. Changing the order in one
        // method without the other breaks reading back written output.
        GetHead().Read(reader);
        GetBody().Read(reader);
        GetTail().Read(reader);
        GetFooter().Read(reader);
        GetIndex().Read(reader);
        GetTrailer().Read(reader);
    }
    protected override void WriteFields(BinaryWriter writer)
    {
        while (true)
        {
            // Writes the same tag of 24 that ReadFields checks, so output from this method passes
            // that check when read back.
            BinaryHelper.Write(writer, (short)24);
            GetHead().Write(writer);
            GetBody().Write(writer);
            GetTail().Write(writer);
            GetFooter().Write(writer);
            GetIndex().Write(writer);
            GetTrailer().Write(writer);
            return;
        }
    }
    public ExtendedRecord()
        : base()
    {
        // Creating every part here lets ReadFields fill the existing instances and lets
        // WriteFields run on a fresh record without setters being called first.
        this.head = new SubRecord();
        this.body = new SubRecord();
        this.tail = new SubRecord();
        this.footer = new SubRecord();
        this.index = new SubRecord();
        this.trailer = new SubRecord();
    }
}
