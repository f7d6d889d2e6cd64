/*
 * Maps each property type to a writer instance created once in the static constructor and handed
 * to every caller, so any state a writer kept would be shared across all writes. Fixed-size scalar
 * types, Object included, use the base PropertyWriter. 8-bit strings, Unicode strings, binary and
 * GUID each have their own writer. Multi-valued fixed-size types and MultipleGuid share
 * listSerializer, while multi-valued 8-bit strings, Unicode strings and binaries each have a
 * dedicated writer.
 */
using System;

internal static class SerializerFactory
{
	private static PropertyWriter defaultWriter;

	private static UnicodeTextWriter unicodeWriter;

	private static StringSerializer stringSerializer;

	private static ObjectSerializer objectSerializer;

	private static GuidSerializer guidSerializer;

	private static ListSerializer listSerializer;

	private static StringListWriter stringListWriter;

	private static CollectionSerializer collectionSerializer;

	private static BinaryPartWriter binaryPartWriter;

	static SerializerFactory()
	{
		defaultWriter = new PropertyWriter();
		unicodeWriter = new UnicodeTextWriter();
		stringSerializer = new StringSerializer();
		objectSerializer = new ObjectSerializer();
		guidSerializer = new GuidSerializer();
		listSerializer = new ListSerializer();
		stringListWriter = new StringListWriter();
		collectionSerializer = new CollectionSerializer();
		binaryPartWriter = new BinaryPartWriter();
	}

	public static PropertyWriter GetSerializer(PropertyType type)
	{
		switch (type)
		{
		// Although listed first, default only applies when no case matches, and it throws instead
		// of returning null.
		default:
			throw new ArgumentOutOfRangeException("type");
		case PropertyType.Integer16:
		case PropertyType.Integer32:
		case PropertyType.Floating32:
		case PropertyType.Floating64:
		case PropertyType.Currency:
		case PropertyType.FloatingTime:
		case PropertyType.ErrorCode:
		case PropertyType.Boolean:
		case PropertyType.Object:
		case PropertyType.Integer64:
		case PropertyType.Time:
			return defaultWriter;
		case PropertyType.String8:
			return stringSerializer;
		case PropertyType.String:
			return unicodeWriter;
		case PropertyType.Binary:
			return objectSerializer;
		case PropertyType.Guid:
			return guidSerializer;
		case PropertyType.MultipleInteger16:
		case PropertyType.MultipleInteger32:
		case PropertyType.MultipleFloating32:
		case PropertyType.MultipleFloating64:
		case PropertyType.MultipleCurrency:
		case PropertyType.MultipleFloatingTime:
		case PropertyType.MultipleInteger64:
		case PropertyType.MultipleTime:
		case PropertyType.MultipleGuid:
			return listSerializer;
		case PropertyType.MultipleString8:
			return collectionSerializer;
		case PropertyType.MultipleString:
			return stringListWriter;
		case PropertyType.MultipleBinary:
			return binaryPartWriter;
		}
	}
}
