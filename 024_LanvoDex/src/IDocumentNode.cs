/*
 * Exposes a document tree node: its name, children and child count, a style, opacity, visibility,
 * a property Hashtable, coordinates, position and size as IMatrix values, font flags, width,
 * height and bounds.
 */
using System.Collections;

internal interface IDocumentNode
{
	/// <summary>
	/// The parent is itself an IDocumentNode, so callers can walk upward through the same
	/// interface.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IDocumentNode GetParent();

	[System.Runtime.CompilerServices.SpecialName]
	string GetName();

	/// <summary>
	/// The children array and the count are separate members and are not tied together by this
	/// interface.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ComparableElement[] GetChildren();

	[System.Runtime.CompilerServices.SpecialName]
	int GetCount();

	[System.Runtime.CompilerServices.SpecialName]
	FontProgram3 GetStyle();

	[System.Runtime.CompilerServices.SpecialName]
	double GetOpacity();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.Hashtable GetProperties();

	[System.Runtime.CompilerServices.SpecialName]
	double GetX();

	[System.Runtime.CompilerServices.SpecialName]
	double GetY();

	[System.Runtime.CompilerServices.SpecialName]
	IMatrix GetPosition();

	[System.Runtime.CompilerServices.SpecialName]
	IMatrix GetSize();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Render.ViewLayer.Entities.FontFlags GetFontFlags();

	[System.Runtime.CompilerServices.SpecialName]
	double GetWidth();

	[System.Runtime.CompilerServices.SpecialName]
	double GetHeight();

	[System.Runtime.CompilerServices.SpecialName]
	spr9484 GetBounds();

	/// <summary>
	/// GetChild takes an int index and returns IPageLayoutInfo, a different type from the
	/// ComparableElement items that GetChildren returns.
	/// </summary>
	IPageLayoutInfo GetChild(int c);
}
