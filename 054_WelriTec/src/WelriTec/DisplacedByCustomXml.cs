// Where a bookmark or permission mark moves when custom XML is applied around it (OOXML ST_DisplacedByCustomXml).
namespace WelriTec
{
	internal enum DisplacedByCustomXml
	{
		None,
		Next,
		Prev
	}
}
