/*
 * Handles endnote text ranges for the parser by recording positions from the shared context's text
 * position and advancing that position as text is consumed.
 */
using System;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Core
{
	[CLSCompliant(false)]
	internal class EndnoteRangeHandler : RangeHandlerBase
	{
		public override void WriteCurrentOffset()
		{
			anp.ᜃ().bpk().ᜇ(anp.ᜀ().ᝋ());
		}

		public override void WriteOffsetsAndBreak()
		{
			anp.ᜃ().bpk().ᜇ(anp.ᜀ().ᝋ());
			// Two offsets are recorded, e.g. position 10 gives 10 then 13, before the break
			// character is written.
			anp.ᜃ().bpk().ᜇ(anp.ᜀ().ᝋ() + 3);
			this.ᜁ('\r');
		}

		protected override void AdvancePosition(int num)
		{
			TextPosition position = anp.ᜀ();
			// Moves the shared position forward in place, e.g. 10 plus 5 gives 15.
			position.ᜅ(position.ᝋ() + num);
		}

		internal EndnoteRangeHandler(ParserContext context)
			: base(context)
		{
			aob = WordSubdocument.Endnote;
		}
	}
}
