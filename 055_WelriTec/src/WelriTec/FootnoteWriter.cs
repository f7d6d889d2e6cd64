/*
 * Records footnote text boundaries while footnotes are written: WriteStart stores the current
 * footnote length, WriteEnd stores that length and that length plus three before the closing
 * paragraph mark, and AdvanceIndex grows the length by each write's count.
 */
using System;

namespace WelriTec
{
	[CLSCompliant(false)]
	internal class FootnoteWriter : WelriTec.SubdocumentWriter
	{
		internal FootnoteWriter(WelriTec.WriterContext A_0)
			: base(A_0)
		{
			subdocumentType = WelriTec.Core.WordSubdocument.Footnote;
		}
		
		public override void WriteEnd()
		{
			context.GetTables().GetFootnoteTextPositions().Add(context.GetFileContext().GetFootnoteLength());
			context.GetTables().GetFootnoteTextPositions().Add(context.GetFileContext().GetFootnoteLength() + 3);
			WriteChar('\r');
		}
		
		public override void WriteStart()
		{
			context.GetTables().GetFootnoteTextPositions().Add(context.GetFileContext().GetFootnoteLength());
		}
		
		protected override void AdvanceIndex(int A_0)
		{
			WelriTec.FileContext fileContext = context.GetFileContext();
			fileContext.SetFootnoteLength(fileContext.GetFootnoteLength() + A_0);
		}
	}
}
