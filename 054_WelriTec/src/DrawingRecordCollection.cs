using System.Collections.Generic;

/// <summary>
/// Strongly typed collection of drawing record items.
/// </summary>
internal class DrawingRecordCollection : List<DrawingRecord>
{
	/// <summary>
	/// Initializes a new instance of the DrawingRecordCollection class.
	/// </summary>
	public DrawingRecordCollection() {}

	#region Methods

	/// <summary>
	/// Adds a new record to the collection.
	/// </summary>
	/// <param name="record"><see cref="DrawingRecord"/>.</param>
	public void AddRecord(DrawingRecord record)
	{
		Add(record);
		record.SetCollection(this);
	}

	#endregion // Methods
}
