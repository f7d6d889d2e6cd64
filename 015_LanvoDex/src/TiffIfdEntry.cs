using System;

/// <summary>
/// A single field of an image file directory.
/// </summary>
internal class TiffIfdEntry
{
    /// <summary>
    /// Size of an encoded field in bytes
    /// </summary>
    public const int EntrySize = 12;

    /// <summary>
    /// A TiffTag enum determines what the field represents
    /// </summary>
    public LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag Tag;

    /// <summary>
    /// Field type - an enum that represents the type of the value field
    /// </summary>
    public LanvoDex.General.Render.Decode.Tiff.Enums.TiffType Type;

    /// <summary>
    /// Number of values
    /// </summary>
    public int Count;

    /// <summary>
    /// File offset to values or actual value, if data fits in 4 bytes
    /// </summary>
    public uint Value;

    /// <summary>
    /// Describe field instance values in a somewhat human readable way.
    /// </summary>
    public string Describe()
    {
        string s = 
                    this.Tag.ToString ()
               + 

             ""
               + 
                    this.Type.ToString()+ 

         ""+        this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return s;
    }
}
