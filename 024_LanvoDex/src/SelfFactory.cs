/// <summary>
/// Factory whose Create returns a fresh instance of itself as the Product.
/// </summary>
internal class SelfFactory : FactoryBase
{
    public override Product Create()
    {
        return new SelfFactory();
    }

    public SelfFactory() : base()
    {
    }
}
