/*
 * Drives table, row and cell calls on an IDocumentWriter from a sequence of nesting levels and
 * cell marks. Depth counts the open tables, and states keeps one NestingState2 per open table,
 * with the innermost table last. Each state moves from RowStarted to RowOpen to CellOpen as a row
 * and then a cell open, and back as they close. ProcessRow brings the nesting in line with the
 * holder's level, and WriteCell closes cells or ends rows.
 */
using System;

internal class TableNestingTracker
{
	private readonly IDocumentWriter context;

	private int depth;

	private readonly System.Collections.ArrayList states = new System.Collections.ArrayList();

	internal TableNestingTracker(IDocumentWriter context)
	{
		this.context = context;
	}

	/// <summary>
	/// This returns None when no table is open, and the setter needs at least one pushed state.
	/// </summary>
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

	/// <summary>
	/// The enclosing table first gets an open cell to nest into. After that, one table is opened
	/// per missing level, each with a row and a cell open, so going from level 0 to 2 calls
	/// StartTable, StartRow and StartCell twice.
	/// </summary>
	private void EnterLevels(StateHolder holder)
	{
		if (depth > 0)
		{
			EnsureCellOpen();
		}
		while (depth < holder.Level)
		{
			context.StartTable();
			PushState(NestingState2.RowStarted);
			EnsureCellOpen();
			depth++;
		}
	}

	/// <summary>
	/// This unwinds at most one level per call, and only when the innermost table is between rows.
	/// With a cell or row open it pulls holder.Level back to the current depth instead, and any
	/// other state throws.
	/// </summary>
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
		context.EndTable();
		PopState();
		depth--;
	}

	private void StartRow(WelriTec.Formatting.RowFormat rowFormat)
	{
		if (CurrentState == NestingState2.CellOpen)
		{
			CloseCell();
		}
		// A row that is already between rows is not ended a second time.
		if (CurrentState != NestingState2.RowStarted)
		{
			context.EndRow(rowFormat);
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
			context.EndCell();
			CurrentState = NestingState2.RowOpen;
			break;
		default:
			// Closing a cell while no cell is open is treated as an error.
			throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 2));
		}
	}

	private void EnsureCellOpen()
	{
		if (CurrentState == NestingState2.RowStarted)
		{
			context.StartRow();
			CurrentState = NestingState2.RowOpen;
		}
		if (CurrentState == NestingState2.RowOpen)
		{
			context.StartCell();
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
