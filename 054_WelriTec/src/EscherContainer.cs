/*
 * A drawing record whose body is a sequence of child records, read and written through an
 * EscherRecordCollection. ReadBody fills the collection using the record length from the header.
 * Lookups search the direct children by record type or by exact runtime type, or walk the whole
 * tree depth-first to find which container holds a given record. ToString2 brackets the base text
 * and each child's text with the type name.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

/// <summary>
/// A drawing record that holds child records.
/// </summary>
internal class EscherContainer : EscherRecordBase
{
    private EscherRecordCollection children = new EscherRecordCollection();

    internal EscherContainer()
    {
    }

    /// <summary>
    /// Marks the header as a container and sets its type; the parameterless constructor leaves the
    /// header untouched.
    /// </summary>
    internal EscherContainer(EscherRecordType recordType)
    {
        this.Header.IsContainer(true);
        this.Header.RecordType(recordType);
    }

    public override string ToString2()
    {
        int key = 13;
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(BookmarkStart.GetText("", key), GetType().Name);
        sb.AppendFormat(BookmarkStart.GetText("", key), base.ToString2());
        for (int i = 0; i < this.children.Count; i++)
        {
            sb.AppendFormat(BookmarkStart.GetText("", key), this.children[i].ToString());
        }
        sb.AppendFormat(BookmarkStart.GetText("", key), GetType().Name);
        return sb.ToString();
    }

    /// <summary>
    /// Searches only the direct children and returns the first match, or null; nested containers
    /// are not searched.
    /// </summary>
    internal EscherRecordBase FindChild(EscherRecordType recordType)
    {
        for (int i = 0; i < this.children.Count; i++)
        {
            EscherRecordBase record = this.children[i];
            if (record.Header.RecordType() == recordType)
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// A depth-first search that compares children with ==. It returns the container that directly
    /// holds the record, so a record found inside child C yields C, not this. It returns null when
    /// the record is not in the tree.
    /// </summary>
    internal EscherContainer FindContainer(EscherRecordBase record)
    {
        for (int i = 0; i < this.children.Count; i++)
        {
            EscherRecordBase child = this.children[i];
            if (child == record)
            {
                return this;
            }
            if (child is EscherContainer)
            {
                EscherContainer container = (EscherContainer)child;
                EscherContainer found = container.FindContainer(record);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the exact runtime type, so an instance of a subclass of type does not match.
    /// </summary>
    internal EscherRecordBase FindChildOfType(Type type)
    {
        for (int i = 0; i < this.children.Count; i++)
        {
            EscherRecordBase record = this.children[i];
            if (record.GetType() == type)
            {
                return record;
            }
        }
        return null;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        // The record length from the header bounds the bytes the collection reads for the
        // children.
        this.children.Read(reader, this.Header.RecordLength());
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        this.children.Write(writer);
    }

    internal EscherRecordCollection Children
    {
        get { return this.children; }
    }

    internal int Count
    {
        get { return this.children.Count; }
    }

    internal EscherRecordBase this[int index]
    {
        get { return this.children[index]; }
        set { this.children[index] = value; }
    }
}
