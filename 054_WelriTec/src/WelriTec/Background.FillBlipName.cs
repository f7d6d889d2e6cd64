// Written from its callers: the docx background writers DocxPackageWriter.WriteHeaderFooter (twins DocxPackageWriter.8.2/.8.3,
// DocumentExporter.8) write the name of the background's fill picture on the VML fill: the fill picture name of the shape
// the background was read as (MS-ODRAW fillBlipName, key 391, whose default ShapeAttributes gives as an empty string).
namespace WelriTec
{
	public partial class Background
	{
		internal string FillBlipName
		{
			get { return Shape != null ? (string)Shape.GetShapeAttr(391) : string.Empty; }
		}
	}
}
