using System;
using System.Collections;

/// <summary>
/// Collects the actions of a ValbemexAction in order and writes them as action bytes. Branches
/// (BranchTrue/BranchEnd) and jumps to labels get their byte offsets when the list is written.
/// </summary>
internal class ActionWriter : Reference
{
	private ArrayList actions = new ArrayList();
	private Stack openBranches = new Stack();
	private int nextSlot;

	internal void gotoFrame(int index) { actions.Add(new PushValueAction(index)); }

	internal void gotoFrame(string label) { actions.Add(new PushValueAction(label)); }

	internal void gotoFrame(string variableName, bool play) { actions.Add(new PushValueAction(variableName, !play)); }

	internal void waitForFrame(int index, byte skipCount) { actions.Add(new PushIndexAction(index, skipCount)); }

	internal void waitForFrame(string variableName, byte skipCount) { actions.Add(new PushIndexAction(variableName, skipCount)); }

	internal void getURL(string url, string window) { actions.Add(new PushNamedPairAction(url, window)); }

	internal void getURL(string variableName, byte method) { actions.Add(new PushNamedPairAction(variableName, method)); }

	internal void SetTarget(string name) { actions.Add(new GotoLabelAction(name)); }

	internal void nextFrame() { actions.Add(new NextFrameAction()); }

	internal void prevFrame() { actions.Add(new PreviousFrameAction()); }

	internal void play() { actions.Add(new PlayAction()); }

	internal void stop() { actions.Add(new StopAction()); }

	internal void ToggleQuality() { actions.Add(new EofRecord()); }

	internal void StopSound() { actions.Add(new StopSoundsAction()); }

	internal void PushString(string text) { actions.Add(new PushCharsAction(text)); }

	internal void PushVariable(string variableName) { actions.Add(new PushStringAction(variableName)); }

	internal void ExeActionByID(byte id) { actions.Add(new BytePushAction(id)); }

	internal void Add(string left, string right, string result) { actions.Add(new AddStringsAction(left, right, result)); }

	internal void Subtract(string left, string right, string result) { actions.Add(new SubtractStringsAction(left, right, result)); }

	internal void Mul(string left, string right, string result) { actions.Add(new MultiplyStringsAction(left, right, result)); }

	internal void Div(string left, string right, string result) { actions.Add(new DivideStringsAction(left, right, result)); }

	internal void IsZero(string variableName, string result) { actions.Add(new CompareZeroAction(variableName, result)); }

	internal void IsEqual(string left, string right, string result) { actions.Add(new EqualsStringsAction(left, right, result)); }

	internal void IsLess(string left, string right, string result) { actions.Add(new LessStringsAction(left, right, result)); }

	internal void And(string left, string right, string result) { actions.Add(new AndStringsAction(left, right, result)); }

	internal void Or(string left, string right, string result) { actions.Add(new OrStringsAction(left, right, result)); }

	internal void Not(string variableName, string result) { actions.Add(new NotStringAction(variableName, result)); }

	internal void GetProperty(string target, string property, string result) { actions.Add(new TargetLookupAction(target, property, result)); }

	internal void SetProperty(string target, string property, string variableName) { actions.Add(new TargetCheckAction(target, property, variableName)); }

	internal void DefineVariableVal(string name, double value) { actions.Add(new NamedValueAction(name, value)); }

	internal void DefineVariableVal(string name, string value) { actions.Add(new NamedValueAction(name, value)); }

	internal void SetValue(string name, double value) { actions.Add(new NamedNumericAction(name, value)); }

	internal void SetValue(string name, string value) { actions.Add(new NamedNumericAction(name, value)); }

	internal void CopyVariableValue(string source, string destination) { actions.Add(new PushTwoStringsAction(source, destination)); }

	/// <summary>Skips to the matching BranchEnd unless the variable is true.</summary>
	internal void BranchTrue(string variableName)
	{
		openBranches.Push(++nextSlot);
		actions.Add(new PushNamedShortAction(nextSlot, variableName));
	}

	internal void BranchEnd()
	{
		if (openBranches.Count > 0)
		{
			actions.Add(new EmptySlotAction((int)openBranches.Pop()));
		}
	}

	internal void BranchToLabel(int labelIndex) { actions.Add(new SetTargetDepthAction(labelIndex)); }

	internal void DefineGotoLabel(int labelIndex) { actions.Add(new OffsetAction(labelIndex)); }

	internal override Array Serialize()
	{
		// Byte position of the end of each action; branch and jump actions keep their size
		// whatever their offset, so the positions hold once measured.
		int[] ends = new int[actions.Count];
		int position = 0;
		for (int i = 0; i < actions.Count; i++)
		{
			position += ((ScriptAction)actions[i]).Encode().Length;
			ends[i] = position;
		}
		for (int i = 0; i < actions.Count; i++)
		{
			PushNamedShortAction branch = actions[i] as PushNamedShortAction;
			if (branch != null)
			{
				for (int j = i + 1; j < actions.Count; j++)
				{
					EmptySlotAction end = actions[j] as EmptySlotAction;
					if (end != null && end.Slot == branch.Slot)
					{
						branch.Depth = ends[j] - ends[i];
						break;
					}
				}
			}
			SetTargetDepthAction jump = actions[i] as SetTargetDepthAction;
			if (jump != null)
			{
				for (int j = 0; j < actions.Count; j++)
				{
					OffsetAction label = actions[j] as OffsetAction;
					if (label != null && label.Offset == jump.Target)
					{
						jump.Layer = ends[j] - ends[i];
						break;
					}
				}
			}
		}
		BitWriter writer = new BitWriter();
		foreach (ScriptAction action in actions)
		{
			writer.WriteBytes(action.Encode());
		}
		return writer.Buffer.ToArray();
	}
}
