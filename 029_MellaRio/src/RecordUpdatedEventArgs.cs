/*
 * Builds RecordEventArgs for updated records: CreateUpdated sets kind Updated with a target and
 * index, while CreateEmpty and CreateRenamed set kinds Empty and Renamed and carry only the name.
 */
using System;

internal class RecordUpdatedEventArgs : RecordEventArgs
{
	internal RecordUpdatedEventArgs()
	{
	}

	private RecordUpdatedEventArgs(string name, RecordKind2 kind) : base(name, kind)
	{
	}

	internal static RecordUpdatedEventArgs CreateUpdated(string name, SequenceUpdater target, int index)
	{
		return new RecordUpdatedEventArgs(name, RecordKind2.Updated)
		{
			Index = index,
			Target = target
		};
	}

	internal static RecordUpdatedEventArgs CreateEmpty(string name)
	{
		RecordUpdatedEventArgs args = new RecordUpdatedEventArgs(name, RecordKind2.Empty);
		return args;
	}

	internal static RecordUpdatedEventArgs CreateRenamed(string name)
	{
		RecordUpdatedEventArgs args = new RecordUpdatedEventArgs(name, RecordKind2.Renamed);
		return args;
	}
}
