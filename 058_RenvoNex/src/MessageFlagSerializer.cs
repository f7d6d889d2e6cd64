/*
 * Reads, writes and clears follow-up flag data on an Outlook message, stored as named and tagged
 * properties. Whether the message carries the Unsent flag picks the scheme: drafts keep the note
 * text plus a fixed 540-byte flag blob, and other messages keep the description, the task start
 * and due days and a status value. SaveFlag and ReadFlag mirror each other, so the same named id
 * 34096 holds the note on drafts and the description otherwise. Every write goes through the
 * message's SetPropertyBytes or Process. Every removal goes through RemoveProperty, which clears
 * the tag from three property collections.
 */
using System;
using System.Text;
using RenvoNex.Outlook;


internal static class MessageFlagSerializer
{
	private static readonly Guid CommonPropertySet = new Guid("{00062008-0000-0000-C000-000000000046}");

	private static readonly Guid TaskPropertySet = new Guid("{00062003-0000-0000-C000-000000000046}");

	static MessageFlagSerializer()
	{
	}

	/// <summary>
	/// Collects presence bits first: 1 when a description exists and 8 when a note exists, so both
	/// give 9. On a draft, these bits go into the blob and the status tag. The reminder is written
	/// after the status because StampFlagModified sets id 34051 to false. A later WriteReminder
	/// then sets it back to true when a date is present.
	/// </summary>
	public static void SaveFlag(OutlookMessage message, FlagRequest options)
	{
		if (message == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		if (options == null)
		{
			throw new ArgumentNullException("options");
		}
		uint num = 0u;
		if (options.Description() != null)
		{
			num |= 1u;
		}
		if (options.Note() != null)
		{
			num |= 8u;
		}
		if ((message.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
		{
			WriteOutlookFlagBlob(message, options, num);
			WriteFlagRequestText(message, options.Note(), num, false);
			WriteReminder(message, options.UpdatedDate());
			return;
		}
		WriteFlagRequestText(message, options.Description(), num, options.IsFlagged());
		WriteTaskDates(message, options.StartDate(), options.DueDate());
		WriteReminder(message, options.CloseDate());
	}

	/// <summary>
	/// Both wrappers only build a FlagRequest and pass it to SaveFlag, so its checks and paths
	/// apply unchanged.
	/// </summary>
	public static void SaveFlagText(OutlookMessage message, string text)
	{
		SaveFlag(message, new FlagRequest(text));
	}

	public static void SaveFlagRange(OutlookMessage message, string text, DateTime startDate, DateTime dueDate)
	{
		SaveFlag(message, new FlagRequest(text, startDate, dueDate));
	}

	/// <summary>
	/// Only drafts are accepted. The fixed bit value 8 marks the request as note text, and the
	/// message is left marked as not flagged (status value 2).
	/// </summary>
	public static void WriteFlagRequest(OutlookMessage message, string request)
	{
		if (message == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		if (string.IsNullOrEmpty(request))
		{
			throw new ArgumentException("The requested can't be null or empty.");
		}
		if ((message.GetMessageFlags() & OutlookMessageFlags.Unsent) != OutlookMessageFlags.Unsent)
		{
			throw new InvalidOperationException("The flag must be set by a draft message.");
		}
		WriteFlagRequestText(message, request, 8u, false);
	}

	/// <summary>
	/// WriteFlagRequest throws before it writes anything, so a rejected request leaves no reminder
	/// behind either.
	/// </summary>
	public static void SaveFlagRequestWithDate(OutlookMessage message, string request, DateTime reminderDate)
	{
		WriteFlagRequest(message, request);
		WriteReminder(message, reminderDate);
	}

	/// <summary>
	/// Writes status value 1, which ReadFlag reports as flagged, along with the current UTC time.
	/// It also sets boolean id 34051 to false.
	/// </summary>
	public static void StampFlagModified(OutlookMessage message)
	{
		if (message == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		message.Process(PropertyItem.CreateFromLong(Constants.FlagStatus, 1L));
		PropertyItem item = PropertyItem.CreateFromDate(277938240L, DateTime.UtcNow);
		message.Process(item);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(0L), 34051L, CommonPropertySet);
	}

	/// <summary>
	/// Clears named ids through their mapping and plain tags directly. Ids that have no mapping on
	/// this message are skipped.
	/// </summary>
	public static void RemoveFlagProperties(OutlookMessage message)
	{
		if (message == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		RemoveNamedProperty(message, 34096L);
		RemoveNamedProperty(message, 34240L);
		RemoveProperty(message, 237699075L);
		RemoveProperty(message, 237830402L);
		RemoveProperty(message, Constants.FlagStatus);
		RemoveProperty(message, Constants.FlagIcon);
		RemoveNamedProperty(message, 33028L);
		RemoveNamedProperty(message, 34070L);
		RemoveNamedProperty(message, 33029L);
		RemoveNamedProperty(message, 34071L);
		RemoveNamedProperty(message, 34051L);
		RemoveNamedProperty(message, 34050L);
		RemoveProperty(message, Constants.ReplyTime);
	}

	public static FlagRequest ReadFlag(OutlookMessage message)
	{
		if (message == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		// Holds the reminder boolean from id 34051. A date read before the loop ends counts only
		// if this is true.
		FlagRequest request = new FlagRequest();
		bool flag = false;
		// On a draft, id 34096 fills the note and the reminder date fills UpdatedDate.
		if ((message.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
		{
			foreach (MessagePart item in message.ToPropertyList().GetEntries())
			{
				switch (item.PropertyId)
				{
				case 34050u:
					request.UpdatedDate(item.ReadDateTime());
					break;
				case 34051u:
					flag = item.ReadBoolean();
					break;
				case 34096u:
					request.Note(item.ReadString());
					break;
				}
			}
			// Cancels a date the loop may have set when the reminder boolean was false or absent.
			if (!flag)
			{
				request.UpdatedDate(DateTime.MinValue);
			}
			// The blob is read after the loop, so its description and dates win over anything set
			// earlier.
			if (message.GetRecords().ContainsKey(237830402L))
			{
				byte[] data = message.GetRecords().GetItem(237830402L).Bytes();
				ReadOutlookFlagBlob(data, request);
			}
			// A draft counts as flagged only if it has a description or a note. Otherwise the
			// caller gets null instead of an empty request.
			if (string.IsNullOrEmpty(request.Description()) && string.IsNullOrEmpty(request.Note()))
			{
				return null;
			}
		}
		else
		{
			foreach (MessagePart item2 in message.ToPropertyList().GetEntries())
			{
				switch (item2.PropertyId)
				{
				case 33028u:
					request.StartDate(item2.ReadDateTime());
					break;
				case 33029u:
					request.DueDate(item2.ReadDateTime());
					break;
				case 34050u:
					request.CloseDate(item2.ReadDateTime());
					break;
				case 34051u:
					flag = item2.ReadBoolean();
					break;
				case 34096u:
					request.Description(item2.ReadString());
					break;
				}
			}
			// Status value 1 comes from StampFlagModified. Value 2 from WriteFlagStatus reads as
			// not flagged.
			if (message.GetRecords().ContainsKey(Constants.FlagStatus))
			{
				request.IsFlagged(message.GetRecords().GetItem(Constants.FlagStatus).ReadInt32() == 1);
			}
			if (!flag)
			{
				request.CloseDate(DateTime.MinValue);
			}
			if (string.IsNullOrEmpty(request.Description()))
			{
				return null;
			}
		}
		return request;
	}

	/// <summary>
	/// Each collection is checked before Remove, so a tag missing from some or all of them is not
	/// an error.
	/// </summary>
	private static void RemoveProperty(OutlookMessage message, long tag)
	{
		if (message.RecipientProperties().ContainsKey(tag))
		{
			message.RecipientProperties().Remove(tag);
		}
		if (message.GetRecords().ContainsKey(tag))
		{
			message.GetRecords().Remove(tag);
		}
		if (message.PropertyStore().GetRecords().ContainsKey(tag))
		{
			message.PropertyStore().GetRecords().Remove(tag);
		}
	}

	/// <summary>
	/// The id is narrowed to int and cast to ErrorCode2 for the lookup. A result of 1 is treated as
	/// no mapping, and nothing is removed.
	/// </summary>
	private static void RemoveNamedProperty(OutlookMessage message, long id)
	{
		long num = message.FindValueById((ErrorCode2)(int)id);
		if (num != 1)
		{
			RemoveProperty(message, num);
		}
	}

	/// <summary>
	/// Empty text skips the text property but still writes the status. Without the Unicode flag,
	/// Encoding.ASCII turns each non-ASCII character into '?'.
	/// </summary>
	private static void WriteFlagRequestText(OutlookMessage message, string text, uint flags, bool flagged)
	{
		if (!string.IsNullOrEmpty(text))
		{
			if (message.HasUnicodeFlag())
			{
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				message.SetPropertyBytes(AlertKind.Unicode, bytes, 34096L, CommonPropertySet);
			}
			else
			{
				byte[] bytes = Encoding.ASCII.GetBytes(text);
				message.SetPropertyBytes(AlertKind.String8, bytes, 34096L, CommonPropertySet);
			}
		}
		WriteFlagStatus(message, 0, flags, flagged);
	}

	/// <summary>
	/// The flag bits are written only when non-zero. A message with neither description nor note
	/// therefore keeps any older bits value.
	/// </summary>
	private static void WriteFlagStatus(OutlookMessage message, int value, uint flags, bool flagged)
	{
		message.SetPropertyBytes(AlertKind.Integer32, BitConverter.GetBytes((long)value), 34240L, CommonPropertySet);
		if (flags != 0)
		{
			message.Process(PropertyItem.CreateFromLong(237699075L, flags));
		}
		if (flagged)
		{
			StampFlagModified(message);
		}
		else
		{
			message.Process(PropertyItem.CreateFromLong(Constants.FlagStatus, 2L));
		}
	}

	/// <summary>
	/// new DateTime(y, m, d) drops the time and has Unspecified kind, so ToUniversalTime treats it
	/// as local time. Each day is written twice: as local time under the task set and as UTC under
	/// the common set. A MinValue date removes only the task-set id.
	/// </summary>
	private static void WriteTaskDates(OutlookMessage message, DateTime startDate, DateTime dueDate)
	{
		if (startDate != DateTime.MinValue)
		{
			DateTime startDay = new DateTime(startDate.Year, startDate.Month, startDate.Day);
			PropertyItem item = PropertyItem.CreateFromDate(Constants.StartDateTag, startDay);
			message.SetPropertyBytes(AlertKind.SysTime, item.Bytes(), 33028L, TaskPropertySet);
			item = PropertyItem.CreateFromDate(Constants.StartDateTag, startDay.ToUniversalTime());
			message.SetPropertyBytes(AlertKind.SysTime, item.Bytes(), 34070L, CommonPropertySet);
		}
		else
		{
			RemoveNamedProperty(message, 33028L);
		}
		if (dueDate != DateTime.MinValue)
		{
			DateTime dueDay = new DateTime(dueDate.Year, dueDate.Month, dueDate.Day);
			PropertyItem item = PropertyItem.CreateFromDate(Constants.DueDateTag, dueDay);
			message.SetPropertyBytes(AlertKind.SysTime, item.Bytes(), 33029L, TaskPropertySet);
			item = PropertyItem.CreateFromDate(Constants.DueDateTag, dueDay.ToUniversalTime());
			message.SetPropertyBytes(AlertKind.SysTime, item.Bytes(), 34071L, CommonPropertySet);
		}
		else
		{
			RemoveNamedProperty(message, 33029L);
		}
	}

	/// <summary>
	/// A MinValue date does not delete the reminder. It writes false only when the ReminderSet
	/// lookup finds a mapping, so messages that never had one stay unchanged.
	/// </summary>
	private static void WriteReminder(OutlookMessage message, DateTime date)
	{
		if (date != DateTime.MinValue)
		{
			message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(1L), 34051L, CommonPropertySet);
			PropertyItem item = PropertyItem.CreateFromDate(Constants.StartDateTag, date.ToUniversalTime());
			message.SetPropertyBytes(AlertKind.SysTime, item.Bytes(), 34050L, CommonPropertySet);
			// Drafts also get the local, unconverted date in the ReplyTime tag, which
			// RemoveFlagProperties clears as well.
			if ((message.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
			{
				message.Process(PropertyItem.CreateFromDate(Constants.ReplyTime, date));
			}
		}
		else
		{
			long num = message.FindValueById(ErrorCode2.ReminderSet);
			if (num != 1)
			{
				message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(0L), 34051L, CommonPropertySet);
			}
		}
	}

	/// <summary>
	/// Layout: offset 0 holds 1, offset 4 holds 249, offset 8 holds the presence bits, bytes 12 to
	/// 523 hold the UTF-16 description, and 524, 528 and 532 hold the start, due and close minutes.
	/// Offset 536 holds 1 only when a close date exists.
	/// </summary>
	private static void WriteOutlookFlagBlob(OutlookMessage message, FlagRequest request, uint flags)
	{
		byte[] array = new byte[540];
		Buffer.BlockCopy(BitConverter.GetBytes(1), 0, array, 0, 4);
		// 249 has bits 0x08, 0x10, 0x20, 0x40 and 0x80 set, which are exactly the bits
		// ReadOutlookFlagBlob tests. Every field is therefore decoded on read.
		Buffer.BlockCopy(BitConverter.GetBytes(249), 0, array, 4, 4);
		if (flags != 0)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(flags), 0, array, 8, 4);
		}
		if (!string.IsNullOrEmpty(request.Description()))
		{
			byte[] bytes = Encoding.Unicode.GetBytes(request.Description());
			// Description text is cut at 512 bytes, which is 256 UTF-16 characters. A cut can
			// split a surrogate pair.
			Buffer.BlockCopy(bytes, 0, array, 12, Math.Min(bytes.Length, 512));
		}
		DateTime baseTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		if (request.StartDate() != DateTime.MinValue)
		{
			TimeSpan timeSpan = request.StartDate().ToUniversalTime() - baseTime;
			// Dates are stored as whole minutes since 1601-01-01 UTC, and the int cast drops any
			// seconds. For example, 1601-01-02 00:00 UTC stores 1440.
			int num = (int)timeSpan.TotalMinutes;
			Buffer.BlockCopy(BitConverter.GetBytes(num), 0, array, 524, 4);
		}
		else
		{
			// 1525252320 is the value written for an absent date. The reader maps it back to
			// MinValue.
			Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 524, 4);
		}
		if (request.DueDate() != DateTime.MinValue)
		{
			TimeSpan timeSpan = request.DueDate().ToUniversalTime() - baseTime;
			int num = (int)timeSpan.TotalMinutes;
			Buffer.BlockCopy(BitConverter.GetBytes(num), 0, array, 528, 4);
		}
		else
		{
			Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 528, 4);
		}
		if (request.CloseDate() != DateTime.MinValue)
		{
			TimeSpan timeSpan = request.CloseDate().ToUniversalTime() - baseTime;
			int num = (int)timeSpan.TotalMinutes;
			Buffer.BlockCopy(BitConverter.GetBytes(num), 0, array, 532, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(1), 0, array, 536, 4);
		}
		else
		{
			Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 532, 4);
		}
		message.Process(PropertyItem.CreateFromBytes(237830402L, array));
	}

	/// <summary>
	/// Bits in the word at offset 4 decide which fields are decoded. The description always reads a
	/// full 512 bytes, and trailing NULs are trimmed off. Stored minutes are added to 1601-01-01
	/// UTC and then converted to local time.
	/// </summary>
	private static void ReadOutlookFlagBlob(byte[] data, FlagRequest request)
	{
		uint num = BitConverter.ToUInt32(data, 4);
		if ((num & 0x20) == 32)
		{
			byte[] array = new byte[512];
			Buffer.BlockCopy(data, 12, array, 0, array.Length);
			request.Description(Encoding.Unicode.GetString(array).TrimEnd('\0'));
		}
		if ((num & 8u) == 8)
		{
			int num2 = BitConverter.ToInt32(data, 524);
			if (num2 == 1525252320)
			{
				request.StartDate(DateTime.MinValue);
			}
			else
			{
				DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				request.StartDate(dateTime.AddMinutes(num2).ToLocalTime());
			}
		}
		if ((num & 0x10) == 16)
		{
			int num2 = BitConverter.ToInt32(data, 528);
			if (num2 == 1525252320)
			{
				request.DueDate(DateTime.MinValue);
			}
			else
			{
				DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				request.DueDate(dateTime.AddMinutes(num2).ToLocalTime());
			}
		}
		// The close date is read only when the marker at offset 536 equals 1. The writer sets that
		// marker only when a close date was given.
		if ((num & 0x40) == 64 && BitConverter.ToInt32(data, 536) == 1)
		{
			if ((num & 0x80) == 128)
			{
				int num3 = BitConverter.ToInt32(data, 532);
				if (num3 == 1525252320)
				{
					request.CloseDate(DateTime.MinValue);
				}
				else
				{
					DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
					request.CloseDate(dateTime.AddMinutes(num3).ToLocalTime());
				}
			}
		}
	}
}
