#region usings

using System.IO;

#endregion

/// <summary>
/// Abstract base class for versioned binary records.
/// </summary>
internal abstract class BinaryRecord : EscherPropertyBase
{
    #region internal members

    // Reads the record body.
    internal abstract void ReadBody(BinaryReader reader);

    // Writes the record body.
    internal abstract void WriteBody(BinaryWriter writer);

    #endregion

    #region private members

    // Record version.
    private int version;

    #endregion

    #region protected constructors

    // Create record from identifier and version.
    protected BinaryRecord(int id, int version)
        : base(id)
    {
        this.version = version;
    }

    #endregion

    #region internal properties

    internal override bool IsLeaf
    {
        get { return true; }
    }

    internal override int GetLength()
    {
        return 0;
    }

    // Record version property.
    internal int Version
    {
        get { return version; }
        set { version = value; }
    }

    #endregion
}
