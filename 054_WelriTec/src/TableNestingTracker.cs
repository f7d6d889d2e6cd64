using System;

internal class TableNestingTracker
{
	private readonly IDocumentContext context;

	private int depth;

	private readonly System.Collections.ArrayList states = new System.Collections.ArrayList();

	internal TableNestingTracker(IDocumentContext context)
	{
		this.context = context;
	}

	internal NestingState2 CurrentState
	{
		get
		{
			if (states.Count > 0)
			{
				return (NestingState2)states[states.Count - 1];
			}
			return NestingState2.None;
		}
		set
		{
			states[states.Count - 1] = value;
		}
	}

	internal void ProcessRow(StateHolder holder)
	{
		if (holder.Level > depth)
		{
			EnterLevels(holder);
			return;
		}
		if (holder.Level < depth)
		{
			LeaveLevel(holder);
			return;
		}
		if (holder.Level > 0 && !holder.ComputeVisibility())
		{
			EnsureCellOpen();
		}
	}

	internal void WriteCell(StateHolder holder, WelriTec.Formatting.RowFormat rowFormat, char ch)
	{
		if (holder.ComputeVisibility())
		{
			StartRow(rowFormat);
			return;
		}
		if (ch == '\u0007' || holder.IsEnabled)
		{
			CloseCell();
		}
	}

	private void EnterLevels(StateHolder holder)
	{
		if (depth > 0)
		{
			EnsureCellOpen();
		}
		while (depth < holder.Level)
		{
			context.__n19581e27de7ced00ff1ce50b();
			PushState(NestingState2.RowStarted);
			EnsureCellOpen();
			depth++;
		}
	}

	private void LeaveLevel(StateHolder holder)
	{
		if (CurrentState == NestingState2.CellOpen)
		{
			holder.Level = depth;
			return;
		}
		if (CurrentState == NestingState2.RowOpen)
		{
			EnsureCellOpen();
			holder.Level = depth;
			return;
		}
		if (CurrentState != NestingState2.RowStarted)
		{
			throw new System.InvalidOperationException("Format started at incorrect level - was unable to unwind to l0!");
		}
		context.__n4a44dc15364204a80fe80e90();
		PopState();
		depth--;
	}

	private void StartRow(WelriTec.Formatting.RowFormat rowFormat)
	{
		if (CurrentState == NestingState2.CellOpen)
		{
			CloseCell();
		}
		if (CurrentState != NestingState2.RowStarted)
		{
			context.__n5feceb66ffc86f38d952786c(rowFormat);
			CurrentState = NestingState2.RowStarted;
		}
	}

	private void CloseCell()
	{
		switch (CurrentState)
		{
		case NestingState2.None:
			break;
		case NestingState2.CellOpen:
			context.__n3fdba35f04dc8c462986c992();
			CurrentState = NestingState2.RowOpen;
			break;
		default:
			throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 2));
		}
	}

	private void EnsureCellOpen()
	{
		if (CurrentState == NestingState2.RowStarted)
		{
			context.__n4fc82b26aecb47d2868c4efb();
			CurrentState = NestingState2.RowOpen;
		}
		if (CurrentState == NestingState2.RowOpen)
		{
			context.__n6b51d431df5d7f141cbececc();
			CurrentState = NestingState2.CellOpen;
		}
	}

	private void PushState(NestingState2 state)
	{
		states.Add(state);
	}

	private void PopState()
	{
		states.RemoveAt(states.Count - 1);
	}
}
