using RenvoNex.Implementation.Parsing.Outlook.Message;
using System;

/// <summary>
/// Reads a class identifier property from its stream.
/// </summary>
internal class ClassIdPropertyReader : PropertyParserBase
{

	#region Methods

	/// <summary>
	/// Reads the GUID stored in the property stream; an empty GUID is used when the stream is missing.
	/// </summary>
	/// <param name="storage"></param>
	/// <param name="context"></param>
	/// <param name="subnodeValue"></param>
	/// <returns></returns>
	protected override OutlookProperty ParseValueCore(StreamStorage storage, IWriteContext context, byte[] subnodeValue)
	{
		base.ParseValueCore(storage, context, subnodeValue);
		var value = Guid.Empty;
		// The full tag picks the stream, and the upper 16 bits of it become the property id of the
		// result.
		long tag = PropertyParserBase.ReadPropertyTag(subnodeValue);
		var streamName = StreamNames.PropertyStreamName(tag);
		var stream = storage.GetStream(streamName);
		if (stream != null)
		{
			// A Guid needs exactly 16 bytes, so a stream of any other length makes the constructor
			// throw.
			var messageData = new byte[stream.Length];
			stream.Read(messageData, 0, (int)stream.Length);
			value = new Guid(messageData);
			// The position is reset so later readers of the same stream start at its beginning.
			stream.Position = 0L;
		}

		return new OutlookProperty((int)(tag >> 16), OutlookType.PT_CLSID, PropertyParserBase.GetPropertyFlags(subnodeValue), value);
	}

	#endregion
}
