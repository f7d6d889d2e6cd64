/*
 * Builds RecordEventArgs for added records through factory methods that each fix a RecordKind2
 * value and set only the fields that kind uses. Sized sets Index, Targeted sets Index and Target,
 * and Ranged sets Target, Position and Size, while Basic and Named carry just the name.
 */
using System;

internal class RecordAddedEventArgs : RecordEventArgs
{
	/// <summary>
	/// Leaves the name null and the kind at its default value.
	/// </summary>
	internal RecordAddedEventArgs()
	{
	}

	private RecordAddedEventArgs(string name, RecordKind2 kind) : base(name, kind)
	{
	}

	internal static RecordAddedEventArgs CreateSized(string name, int index)
	{
		return new RecordAddedEventArgs(name, RecordKind2.Sized)
		{
			Index = index
		};
	}

	internal static RecordAddedEventArgs CreateWithTarget(string name, SequenceUpdater target, int index)
	{
		return new RecordAddedEventArgs(name, RecordKind2.Targeted)
		{
			Index = index,
			Target = target
		};
	}

	internal static RecordAddedEventArgs CreateBasic(string name)
	{
		RecordAddedEventArgs args = new RecordAddedEventArgs(name, RecordKind2.Basic);
		return args;
	}

	internal static RecordAddedEventArgs CreateRanged(string name, SequenceUpdater target, long position, long size)
	{
		return new RecordAddedEventArgs(name, RecordKind2.Ranged)
		{
			Target = target,
			Position = position,
			Size = size
		};
	}

	internal static RecordAddedEventArgs CreateNamed(string name)
	{
		RecordAddedEventArgs args = new RecordAddedEventArgs(name, RecordKind2.Named);
		return args;
	}
}
