// Written from its callers (the docx writer Core.CommentySaveing WriteComment/WriteCommentBody and the RTF writer
// RtfExporter.FormFieldsAndComments WriteComment, as their unbuilt twins DocumentExporter.40/.6.2/.6.3, DocumentXmlWriter.51):
// whether the writer puts the commented range in itself, and the commented range when it spans whole blocks.
namespace WelriTec.Fields
{
	public partial class Comment
	{
		/// <summary>
		/// True when the writers write the commented range (<see cref="BodyPart" />, else <see cref="Items" />) between
		/// the range marks next to the comment reference, rather than taking it from comment marks in the text.
		/// </summary>
		public bool AppendItems { get; set; }

		/// <summary>
		/// The commented range as whole paragraphs and tables, a body that belongs to no section; null when the range
		/// is the paragraph items of <see cref="Items" />.
		/// </summary>
		public Body BodyPart { get; set; }
	}
}

namespace WelriTec
{
	public partial class Body
	{
		/// <summary>
		/// The block items of a detached body (the name the comment writers read a comment's BodyPart under).
		/// </summary>
		internal WelriTec.Collections.DocumentObjectCollection BodyItems
		{
			get { return Items; }
		}
	}
}
