/// <summary>
/// Creates an IEffectSink from an XmlContentReader.
/// </summary>
internal interface IFactory2
{
    IEffectSink Create(XmlContentReader reader);
}
