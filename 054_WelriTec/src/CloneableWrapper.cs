/*
 * Records a revision kind alongside the author and timestamp kept by RevisionBase, and supports
 * shallow copying through ICopyable.
 */
using System;

internal class CloneableWrapper : RevisionBase, ICopyable
{
	private readonly RevisionKind source;
	/// <summary>
	/// Defaults to an empty author and DateTime.MinValue.
	/// </summary>
	internal CloneableWrapper(RevisionKind kind) : this(kind,"",DateTime.MinValue)
	{
	}

	internal CloneableWrapper(RevisionKind kind, string author, DateTime dateTime) : base(author,dateTime)
	{
		source = kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RevisionKind GetSource()
	{
		return source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool __n5feceb66ffc86f38d952786c()
	{
		return false;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	ICopyable ICopyable.Clone()
	{
		// MemberwiseClone copies every field as-is, including the readonly source.
		return (CloneableWrapper)this.MemberwiseClone();
	}
}
