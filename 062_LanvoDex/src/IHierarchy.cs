/*
 * Tree node with a settable ArrayList of children and a parent link, which also computes an
 * ArgbColor from a theme and a color transform.
 */
using System.Collections;

internal interface IHierarchy : IPaintSink
{
	[System.Runtime.CompilerServices.SpecialName]
	ArrayList Children();

	[System.Runtime.CompilerServices.SpecialName]
	void Children(ArrayList children);

	ArgbColor Process(ThemeResolver theme, IColorTransform transform);

	IHierarchy Parent();
}
