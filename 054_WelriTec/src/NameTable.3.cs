using System.Collections.Specialized;
using System.IO;

/// <summary>
/// Stores all the comments' authors. The Author referenced by an annotation (SBkd) is referenced by
/// index into this table.
/// </summary>
internal class NameTable
{
    private const string UnknownName = "Unknown";

    private readonly StringCollection names;

    /// <summary>
    /// Constructor used for reading the table from a document.
    /// </summary>
    /// <param name="fileInfo">FileInformationBlock for the document this table belongs to.</param>
    /// <param name="tableStream">Stream containing the table data.</param>
    internal NameTable(FileInformationBlock fileInfo, BinaryReader tableStream)
    {
        names = new StringCollection();
        BinaryWriterHelper.aelf(tableStream, fileInfo.Clx.Slot36, names);
    }

    /// <summary>
    /// Constructor used to set up an empty Comment Author String Table.
    /// </summary>
    internal NameTable()
    {
        names = new StringCollection();
        names.Add(WelriTec.Collections.ColumnCollection.b("", 8));
    }

    /// <summary>
    /// Writes the comment author string table to the tableStream.
    /// </summary>
    /// <param name="tableStream">The tableStream to write the table to.</param>
    /// <returns>The number of bytes written.</returns>
    internal int Write(BinaryWriter tableStream)
    {
        return BinaryWriterHelper.aelf(tableStream, names);
    }

    /// <summary>
    /// Returns the author's name for a given index.
    /// </summary>
    /// <param name="index">The author index.</param>
    /// <returns>The author's name at the corresponding index.</returns>
    internal string GetName(int index)
    {
        if (index >= 0 && index < names.Count)
        {
            return names[index];
        }

        return WelriTec.Collections.ColumnCollection.b("", 16);
    }

    /// <summary>
    /// Returns the index for the author.
    /// </summary>
    /// <param name="author">The author's name to get the index for.</param>
    /// <returns>The index for the author.</returns>
    internal int IndexOfName(string author)
    {
        int index;
        index = names.IndexOf(author);
        if (index < 0)
        {
            index = AddName(author);
        }

        return index;
    }

    /// <summary>
    /// Adds an new entry into the table.
    /// </summary>
    internal int AddName(string author)
    {
        names.Add(author);
        return names.Count - 1;
    }
}
