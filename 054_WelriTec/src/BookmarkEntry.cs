/*
 * Holds a bookmark's name with three integer positions and writes all four to a stream, in a fixed
 * order, through a StreamCodec instance that each entry owns.
 */
using System.IO;
using Spire.CompoundFile.Doc;
using System;

[CLSCompliant(false)]
internal class BookmarkEntry
{
	#region Fields
	private string bookmarkName;
	private int startIndex;
	private int endIndex;
	private int columnIndex;
	private StreamCodec codec;
	#endregion //Fields

	#region Properties
	internal string BookmarkName
	{
		get
		{
			return bookmarkName;
		}
		set
		{
			bookmarkName = value;
		}
	}

	internal int StartIndex
	{
		get
		{
			return startIndex;
		}
		set
		{
			startIndex = value;
		}
	}

	internal int EndIndex
	{
		get
		{
			return endIndex;
		}
		set
		{
			endIndex = value;
		}
	}

	internal int ColumnIndex
	{
		get
		{
			return columnIndex;
		}
		set
		{
			columnIndex = value;
		}
	}
	#endregion //Properties
	#region Construction
	/// <summary>
	/// A new entry has an empty name and all three positions set to 1, so Write on an unmodified
	/// entry still emits four values.
	/// </summary>
	internal BookmarkEntry()
	{
		bookmarkName = "";
		startIndex = 1;
		endIndex = 1;
		columnIndex = 1;
		codec = new StreamCodec();
	}
	#endregion //Construction
	#region Methods

	/// <summary>
	/// Saves to the stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	internal void Write(Stream stream)
	{
		// The order name, start, end, column sets the layout in the stream, and any reader of this
		// data must follow it.
		codec.ᜀ(stream, bookmarkName);
		codec.ᜀ(stream, startIndex);
		codec.ᜀ(stream, endIndex);
		codec.ᜀ(stream, columnIndex);
	}

	#endregion //Methods
}
