/// <summary>
/// Sets up a chart style with the schema set that matches the context's version. The static
/// constructor registers one set, under version 1.
/// </summary>
internal class ChartBinder : ChartStyle
{
	private static readonly SchemaSequence mSchemaSequence;

	public ChartBinder(ChartContext context)
		: base(context)
	{
		this.InitializeSchema(mSchemaSequence.GetSchemaSet(context.GetVersion()));
	}

	static ChartBinder()
	{
		mSchemaSequence = new SchemaSequence();
		mSchemaSequence.AddSchemaSet(1, new ColorReference(null, null, null));
	}
}
