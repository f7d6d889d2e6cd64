using System;

internal interface IEntryDefinition
{
	/// <summary>
	/// Name of the definition, separate from the entry name.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	String GetName();
	[System.Runtime.CompilerServices.SpecialName]
	lg GetContent();
}
