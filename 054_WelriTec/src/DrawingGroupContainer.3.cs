/// <summary>
/// Escher drawing-group container typed msofbtDggContainer; each accessor returns the first direct
/// child of exactly EscherBackground or ClientDataRecord type, or null.
/// </summary>
internal class DrawingGroupContainer : ShapeContainer
{
    internal EscherBackground MainChild() => FindChildByClrType(typeof(EscherBackground)) as EscherBackground;

    internal ClientDataRecord SecondaryChild() => FindChildByClrType(typeof(ClientDataRecord)) as ClientDataRecord;

    internal DrawingGroupContainer(WelriTec.Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtDggContainer, document)
    {
    }
}
