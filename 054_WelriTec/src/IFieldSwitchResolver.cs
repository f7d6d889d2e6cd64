#nullable disable
using WelriTec.Documents.Converters.BinaryDoc.FieldCode;

internal interface IFieldSwitchResolver
{
#if WELRITEC_IFIELDSWITCHRESOLVER_UNUSED // implemented and called by nothing built; FieldSwitchType is declared nowhere (its 055 FieldInstruction twin names it too) (WT322 S32)
    /// <summary>
    /// <para>Gets field swtich type by its name.</para>
    /// </summary>
    FieldSwitchType GetSwitchType(string name);
#endif
}
