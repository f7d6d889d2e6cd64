using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
#if MELLARIO_CELLTOKENMAPPER23_UNUSED // the four converters are called by no file; Definition and the public MatchState are held nowhere
    internal static Definition ClassifyStatus(string name)
    {
        int value = 15;
        string text = name;
        if (text == null)
        {
            return Definition.None;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return Definition.Primary;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return Definition.Secondary;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return Definition.None;
        }
        return Definition.None;
    }

    internal static string DescribeStatus(Definition status)
    {
        int value = 8;
        switch (status)
        {
        case Definition.Primary:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        case Definition.Secondary:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        default:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        }
    }

    internal static MatchState ClassifyMatch(string name)
    {
        int value = 13;
        string text = name;
        if (text == null)
        {
            return MatchState.None;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return MatchState.Partial;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return MatchState.Exact;
        }
        if (text == RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value))
        {
            return MatchState.None;
        }
        return MatchState.None;
    }

    internal static string DescribeMatch(MatchState state)
    {
        int value = 14;
        switch (state)
        {
        case MatchState.Partial:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        case MatchState.Exact:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        default:
            return RecordTableEnumerator.b(RecordTableEnumerator.sI1uoCkBc8.OSradxWncPiQOnwzHs79RxfS4k5J8XDKWWWslqbsPpaZPIIuZBlABfbpFpvZnOf2Sv4gd6RCF2ScMOl7ByyjOYSyUM6FHXzEvEndVbRtd7QiuOd7LNA9asgLmAWnVGPhoyW9X5xQXp4o7WhNAT6Cpzg, value);
        }
    }
#endif
}
