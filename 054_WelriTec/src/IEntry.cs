/*
 * Pairs an entry name with an IEntryDefinition that carries its own separate name.
 */
using System;

internal interface IEntry
{
	[System.Runtime.CompilerServices.SpecialName]
	String GetName();
	[System.Runtime.CompilerServices.SpecialName]
	IEntryDefinition GetDefinition();
}
