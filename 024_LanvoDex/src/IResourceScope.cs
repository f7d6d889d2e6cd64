/*
 * A disposable scope that provides a resource node, an effective grid width, a width context and a
 * child scope node, plus a Flush call.
 */
using System;
using Word = System.Drawing;

internal interface IResourceScope : IDisposable
{
	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	DomNode GetResource();

	[System.Runtime.CompilerServices.SpecialName]
	int get_EffectiveGridWidth();

	[System.Runtime.CompilerServices.SpecialName]
	IWidthProvider GetContext();

	#endregion

	#region Public Methods

	DomNode GetChildScope();

	void Flush();

	#endregion
}
