namespace WelriTec.Fields.Shape
{
	//
	// Resumo:
	//     Specifies an enumeration of CSS length units.
	public enum CssUnitType
	{
		//
		// Resumo:
		//     Specifies no any units.
		None = 0,
		//
		// Resumo:
		//     Specifies an inches units.
		In = 1,
		//
		// Resumo:
		//     Specifies an centimeters units.
		Cm = 2,
		//
		// Resumo:
		//     Specifies an millimeters units.
		Mm = 3,
		//
		// Resumo:
		//     Specifies an points units.
		Pt = 4,
		//
		// Resumo:
		//     Specifies an pica units.
		Pc = 5,
		//
		// Resumo:
		//     Specifies an pixels units.
		Px = 6,
		//
		// Resumo:
		//     Specifies an em units.
		Em = 7,
		//
		// Resumo:
		//     Specifies an ex units.
		Ex = 8
	}
}
