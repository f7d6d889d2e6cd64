// Written from its callers (the docx writer DocxPackageWriter.WriteDate WriteSdtRow; the out renderings
// DocumentExporter.11, DocxPackageWriter.11.2/.11.3, DocumentFieldWriter.11 and 055 spr_.12 read it the same way): the row
// content controls nested in a row content control. They stand among the row's cells, as the out collection renderings
// StructureDocumentTagRowCollection/StructureTagRowCollection/StructureTagRows select them (DocumentObjectType.StructureDocumentTagRow
// over the row's CellCollection); the writer writes the first of them in place of the row, or the row itself when there is none.
using System.Collections.Generic;

namespace WelriTec.Documents
{
	public partial class StructureDocumentTagRow
	{
		internal List<StructureDocumentTagRow> SdtRows
		{
			get
			{
				List<StructureDocumentTagRow> rows = new List<StructureDocumentTagRow>();
				foreach (object item in Cells)
				{
					StructureDocumentTagRow row = item as StructureDocumentTagRow;
					if (row != null)
					{
						rows.Add(row);
					}
				}
				return rows;
			}
		}
	}
}
