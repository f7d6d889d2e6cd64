/// <summary>
/// Returns a new item whose size is the input size times the context factor, passed through
/// MathHelper.Round, keeping key, options and style.
/// </summary>
internal class ScaleTransformer : Transformer
{
    public override TransformItem Scale(TransformItem A_0)
    {
        return new TransformItem(A_0.GetKey(), MathHelper.Round(A_0.GetSize() * this.GetContext().GetFactor()), A_0.GetOptions(), A_0.GetStyle());
    }

    protected override Transformer Create()
    {
        return new ScaleTransformer();
    }
}
