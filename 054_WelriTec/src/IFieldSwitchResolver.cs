#nullable disable
using WelriTec.Documents.Converters.BinaryDoc.FieldCode;

internal interface IFieldSwitchResolver
{
    /// <summary>
    /// <para>Gets field swtich type by its name.</para>
    /// </summary>
    FieldSwitchType GetSwitchType(string name);
}
