/*
 * Writes endnote content by keeping the host writer's endnote stream in step with the shared
 * document cursor: AdvancePosition moves that cursor by an offset, while CommitPosition and
 * WriteSectionBreak copy its position into the stream.
 */
using System;
using WelriTec.Core;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
namespace WelriTec
{
	[CLSCompliant(false)]
	internal class EndnoteWriter : SubdocumentWriterBase
	{
		internal EndnoteWriter(WelriTec.DocumentContext context) : base(context)
		{
			this.subdocument = WelriTec.Core.WordSubdocument.Endnote;
		}
		public override void CommitPosition()
		{
			WelriTec.DocumentHost.GetWriter().GetEndnoteStream().SetPosition(WelriTec.DocumentHost.GetCursor().GetPosition());
		}
		public override void WriteSectionBreak()
		{
			WelriTec.DocumentHost.GetWriter().GetEndnoteStream().SetPosition(WelriTec.DocumentHost.GetCursor().GetPosition());
			// Leaves the stream three places past the cursor before the carriage return is
			// written, without moving the cursor itself.
			WelriTec.DocumentHost.GetWriter().GetEndnoteStream().SetPosition(WelriTec.DocumentHost.GetCursor().GetPosition() + 3);
			this.WriteCharacter('\r');
		}
		protected override void AdvancePosition(int offset)
		{
			WelriTec.TextCursor cursor = WelriTec.DocumentHost.GetCursor();
			cursor.SetPosition(cursor.GetPosition() + offset);
		}
	}
}
