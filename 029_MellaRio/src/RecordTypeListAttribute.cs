using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
[CLSCompliant(false)]
internal sealed class RecordTypeListAttribute : Attribute
{
	private TBIFFRecord[] m_sub_codes;

	/// <summary>
	/// Gets the sub code.
	/// </summary>
	/// <value>The sub code.</value>
	public TBIFFRecord[] RecordTypes
	{
		get
		{
			return m_sub_codes;
		}
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTypeListAttribute"/> class.
	/// </summary>
	private RecordTypeListAttribute()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTypeListAttribute"/> class.
	/// </summary>
	/// <param name="subCodes">The sub codes.</param>
	public RecordTypeListAttribute(params  TBIFFRecord[] subCodes)
	{
		m_sub_codes = subCodes;
	}
}
