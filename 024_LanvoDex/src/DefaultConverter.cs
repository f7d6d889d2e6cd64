/// <summary>
/// Converter that holds no state of its own. Both ResolveObject and ResolveColor hand the context
/// to whichever converter context.agwh.anyr(context) picks. Configure ignores its value.
/// </summary>
internal class DefaultConverter : ConverterBase, IConverter
{
	public override IRenderAttribute ResolveObject( ConversionContext context )
	{
		ConverterBase	color = context.agwh.anyr(context);

		return color.ResolveObject( context );
	}



	public override void Configure( Color2 value )
	{
	}


	public override ConverterBase Clone()
	{
		return new DefaultConverter();
	}


	public override ColorValue ResolveColor( ConversionContext context )
	{
		ConverterBase color = context.agwh.anyr(context);

		return color.ResolveColor( context );
	}
}
