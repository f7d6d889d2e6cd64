using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// <p>Class NamedEntryGroup.</p>
/// <p/>
/// <p>Holds a name and a list of entries stored in a stream.</p>
/// </summary>
[CLSCompliant(false)]
internal class NamedEntryGroup
{
    #region Field

    /// <summary>
    /// Name of the group
    /// </summary>
    private String _labelSafe;

    private List<CompoundFileStorage> _entries = new List<CompoundFileStorage>();

    private BinaryHelper _utils = new BinaryHelper();

    #endregion

    #region Properties may updateExField

    /// <summary>
    /// Gets the entries.
    /// </summary>
    /// <value>The entries.</value>
    internal List<CompoundFileStorage> Entries
    {
        get
        {
            return _entries;
        }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    internal String Name
    {
        get
        {
            return _labelSafe;
        }
        set
        {
            _labelSafe = value;
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Creates an empty group.
    /// </summary>
    internal NamedEntryGroup()
    {
    }

    /// <summary>
    /// Reads the group from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal NamedEntryGroup(Stream stream)
    {
        byte[] cache = new byte[4];
        // Size of the block
        _utils.ReadCompoundFileInt32(stream, cache);
        int count = _utils.ReadCompoundFileInt32(stream, cache);
        if (count < 0 || count > stream.Length - stream.Position)
            throw new CompoundFileException("Invalid entry count.");

        for (int i = 0; i < count; i++)
        {
            CompoundFileStorage entry = new CompoundFileStorage(stream);
            _entries.Add(entry);
        }
        _labelSafe = _utils.ReadCompoundFileString(stream);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Write entry to specified data stream
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal void Save(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        long first = stream.Position;
        stream.Position += 4;
        int count = _entries.Count;
        _utils.WriteToCompoundFile(stream, count);

        for (int ent = 0; ent < count; ent++)
        {
            CompoundFileStorage file = _entries[ent];
            file.Write(stream);
        }

        _utils.WriteToCompoundFile(stream, _labelSafe);
        long current = stream.Position;
        stream.Position = first;
        _utils.WriteToCompoundFile(stream, (int)(current - first));
        stream.Position = current;
    }
    #endregion
}
