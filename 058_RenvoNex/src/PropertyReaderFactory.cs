/*
 * Maps a property type code to one of seven reader instances. The static constructor creates them
 * once, and every call for a matching type returns the same shared instance.
 */
using System;

static class PropertyReaderFactory
{
	static readonly NamedPropertyReader defaultReader;
	static readonly NamedPropertyReader guidReader;
	static readonly NamedPropertyReader binaryReader;
	static readonly NamedPropertyReader string8Reader;
	static readonly NamedPropertyReader unicodeReader;
	static readonly NamedPropertyReader multipleFixedReader;
	static readonly NamedPropertyReader multipleVariableReader;

	static PropertyReaderFactory()
	{
		defaultReader = new DefaultRecordReader();
		guidReader = new GuidPropertyWriter();
		binaryReader = new StringNamedPropertyReader();
		string8Reader = new TextResourceLoader();
		unicodeReader = new UnicodeRecordReader();
		multipleFixedReader = new RecordDecoder();
		multipleVariableReader = new VariableMultiValueReader();
	}

	/// <summary>
	/// Fixed-size scalar types all share defaultReader. Guid, Binary, String8 and String each have
	/// their own reader. Multi-valued types are split in two: fixed-size elements go to
	/// multipleFixedReader, so MultipleGuid goes there because every GUID is 16 bytes, while
	/// strings and binary go to multipleVariableReader. Any other code throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static NamedPropertyReader GetReader(StatusCode2 propertyType)
	{
		switch (propertyType)
		{
		case StatusCode2.Integer16:
		case StatusCode2.Integer32:
		case StatusCode2.Floating32:
		case StatusCode2.Floating64:
		case StatusCode2.Currency:
		case StatusCode2.FloatingTime:
		case StatusCode2.ErrorCode:
		case StatusCode2.Boolean:
		case StatusCode2.Object:
		case StatusCode2.Integer64:
		case StatusCode2.Time:
			return defaultReader;
		case StatusCode2.Guid:
			return guidReader;
		case StatusCode2.Binary:
			return binaryReader;
		case StatusCode2.String8:
			return string8Reader;
		case StatusCode2.String:
			return unicodeReader;
		case StatusCode2.MultipleInteger16:
		case StatusCode2.MultipleInteger32:
		case StatusCode2.MultipleFloating32:
		case StatusCode2.MultipleFloating64:
		case StatusCode2.MultipleCurrency:
		case StatusCode2.MultipleFloatingTime:
		case StatusCode2.MultipleInteger64:
		case StatusCode2.MultipleTime:
		case StatusCode2.MultipleGuid:
			return multipleFixedReader;
		case StatusCode2.MultipleString8:
		case StatusCode2.MultipleString:
		case StatusCode2.MultipleBinary:
			return multipleVariableReader;
		default:
			throw new ArgumentOutOfRangeException("propertyType");
		}
	}
}
