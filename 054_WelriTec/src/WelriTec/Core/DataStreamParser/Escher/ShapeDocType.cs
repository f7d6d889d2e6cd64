// Which part of a .doc a drawing belongs to: [MS-DOC] OfficeArtWordDrawing.dgglbl, the byte DocumentDrawing reads before each drawing container.
namespace WelriTec.Core.DataStreamParser.Escher
{
	internal enum ShapeDocType
	{
		Main = 0,
		HeaderFooter = 1
	}
}
