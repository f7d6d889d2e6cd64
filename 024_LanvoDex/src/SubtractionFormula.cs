/// <summary>
/// Evaluates a record as left minus right; Describe joins both sources around a string looked up
/// with key 14.
/// </summary>
internal class SubtractionFormula : ValueFormulaBase
{
	public SubtractionFormula(DataSource left, DataSource right)
		: base(left, right)
	{
	}

	protected internal override double Evaluate(DataRecord record)
	{
		return ᜁ().Evaluate(record) - ᜂ().Evaluate(record);
	}

	public override string Describe()
	{
		const int operatorKey = 14;
		return string.Concat(ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", operatorKey), ᜂ());
	}
}
