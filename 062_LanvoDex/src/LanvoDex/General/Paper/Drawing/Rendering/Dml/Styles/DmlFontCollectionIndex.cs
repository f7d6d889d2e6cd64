// The DrawingML theme font collection a font reference names (ST_FontCollectionIndex: major, minor, none); 015 FontReference,
// FontIndexedElement, StyleSheetParser.2 and ChartElementParser name it in this namespace. Held by no folder.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles
{
	internal enum DmlFontCollectionIndex
	{
		Major,
		Minor,
		None
	}
}
