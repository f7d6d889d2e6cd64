/*
 * A mutable value type that holds a name, a value and an integer index.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;


#pragma warning disable 0109
internal struct NamedStringEntry
{
	public string Name;

	public string Value;

	public int Index;
}
