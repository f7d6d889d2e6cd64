/*
 * Exposes a single StreamData value.
 */
using System.Runtime.CompilerServices;

internal interface IStreamProvider
{
	[SpecialName]
	StreamData Stream();
}
