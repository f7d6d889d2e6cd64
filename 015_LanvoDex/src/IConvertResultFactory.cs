/// <summary>
/// Factory turning a FactoryInput into a ConvertResult.
/// </summary>
internal interface IConvertResultFactory
{
	ConvertResult Create(FactoryInput input);
}
