// The state of the .doc text import's writers (SubdocumentWriters and its subdocument writers), declared from their use.
using System.Collections.Generic;

internal partial class SubdocumentWriters
{
	// The writers of the subdocuments read before the main text; null when the file has no such subdocument.
	private CommentWriter nbi;

	private FootnoteWriter nbj;

	private EndnoteWriter nbk;

	private TextBoxWriter nbl;

	private HeaderFooterWriter nbm;

	internal partial class HeaderFooterWriter
	{
		// The writer of the header text boxes; null until the file has a header text-box story.
		private HeaderTextBoxWriter textBoxWriter;

		// The header or footer slot (0-5) of the section being read.
		private int headerFooterIndex;

		private bool isDocumentEnd;
	}

	internal partial class CommentWriter
	{
		private List<WelriTec.Fields.Comment> comments;

		private WelriTec.Fields.Comment lastComment;

		private int commentIndex;
	}

	internal partial class FootnoteWriter
	{
		internal List<WelriTec.Fields.Footnote> footnotes;

		internal WelriTec.Fields.Footnote currentFootnote;

		internal int footnoteIndex;

		internal int footnoteCount;
	}

	internal partial class TextBoxWriter
	{
		private WelriTec.Fields.TextBox currentTextBox;

		internal int textBoxCount;

		internal WelriTec.Core.WordSubdocument subdocumentType;

		internal int textBoxIndex;

		private WelriTec.Collections.ShapeObjectTextCollection textBoxes;
	}
}
