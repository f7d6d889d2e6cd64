using System;
using System.Collections;
using System.Text;
using System.IO;


/// <summary>
/// Writes multi-valued unicode properties to msg storage.
/// </summary>
internal class MultiUnicodeHandler : ItemWriterBase
{
	/// <summary>
	/// Writes the property entry, a stream with the value lengths and one stream per value.
	/// </summary>
	/// <param name="root">The storage the property belongs to</param>
	/// <param name="stream">The property stream</param>
	/// <param name="messageObjImplObjImplProperty">The property to write</param>
	/// <param name="context">The context of the write operation</param>
	public override void CreateProperty(StreamStorage root, Stream stream, OutlookProperty messageObjImplObjImplProperty, IWriteContext context)
	{
		base.CreateProperty(root, stream, messageObjImplObjImplProperty, context);

		MemoryStream recipientMemoryStream = new MemoryStream();
		// The stream is registered before it is filled, so the lengths written below end up in the
		// stored stream.
		root.AddStream(StreamNames.PropertyStreamName(messageObjImplObjImplProperty.Key), recipientMemoryStream);
		ICollection values = messageObjImplObjImplProperty.AsList();
		int i = 0;
		// Every element is cast to string; a non-string element throws InvalidCastException.
		foreach (string value in values) {
			// Each value carries its own UTF-16 terminator, so its stored length includes 2 extra
			// bytes. For "ab" the length is 6.
			byte[] bytes = Encoding.Unicode.GetBytes(value + "\0");
			recipientMemoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);

			MemoryStream propertyStream = new MemoryStream();
			propertyStream.Write(bytes, 0, bytes.Length);

			// The value index i gives each string its own stream name, in the same order as the
			// lengths above.
			root.AddStream(StreamNames.NamedPropertyStreamName(messageObjImplObjImplProperty.Key, i), propertyStream);
			i++;
		}
	}
}
