/// <summary>
/// Handles a style-code step: drops the leading character, emits and flushes the current cell,
/// emits an empty cell when nothing remains, then returns the writer to idle.
/// </summary>
internal class StyleCodeStepper : StateMachineBase
{
	public StyleCodeStepper(SheetPageWriter pageWriter)
	{
		writer = pageWriter;
	}

	public override StepResult ProcessStyleCodes(ref string codes)
	{
		codes = codes.Substring(1);
		if (writer.pendingText.Length == 0)
		{
			writer.pendingText = "";
		}
		writer.EmitCell();
		writer.Flush();
		if (codes.Length < 1)
		{
			writer.pendingText = "";
			writer.EmitCell();
		}
		writer.currentState = writer.idleState;
		return StepResult.Handled;
	}
}
