/*
 * A renderable node that can be cloned and disposed, reports whether it is valid or dirty, and
 * creates children.
 */
using System;

internal interface IChainNode : IRenderable, ICloneable, IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	bool GetIsValid();

	[System.Runtime.CompilerServices.SpecialName]
	bool GetIsDirty();

	IChainNode Clone2();

	IChainNode CreateChild();
}
