/// <summary>
/// Factory whose elements are new ElementNode3 instances, each given a fresh ChartTransform as
/// Style.
/// </summary>
internal class TemplateBuilder : FactoryBase
{
	protected override ElementBase CreateElement()
	{
		ElementNode3	function = new ElementNode3();

		function.Style = new ChartTransform();

		return function;
	}
}
