/*
 * Reads and writes the body of a ClientTextbox OfficeArt record, which holds only one 32-bit
 * textbox identifier, and exposes that identifier through the overloaded TextboxId getter and
 * setter.
 */
using System.IO;
using WelriTec.Core.Escher;

/// <summary>
/// ClientTextbox record
/// </summary>
internal class ClientTextboxRecord : OfficeArtRecord
{
    #region Variables
    private int textboxId;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ClientTextboxRecord"/> class.
    /// </summary>
    internal ClientTextboxRecord(WelriTec.Document doc)
        : base(MSOFBT.msofbtClientTextbox, 0, doc)
    {

    }
    #endregion

    #region Methods
    #region Protected
    protected override void ReadBody(Stream A_0)
    {
        textboxId = ReadInt32(A_0); // FTXBXSID
    }

    protected override void WriteBody(Stream A_0)
    {
        WriteInt32(A_0, textboxId);
    }

    internal override OfficeArtRecord Duplicate()
    {
        // The copy gets its own clone of the header rather than whatever MemberwiseClone carried
        // over, so changing one record's header leaves the other unchanged.
        ClientTextboxRecord copy = (ClientTextboxRecord)MemberwiseClone();
        copy.SetHeader(GetHeader().Clone());
        return copy;
    }
    #endregion

    #region Internal
    internal int TextboxId()
    {
        return textboxId;
    }
    internal void TextboxId(int A_0)
    {
        textboxId = A_0;
    }
    #endregion
    #endregion
}
