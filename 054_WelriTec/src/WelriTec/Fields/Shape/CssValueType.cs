namespace WelriTec.Fields.Shape
{
	//
	// Resumo:
	//     Specifies an enumeration of CSS value types.
	public enum CssValueType
	{
		//
		// Resumo:
		//     Specifies an identifier value type.
		Identifier = 0,
		//
		// Resumo:
		//     Specifies a string value type.
		String = 1,
		//
		// Resumo:
		//     Specifies a number value type.
		Number = 2,
		//
		// Resumo:
		//     Specifies a percentage value type.
		Percentage = 3,
		//
		// Resumo:
		//     Specifies a length value type.
		Length = 4,
		//
		// Resumo:
		//     Specifies a complex value type.
		Complex = 5,
		//
		// Resumo:
		//     Specifies a complex comma separated value type.
		ComplexCommaSeparated = 6,
		//
		// Resumo:
		//     Specifies a color value type.
		Color = 7
	}
}
