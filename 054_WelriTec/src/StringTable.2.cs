using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;

/// <summary>
/// Stores a list of strings together with the size of its header.
/// </summary>
[CLSCompliant(false)]
internal class StringTable
{
    private const int cbLength = 8;

    #region Properties

    /// <summary>
    /// The stored strings
    /// </summary>
    internal List<String> Strings
    {
        get { return lstFsptLayoutInformation; }
    }

    /// <summary>
    /// The size of the header
    /// </summary>
    private Int32 lcb = cbLength;

    /// <summary>
    /// The list of stored strings.
    /// </summary>
    private List<String> lstFsptLayoutInformation = new List<String>();

    /// <summary>
    /// A helper class for reading/writing primitive types
    /// </summary>
    private StreamHelper converter = new StreamHelper();
    #endregion

    #region Constructors
    /// <summary>
    /// Creates a new empty StringTable
    /// </summary>
    internal StringTable()
    {

    }

    /// <summary>
    /// Parses a StringTable from the Stream and sets the property values
    /// </summary>
    /// <param name="stream">Stream to read from</param>
    internal StringTable(Stream stream)
    {
        byte[] buff = new byte[4];

        lcb = converter.ᜀ(stream, buff);
        int count = converter.ᜀ(stream, buff);

        if (lcb != cbLength)
        {
            stream.Position += lcb - cbLength;
        }

        for (int i = 0; i < count; i++)
        {
            String s = converter.ᜁ(stream);
            lstFsptLayoutInformation.Add(s);
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Writes the contents of the object to the specified stream.
    /// </summary>
    /// <param name="stream">Stream to write into</param>
    internal void Save(Stream stream)
    {
        //Write the size of the header
        converter.ᜀ(stream, lcb);

        //Write the count of entries
        Int32 count = lstFsptLayoutInformation.Count;
        converter.ᜀ(stream, count);

        //Write in each entry
        for (Int32 i = 0; i < count; i++)
        {
            String value = lstFsptLayoutInformation[i];
            converter.ᜀ(stream, value);
        }
    }
    #endregion
}
