/// <summary>
/// Reads XML stream data and returns a PlotArea.
/// </summary>
internal interface IPageProvider
{
	PlotArea Handle(XmlStreamReader data);
}
