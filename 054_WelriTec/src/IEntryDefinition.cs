using System;

internal interface IEntryDefinition
{
	/// <summary>
	/// Name of the definition, separate from the entry name.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	String GetName();
#if WELRITEC_IENTRYDEFINITION_CONTENT_UNUSED // implemented and called by nothing built (named only by IEntry, itself named by nothing); lg is declared nowhere and settled by no twin
	[System.Runtime.CompilerServices.SpecialName]
	lg GetContent();
#endif
}
