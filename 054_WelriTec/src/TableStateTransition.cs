/// <summary>
/// Chooses a table transition by comparing two positions. A current position above the target gives
/// EnterTable, one below gives LeaveTable, and equal positions give NoChange. The four-argument
/// constructor changes only the equal case.
/// </summary>
internal struct TableStateTransition
{

    internal bool InTable;
    internal int CurrentPosition;
    internal int TargetPosition;
    internal DocumentWriterBase.PrepareTableState State;

    internal TableStateTransition(bool inTable, int currentPosition, int targetPosition)
    {
        InTable = inTable;
        TargetPosition = targetPosition;
        CurrentPosition = currentPosition;

        if (CurrentPosition > TargetPosition)
        {
            State = DocumentWriterBase.PrepareTableState.EnterTable;
            return;
        }

        if (CurrentPosition < TargetPosition)
        {
            State = DocumentWriterBase.PrepareTableState.LeaveTable;
            return;
        }

        State = DocumentWriterBase.PrepareTableState.NoChange;
    }

    internal TableStateTransition(bool inTable, int currentPosition, int targetPosition, bool leaveWhenEqual)
    {
        InTable = inTable;
        TargetPosition = targetPosition;
        CurrentPosition = currentPosition;

        if (CurrentPosition > TargetPosition)
        {
            State = DocumentWriterBase.PrepareTableState.EnterTable;
            return;
        }

        if (CurrentPosition < TargetPosition)
        {
            State = DocumentWriterBase.PrepareTableState.LeaveTable;
            return;
        }

        if (inTable && leaveWhenEqual)
        {
            State = DocumentWriterBase.PrepareTableState.LeaveTable;
            // For example, (true, 2, 2, true) yields LeaveTable with CurrentPosition reset to 0,
            // while (false, 2, 2, true) stays NoChange.
            CurrentPosition = 0;
            return;
        }

        State = DocumentWriterBase.PrepareTableState.NoChange;
    }
}
