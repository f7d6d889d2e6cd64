/*
 * Wraps a single PointConverter in a struct with no behavior.
 */
using System.Diagnostics.CodeAnalysis;

struct ResultHolder
{
	public PointConverter Inner;
}
