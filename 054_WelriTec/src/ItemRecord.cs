/*
 * Reads and writes one fixed-layout record: seven 16-bit fields, an item count, four encoded
 * strings, then that many keyed payloads. The constructor jumps to an offset held in the context,
 * reads the record and then returns the stream to where it was. Write emits the same layout at the
 * writer's current position and returns how many bytes it wrote. The four string setters reject
 * values longer than 255 characters.
 */
using System;
using System.IO;

internal class ItemRecord
{
    private readonly bool isEnabled;
    private readonly bool isVisible;
    private readonly bool isLocked;
    private readonly ItemKind3 kind;
    private readonly int level;
    private readonly ItemCategory category;
    private string title;
    private string author;
    private string description;
    private string notes;
    private readonly ItemList items = new ItemList();

    internal ItemRecord(DocumentContext5 context, BinaryReader reader, int encoding)
    {
        // When afff is zero nothing is read, so the flags stay false, the codes and level stay
        // zero, the strings stay null and Items stays empty.
        if (context.rdk.ogo.afff != 0)
        {
            long savedPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = context.rdk.ogo.affe;
            this.isEnabled = reader.ReadInt16() != 0;
            this.isVisible = reader.ReadInt16() != 0;
            this.isLocked = reader.ReadInt16() != 0;
            // This 16-bit word is read and discarded; Write puts a zero in its place so both sides
            // keep the same offsets.
            reader.ReadInt16();
            this.kind = (ItemKind3)reader.ReadInt16();
            this.level = reader.ReadInt16();
            this.category = (ItemCategory)reader.ReadInt16();
            // The count is read before the strings but used after them, because the payloads come
            // after the four strings in the stream.
            int num = reader.ReadInt16();
            this.title = StringCodec2.urp(reader, encoding);
            this.author = StringCodec2.urp(reader, encoding);
            this.description = StringCodec2.urp(reader, encoding);
            this.notes = StringCodec2.urp(reader, encoding);
            for (int i = 0; i < num; i++)
            {
                this.items.dla(new KeyedPayload(reader, encoding));
            }
            // Restoring the saved position lets the caller go on reading from where it was before
            // the jump.
            reader.BaseStream.Position = savedPosition;
        }
    }

    internal int Write(BinaryWriter writer, int encoding)
    {
        int num;
        long position = writer.BaseStream.Position;
        writer.Write((short)(this.isEnabled ? 1 : 0));
        writer.Write((short)(this.isVisible ? 1 : 0));
        writer.Write((short)(this.isLocked ? 1 : 0));
        writer.Write((short)0);
        writer.Write((short)this.kind);
        writer.Write((short)this.level);
        writer.Write((short)this.category);
        writer.Write((short)this.Items.dla());
        StringCodec2.urk(writer, this.title, encoding, true);
        StringCodec2.urk(writer, this.author, encoding, true);
        StringCodec2.urk(writer, this.description, encoding, true);
        StringCodec2.urk(writer, this.notes, encoding, true);
        for (num = 0; num < this.Items.dla(); num++)
        {
            this.Items.dla(num).Save(writer, encoding);
        }
        // The length comes from the stream positions, so it is the 16 bytes of fixed fields plus
        // whatever the strings and payloads took.
        return (int)(writer.BaseStream.Position - position);
    }

    internal bool IsEnabled => 
        this.isEnabled;

    internal bool IsVisible => 
        this.isVisible;

    internal bool IsLocked => 
        this.isLocked;

    internal string Title
    {
        get => this.title;
        set => this.title = ValidateLength(value);
    }

    internal string Author
    {
        get => this.author;
        set => this.author = ValidateLength(value);
    }

    internal string Description
    {
        get => this.description;
        set => this.description = ValidateLength(value);
    }

    internal string Notes
    {
        get => this.notes;
        set => this.notes = ValidateLength(value);
    }

    internal ItemKind3 Kind => 
        this.kind;

    internal ItemCategory Category => 
        this.category;

    internal int Level => 
        this.level;

    internal ItemList Items => 
        this.items;

    /// <summary>
    /// Up to 255 (0xff) characters pass; 256 throw. A null value throws on the Length check.
    /// </summary>
    private static string ValidateLength(string value)
    {
        if (value.Length > 0xff)
        {
            throw new InvalidOperationException(nameof(author));
        }
        return value;
    }
}
