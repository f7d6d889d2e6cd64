/// <summary>
/// RotatorBase options whose CreateOptions factory returns a fresh RotatorOptions instance.
/// </summary>
internal class RotatorOptions : RotatorBase, ExportOptions
{
    public override ExportOptions CreateOptions()
    {
        return new RotatorOptions();
    }
}
