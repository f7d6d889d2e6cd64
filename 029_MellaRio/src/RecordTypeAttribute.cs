using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class RecordTypeAttribute : Attribute
{
	private TBIFFRecord _record_type;

	/// <summary>
	/// Gets the type of the record.
	/// </summary>
	/// <value>The type of the record.</value>
	public TBIFFRecord RecordType
	{
		get
		{
			return _record_type;
		}
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTypeAttribute"/> class.
	/// </summary>
	private RecordTypeAttribute()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTypeAttribute"/> class.
	/// </summary>
	/// <param name="recordType">Type of the record.</param>
	public RecordTypeAttribute(TBIFFRecord recordType)
	{
		_record_type = recordType;
	}
}
