/// <summary>
/// Creates a RenderNode from an XmlContentReader through one Create method.
/// </summary>
internal interface IFactory3
{
    RenderNode Create(XmlContentReader reader);
}
