/*
 * Holds the data of a record event: its name and kind plus an index, target, position, size and
 * enabled flag; the subclasses' factories fill only the fields each kind needs, so the rest keep
 * their defaults of 0, null or false.
 */
using System;

internal class RecordEventArgs : EventArgs
{
	internal RecordEventArgs()
	{
	}

	internal RecordEventArgs(string name, RecordKind2 kind)
	{
		this.name = name;
		this.kind = kind;
	}

	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	public SequenceUpdater Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			// Assigning false leaves a true flag unchanged, so once enabled it stays enabled.
			this.isEnabled |= value;
		}
	}

	public RecordKind2 Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public long Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	public long Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	private int index;

	private bool isEnabled;

	private SequenceUpdater target;

	private RecordKind2 kind;

	private string name;

	private long position;

	private long size;
}
