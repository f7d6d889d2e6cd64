/*
 * Holds a kind number that chooses which body record is serialized; reading and writing hand off
 * to that body. SetKind must be called before ReadData, because without a body nothing is read or
 * written.
 */
using System.IO;

#pragma warning disable

internal partial class VariantRecord : RecordBase
{
    #region Properties
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetKind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetKind(ushort value)
    {
        this.kind = value;
        // Each call replaces the body with a new empty one, discarding data read earlier; any kind
        // outside 1 to 4, such as 5, leaves the body null.
        this.body = null;

        switch (this.kind)
        {
            case 1:
                this.body = new VariantBodyA();
                break;
            case 2:
                this.body = new VariantBodyB();
                break;
            case 3:
                this.body = new VariantBodyC();
                break;
            case 4:
                this.body = new VariantBodyD();
                break;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RecordBase GetBody()
    {
        return this.body;
    }
    #endregion

    #region Methods
    protected override void ReadData(BinaryReader reader)
    {
        if (this.GetBody() != null)
            this.GetBody().Read(reader);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        if (this.GetBody() != null)
            this.GetBody().Write(writer);
    }
    #endregion
}
