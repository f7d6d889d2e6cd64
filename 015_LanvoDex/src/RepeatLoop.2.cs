/*
 * Reads one short from Action per count, rereading Counter's value on every iteration.
 */
using System;

internal class RepeatLoop : ContentNode4
{
	public RepeatLoop(PdfDocumentReader2 reader) : base(reader)
	{
	}

	public override void Execute()
	{
		for (int i = 0; i < base.Counter.GetValue(); i++)
		{
			this.Action.ReadShort();
		}
	}
}
