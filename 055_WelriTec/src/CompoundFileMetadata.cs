using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// List of strings stored in a stream.
/// </summary>
[CLSCompliant(false)]
internal class CompoundFileMetadata
{
    #region Constants

    private const int _size = 8;

    #endregion
    #region Fi

    private int _sizeSafe = _size; //8 (size of Metadata)
    private List<string> _entries = new List<string>();
    private BinaryHelper _utils = new BinaryHelper();
    #endregion

    #region Properties
    /// <summary>
    /// Gets the entries.
    /// </summary>
    /// <value>The entries.</value>
    internal List<String> Entries
    {
        get
        {
            return _entries;
        }
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Create empty Metadata
    /// </summary>
    internal CompoundFileMetadata()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompoundFileMetadata"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal CompoundFileMetadata(Stream stream)
    {
        byte[] cache = new byte[4];

        _sizeSafe = _utils.ReadCompoundFileInt32(stream, cache);
        int length = _utils.ReadCompoundFileInt32(stream, cache);
        if (_sizeSafe < _size || _sizeSafe - _size > stream.Length - stream.Position)
            throw new CompoundFileException("Invalid metadata size.");

        // For next versions, if the block was extended.
        if (_sizeSafe != _size)
        {
            stream.Position += _sizeSafe - _size;
        }

        if (length < 0 || length > stream.Length - stream.Position)
            throw new CompoundFileException("Invalid entry count.");

        for (int i = 0; i < length; i++)
        {
            string s = _utils.ReadCompoundFileString(stream);
            _entries.Add(s);
        }
    }
    #endregion

    #region Method

    /// <summary>
    /// Stores the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal void Save(Stream stream)
    {
        _utils.WriteToCompoundFile(stream, _sizeSafe);

        int length = _entries.Count;
        _utils.WriteToCompoundFile(stream, length);

        for (int i = 0; i < length; i++)
        {
            string s = _entries[i];
            _utils.WriteToCompoundFile(stream, s);
        }
    }
    #endregion
}
