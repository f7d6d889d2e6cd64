using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

/// <summary>
/// ClientTextbox record
/// </summary>
internal class ClientTextboxRecord : EscherRecordBase
{
    #region Variables
    private int textboxId;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ClientTextboxRecord"/> class.
    /// </summary>
    internal ClientTextboxRecord()
        : base(EscherRecordType.ClientTextbox, 0)
    {

    }
    #endregion

    #region Methods
    #region Protected
    protected override void ReadRecordData(BinaryReader A_0)
    {
        textboxId = A_0.ReadInt32(); // FTXBXSID
    }

    protected override void WriteRecordData(BinaryWriter A_0)
    {
        A_0.Write(textboxId);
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
