using System;
using System.Text;
using System.IO;

using RenvoNex.Implementation.Parsing.Outlook.Message;


/// <summary>
/// Base class to write item properties to msg storage.
/// </summary>
internal class ItemWriterBase
{
	/// <summary>
	/// Writes a property entry to the specified stream.
	/// </summary>
	/// <param name="root">The storage the property belongs to</param>
	/// <param name="stream">The property stream</param>
	/// <param name="messageObjImplObjImplProperty">The property to write</param>
	/// <param name="context">The context of the write operation</param>
	public virtual void CreateProperty(StreamStorage root, Stream stream, OutlookProperty messageObjImplObjImplProperty, IWriteContext context)
	{
		if (root == null)
			throw new ArgumentNullException("root");
		if (messageObjImplObjImplProperty == null)
			throw new ArgumentNullException("messageObjImplObjImplProperty");
		if (context == null)
			throw new ArgumentNullException("context");

		CreateProperty(stream, messageObjImplObjImplProperty, context);
	}

	/// <summary>
	/// Writes a property entry to the specified stream.
	/// </summary>
	/// <param name="root">The stream of which the property resides</param>
	/// <param name="messageObjImplObjImplProperty">The property to write</param>
	/// <param name="context">The context of the write operation</param>
	protected static void CreateProperty(Stream root, OutlookProperty messageObjImplObjImplProperty, IWriteContext context)
	{
		// The entry start is kept so the padding below can bring the entry to 16 bytes measured
		// from here.
		long cPos = root.Position;

		// Write property id
		root.Write(BitConverter.GetBytes((uint)messageObjImplObjImplProperty.Key), 0, 4);
		// Write property flags
		root.Write(new byte[] { (byte)(int)messageObjImplObjImplProperty.Flags, 0, 0, 0 }, 0, 4);

		OutlookType type = messageObjImplObjImplProperty.PropertyType;
		switch (type) {
			case OutlookType.PT_SHORT:
			case OutlookType.PT_LONG:
			case OutlookType.PT_FLOAT:
			case OutlookType.PT_DOUBLE:
			case OutlookType.PT_BOOLEAN:
			case OutlookType.PT_ERROR:
			case OutlookType.PT_CURRENCY:
			case OutlookType.PT_APPTIME:
			case OutlookType.PT_SYSTIME:
			case OutlookType.PT_OBJECT:
			case OutlookType.PT_LONGLONG:
				// Fixed-size values go inline after the id and flags. PT_SHORT writes 2 bytes and
				// PT_BOOLEAN 1, and the padding fills the rest of the 8-byte value slot.
				CreateVariableProperty(root, messageObjImplObjImplProperty.Value, messageObjImplObjImplProperty.PropertyType);
				break;

			// Only the 16-byte size is written here; the GUID itself is not written inline.
			case OutlookType.PT_CLSID:
				// Write data length, fixed value
				root.Write(BitConverter.GetBytes(16), 0, 4);
				break;

			case OutlookType.PT_BINARY:
				root.Write(BitConverter.GetBytes(messageObjImplObjImplProperty.AsBytes().Length), 0, 4);
				break;

			case OutlookType.PT_STRING8:
			case OutlookType.PT_UNICODE:
				if (type == OutlookType.PT_STRING8) {
					Encoding enc = context.GetStringEncoding();
					if (enc == null)
						enc = Encoding.Default;
					// The extra byte counts the single-byte terminator, so "abc" in a one-byte
					// encoding gives 4.
					int length = enc.GetByteCount(messageObjImplObjImplProperty.AsString()) + 1;
					root.Write(BitConverter.GetBytes(length), 0, 4);
				}
				else {
					// The extra 2 bytes count the UTF-16 terminator, so "abc" gives 6 + 2 = 8.
					int length = Encoding.Unicode.GetByteCount(messageObjImplObjImplProperty.AsString()) + 2;
					root.Write(BitConverter.GetBytes(length), 0, 4);
				}
				break;

			case OutlookType.PT_MV_STRING8:
			case OutlookType.PT_MV_UNICODE:
			case OutlookType.PT_MV_SHORT:
			case OutlookType.PT_MV_LONG:
			case OutlookType.PT_MV_FLOAT:
			case OutlookType.PT_MV_DOUBLE:
			case OutlookType.PT_MV_CURRENCY:
			case OutlookType.PT_MV_APPTIME:
			case OutlookType.PT_MV_SYSTIME:
			case OutlookType.PT_MV_CLSID:
			case OutlookType.PT_MV_BINARY:
			case OutlookType.PT_MV_LONGLONG:
				// The stored size is the value count times the per-type size, so 3 longs at 4
				// bytes each give 12. An empty list stores 0.
				root.Write(BitConverter.GetBytes(messageObjImplObjImplProperty.AsList().Count * PropertySizes.GetSize(messageObjImplObjImplProperty.PropertyType)), 0, 4);
				break;

			default:
				// Unknown types are rejected after the id and flags have already been written, so
				// the stream holds a partial entry.
				throw new ArgumentOutOfRangeException("messageObjImplObjImplProperty", "Invalid property type");
		}

		// Pad the entry to 16 bytes
		int iPadding = (int)((cPos + 16) - root.Length);
		for (int i = 0; i < iPadding; i++) {
			root.WriteByte((byte)0);
		}
	return;
	}

	/// <summary>
	/// Writes a fixed-size property value to the specified stream.
	/// </summary>
	/// <param name="root"></param>
	/// <param name="messageObjImplObjImplProperty"></param>
	/// <param name="type"></param>
	protected static void CreateVariableProperty(Stream root, object messageObjImplObjImplProperty, OutlookType type)
	{
		switch (type) {
			case OutlookType.PT_SHORT:
				root.Write(BitConverter.GetBytes((Int16)messageObjImplObjImplProperty), 0, 2);
				break;

			case OutlookType.PT_LONG:
			case OutlookType.PT_ERROR:
			case OutlookType.PT_OBJECT:
				root.Write(BitConverter.GetBytes((Int32)messageObjImplObjImplProperty), 0, 4);
				break;

			case OutlookType.PT_FLOAT:
				root.Write(BitConverter.GetBytes((float)messageObjImplObjImplProperty), 0, 4);
				break;

			case OutlookType.PT_DOUBLE:
				root.Write(BitConverter.GetBytes((double)messageObjImplObjImplProperty), 0, 8);
				break;

			case OutlookType.PT_BOOLEAN:
				// Convert.ToByte turns true into 1 and false into 0.
				root.WriteByte(Convert.ToByte(messageObjImplObjImplProperty));
				break;

			case OutlookType.PT_APPTIME:
				double dbl;
				// PT_APPTIME is stored as an OLE Automation date, a double.
				dbl = ((DateTime)messageObjImplObjImplProperty).ToOADate();
				root.Write(BitConverter.GetBytes(dbl), 0, 8);
				break;

			case OutlookType.PT_SYSTIME:
				// PT_SYSTIME is stored as a UTC FILETIME, 100-nanosecond ticks since 1601.
				long fileTime = ((DateTime)messageObjImplObjImplProperty).ToFileTimeUtc();
				root.Write(BitConverter.GetBytes(fileTime), 0, 8);
				break;

			case OutlookType.PT_CLSID:
				root.Write(((Guid)messageObjImplObjImplProperty).ToByteArray(), 0, 16);
				break;

			case OutlookType.PT_CURRENCY:
			case OutlookType.PT_LONGLONG:
				root.Write(BitConverter.GetBytes((Int64)messageObjImplObjImplProperty), 0, 8);
				break;

			default:
				throw new ArgumentOutOfRangeException("type");
		}
	}
}
