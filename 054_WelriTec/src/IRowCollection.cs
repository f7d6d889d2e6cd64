/*
 * An indexed, counted host collection that also finds an object's position through IndexOf.
 */
using WelriTec.Interface;

internal interface IRowCollection : IElementHost
{
	int Count { get; }

	IElementHost this[int index] { get; }

	int IndexOf(IDocumentObject documentObject);
}
