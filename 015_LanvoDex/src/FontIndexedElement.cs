/*
 * Holds one DmlFontCollectionIndex value, on top of OwnedObject, behind a getter and setter method
 * pair.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;
internal class FontIndexedElement : OwnedObject
{
	private DmlFontCollectionIndex fontIndex;
	[System.Runtime.CompilerServices.SpecialName]
	public DmlFontCollectionIndex FontIndex()
	{
		return fontIndex;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void FontIndex(DmlFontCollectionIndex value)
	{
		fontIndex = value;
	}
	public FontIndexedElement()
	{
	}
}
