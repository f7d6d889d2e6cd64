/// <summary>
/// Reads an EffectBase from an XmlContentReader through Transform.
/// </summary>
internal interface ITransformer
{
    EffectBase Transform(XmlContentReader reader);
}
