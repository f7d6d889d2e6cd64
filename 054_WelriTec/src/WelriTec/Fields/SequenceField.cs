// Written from its callers (the readers make it for FieldSequence codes: RtfDocumentReader.CreateField, DocumentConverter.8, RtfImporter.8;
// the writers write CaptionName, TextFormat and NumberFormat: DocxPackageWriter.WriteNamedRange WriteSequenceField/WriteCaptionField):
// a SEQ field.
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public class SequenceField : Field
	{
		public SequenceField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldSequence;
		}

		/// <summary>
		/// The name of the sequence the field counts (the SEQ identifier).
		/// </summary>
		public string CaptionName { get; set; }

		/// <summary>
		/// The numbering of the sequence (\* Arabic, Roman, ALPHABETIC).
		/// </summary>
		public CaptionNumberingFormat NumberFormat { get; set; }
	}
}
