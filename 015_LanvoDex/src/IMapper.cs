/// <summary>
/// Maps an XmlContentReader to a LayoutState.
/// </summary>
internal interface IMapper
{
    LayoutState Map(XmlContentReader reader);
}
