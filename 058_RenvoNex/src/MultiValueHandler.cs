/*
 * Writes a multi-valued property: the base writer handles the property first, then each list value
 * is written into one memory stream and added to storage.
 */
using System.Collections;
using System.IO;

internal class MultiValueHandler : ItemWriterBase
{
	public override void WriteProperty(StreamStorage storage, Stream stream, OutlookProperty property, IWriteContext context)
	{
		base.WriteProperty(storage, stream, property, context);
		MemoryStream valueData = new MemoryStream();
		ICollection values = property.AsList();
		foreach (object value in values)
		{
			// Every value is written with the same fixed size looked up from the property type.
			ItemWriterBase.WriteValue(valueData, value, PropertySizes.GetSize(property.PropertyType));
		}
		storage.AddStream(StreamNames.PropertyStreamName(property.Key), valueData);
	}
}
