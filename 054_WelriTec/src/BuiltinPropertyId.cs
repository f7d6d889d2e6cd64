/// <summary>
/// Property ids run from 2 to 29 with no names for 18 and 25. Casting either of those integers
/// yields an unnamed enum value rather than an error, and default(BuiltinPropertyId) is also
/// unnamed.
/// </summary>
internal enum BuiltinPropertyId
{
	Property2 = 2,
	Property3 = 3,
	Property4 = 4,
	Property5 = 5,
	Property6 = 6,
	Property7 = 7,
	Property8 = 8,
	Property9 = 9,
	Property10 = 10,
	Property11 = 11,
	Property12 = 12,
	Property13 = 13,
	Property14 = 14,
	Property15 = 15,
	Property16 = 16,
	Property17 = 17,
	Property19 = 19,
	Property20 = 20,
	Property21 = 21,
	Property22 = 22,
	Property23 = 23,
	Property24 = 24,
	Property26 = 26,
	Property27 = 27,
	Property28 = 28,
	Property29 = 29
}
