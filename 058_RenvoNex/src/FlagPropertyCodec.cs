/*
 * Reads and writes a message's follow-up flag as a set of named properties, fixed-tag entries and,
 * for unsent drafts, one fixed-layout byte blob. The public writers check for null, then branch on
 * the Unsent message flag. Drafts get the category text, the blob and a reminder. Other messages
 * get description text, flag status, start and due dates, and a completed date stored in the
 * reminder slot. ReadFlag follows the same split, so a value written by one branch is read back
 * into the same TaskFlag member. The removal helpers clear a property from all three collections
 * the message exposes.
 */
using System;
using System.Text;
using RenvoNex.Outlook;

/// <summary>
/// Holds no instance state; the only shared state is the two property-set GUIDs, which the static
/// constructor assigns once.
/// </summary>
internal static class FlagPropertyCodec
{
    /// <summary>
    /// Property set under which every named property here is written, except the two local-date
    /// task values.
    /// </summary>
    private static readonly Guid CommonPropertySet;

    /// <summary>
    /// Property set used only for the local-date start (33028) and due (33029) values in
    /// WriteTaskDates.
    /// </summary>
    private static readonly Guid TaskPropertySet;

    public static void WriteFlag(OutlookMessage2 messageImpl, TaskFlag options)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }
        if (options == null)
        {
            throw new ArgumentNullException("options");
        }

        uint num = 0u;
        if (options.Category != null)
        {
            num |= 8u;
        }
        if (options.Description != null)
        {
            num |= 1u;
        }
        if ((messageImpl.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
        {
            WriteFlagBlob(messageImpl, options, num);
            WriteFlagRequest(messageImpl, options.Category, num, false);
            WriteReminder(messageImpl, options.ReminderDate);
            return;
        }
        // This runs before WriteReminder on purpose. A flagged item goes through
        // MarkFlagCompleted, which sets 34051 false. WriteReminder then sets it back to true when
        // a completed date exists. In the other order ReadFlag would see false and discard the
        // completed date.
        WriteFlagRequest(messageImpl, options.Description, num, options.IsFlagged);
        WriteTaskDates(messageImpl, options.StartDate, options.DueDate);
        WriteReminder(messageImpl, options.CompletedDate);
    }

    public static void SetFlag(OutlookMessage2 messageImpl, string text)
    {
        WriteFlag(messageImpl, new TaskFlag(text));
    }

    public static void SetFlagWithDates(OutlookMessage2 messageImpl, string text, DateTime startDate, DateTime dueDate)
    {
        WriteFlag(messageImpl, new TaskFlag(text, startDate, dueDate));
    }

    public static void WriteFlagText(OutlookMessage2 messageImpl, string text)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }
        if (string.IsNullOrEmpty(text))
        {
            throw new ArgumentException("The requested can't be null or empty.");
        }
        if ((messageImpl.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
        {
            WriteFlagRequest(messageImpl, text, 8u, false);
            return;
        }
        throw new InvalidOperationException("The flag must be set by a draft message.");
    }

    public static void SetFlagWithDueDate(OutlookMessage2 messageImpl, string text, DateTime reminderDate)
    {
        // This throws for null, empty or non-draft input before any reminder is written, so a
        // failed call leaves the reminder untouched.
        WriteFlagText(messageImpl, text);
        WriteReminder(messageImpl, reminderDate);
    }

    public static void MarkFlagCompleted(OutlookMessage2 messageImpl)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }

        // A flag status of 1 is what ReadFlag turns into IsFlagged = true. The next entry stamps
        // the current UTC time under tag 277938240.
        messageImpl.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.FlagStatus, 1L));
        PropertyValue completeTime = PropertyValue.CreateWithFileTime(277938240L, DateTime.UtcNow);
        messageImpl.SaveEntry(completeTime);
        messageImpl.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(0L), 34051L, CommonPropertySet);
    }

    public static void ClearFlagProperties(OutlookMessage2 messageImpl)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }

        // Named ids go through RemovePropertyIfSet so that only ids already mapped on this message
        // are resolved. Fixed tags are removed directly.
        RemovePropertyIfSet(messageImpl, 34096L);
        RemovePropertyIfSet(messageImpl, 34240L);
        RemoveProperty(messageImpl, 237699075L);
        RemoveProperty(messageImpl, 237830402L);
        RemoveProperty(messageImpl, ConstantTable.FlagStatus);
        RemoveProperty(messageImpl, ConstantTable.FlagIcon);
        RemovePropertyIfSet(messageImpl, 33028L);
        RemovePropertyIfSet(messageImpl, 34070L);
        RemovePropertyIfSet(messageImpl, 33029L);
        RemovePropertyIfSet(messageImpl, 34071L);
        RemovePropertyIfSet(messageImpl, 34051L);
        RemovePropertyIfSet(messageImpl, 34050L);
        RemoveProperty(messageImpl, ConstantTable.ReplyTime);
    }

    public static TaskFlag ReadFlag(OutlookMessage2 messageImpl)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }
        TaskFlag taskFlag = new TaskFlag();

        bool flag = false;
        if ((messageImpl.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
        {
            // Drafts keep the category text in 34096 and the reminder in 34050. The description
            // comes only from the blob read below.
            foreach (NamedPropertyEntry entry in messageImpl.BuildPropertySet().GetAll())
            {
                switch (entry.Id2)
                {
                    case 34050u:
                        taskFlag.ReminderDate = entry.ReadFileTime();
                        break;
                    case 34051u:
                        flag = entry.ReadBoolean();
                        break;
                    case 34096u:
                        taskFlag.Category = entry.ReadMultiValueText();
                        break;
                }
            }
            // The reset happens after the loop because 34051 may be listed before or after 34050.
            // An absent 34051 counts as false, which drops any reminder date.
            if (!flag)
            {
                taskFlag.ReminderDate = DateTime.MinValue;
            }
            if (messageImpl.GetEntries().Contains(237830402L))
            {
                byte[] buffer = messageImpl.GetEntries().GetValue(237830402L).Data();
                ReadFlagBlob(buffer, taskFlag);
            }
            // A draft counts as flagged if it has either a description from the blob or a
            // category; otherwise the result is null.
            if (string.IsNullOrEmpty(taskFlag.Description) && string.IsNullOrEmpty(taskFlag.Category))
            {
                return null;
            }
            return taskFlag;
        }

        // On non-draft messages the same ids 34050 and 34096 carry the completed date and the
        // description instead.
        foreach (NamedPropertyEntry entry in messageImpl.BuildPropertySet().GetAll())
        {
            switch (entry.Id2)
            {
                case 33028u:
                    taskFlag.StartDate = entry.ReadFileTime();
                    break;
                case 33029u:
                    taskFlag.DueDate = entry.ReadFileTime();
                    break;
                case 34050u:
                    taskFlag.CompletedDate = entry.ReadFileTime();
                    break;
                case 34051u:
                    flag = entry.ReadBoolean();
                    break;
                case 34096u:
                    taskFlag.Description = entry.ReadMultiValueText();
                    break;
            }
        }
        if (messageImpl.GetEntries().Contains(ConstantTable.FlagStatus))
        {
            // Only an exact value of 1 means flagged; a status of 2, written for unflagged items,
            // reads as false.
            taskFlag.IsFlagged = messageImpl.GetEntries().GetValue(ConstantTable.FlagStatus).ReadInt32() == 1;
        }
        if (!flag)
        {
            taskFlag.CompletedDate = DateTime.MinValue;
        }
        // The description alone decides whether a non-draft message has a flag.
        if (string.IsNullOrEmpty(taskFlag.Description))
        {
            return null;
        }
        return taskFlag;
    }

    /// <summary>
    /// Each collection is checked with Contains before Remove, so a tag missing from any of them is
    /// skipped.
    /// </summary>
    private static void RemoveProperty(OutlookMessage2 messageImpl, long tag)
    {
        if (messageImpl.GetPropertySet().Contains(tag))
        {
            messageImpl.GetPropertySet().Remove(tag);
        }
        if (messageImpl.GetEntries().Contains(tag))
        {
            messageImpl.GetEntries().Remove(tag);
        }
        if (messageImpl.GetPropertyStore().GetEntries().Contains(tag))
        {
            messageImpl.GetPropertyStore().GetEntries().Remove(tag);
        }
    }

    private static void RemovePropertyIfSet(OutlookMessage2 messageImpl, long id)
    {
        // ReadPropertyLong returns the tag mapped to the named id, or 1 when the id is not mapped;
        // the mapped tag is what gets passed on to RemoveProperty.
        long num = messageImpl.ReadPropertyLong((EncodingCode)(int)id);
        // A result of 1 means the id has no mapping, so nothing is removed.
        if (num != 1L)
        {
            RemoveProperty(messageImpl, num);
        }
    }

    private static void WriteFlagRequest(OutlookMessage2 messageImpl, string text, uint todoFlags, bool completed)
    {
        // Empty text writes no 34096 property, but the flag status is still written.
        if (string.IsNullOrEmpty(text))
        {
            WriteFlagStatus(messageImpl, 0, todoFlags, completed);
            return;
        }
        // Messages with the Unicode flag store the text as UTF-16. Others get ASCII bytes, where
        // any non-ASCII character becomes '?'.
        if (messageImpl.HasUnicodeFlag())
        {
            messageImpl.SetNamedProperty(ContactKind2.Unicode, Encoding.Unicode.GetBytes(text), 34096L, CommonPropertySet);
            WriteFlagStatus(messageImpl, 0, todoFlags, completed);
            return;
        }
        messageImpl.SetNamedProperty(ContactKind2.String8, Encoding.ASCII.GetBytes(text), 34096L, CommonPropertySet);
        WriteFlagStatus(messageImpl, 0, todoFlags, completed);
    }

    private static void WriteFlagStatus(OutlookMessage2 messageImpl, int flagString, uint todoFlags, bool completed)
    {
        // Every caller passes 0 here, stored as the 8 bytes of a long.
        messageImpl.SetNamedProperty(ContactKind2.Integer32, BitConverter.GetBytes((long)flagString), 34240L, CommonPropertySet);
        if (todoFlags != 0)
        {
            messageImpl.SaveEntry(PropertyValue.CreateWithTag(237699075L, todoFlags));
        }

        if (completed)
        {
            MarkFlagCompleted(messageImpl);
        }
        else
        {
            messageImpl.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.FlagStatus, 2L));
        }
    }

    private static void WriteTaskDates(OutlookMessage2 messageImpl, DateTime startDate, DateTime dueDate)
    {
        if (startDate != DateTime.MinValue)
        {
            // Drops the time of day and keeps the date with an unspecified Kind. ToUniversalTime
            // below treats that Kind as local time.
            DateTime dateTime = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            PropertyValue value = PropertyValue.CreateWithFileTime(ConstantTable.StartDate, dateTime);
            messageImpl.SetNamedProperty(ContactKind2.SysTime, value.Data(), 33028L, TaskPropertySet);
            value = PropertyValue.CreateWithFileTime(ConstantTable.StartDate, dateTime.ToUniversalTime());
            messageImpl.SetNamedProperty(ContactKind2.SysTime, value.Data(), 34070L, CommonPropertySet);
        }
        else
        {
            // Only the 33028 mapping is removed; 34070 is left as it was.
            RemovePropertyIfSet(messageImpl, 33028L);
        }
        if (dueDate != DateTime.MinValue)
        {
            DateTime dateTime = new DateTime(dueDate.Year, dueDate.Month, dueDate.Day);
            PropertyValue value = PropertyValue.CreateWithFileTime(ConstantTable.EndDate, dateTime);
            messageImpl.SetNamedProperty(ContactKind2.SysTime, value.Data(), 33029L, TaskPropertySet);
            value = PropertyValue.CreateWithFileTime(ConstantTable.EndDate, dateTime.ToUniversalTime());
            messageImpl.SetNamedProperty(ContactKind2.SysTime, value.Data(), 34071L, CommonPropertySet);
        }
        else
        {
            // Only the 33029 mapping is removed; 34071 is left as it was.
            RemovePropertyIfSet(messageImpl, 33029L);
        }
    }

    private static void WriteReminder(OutlookMessage2 messageImpl, DateTime reminderDate)
    {
        if (reminderDate != DateTime.MinValue)
        {
            messageImpl.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(1L), 34051L, CommonPropertySet);
            PropertyValue value = PropertyValue.CreateWithFileTime(ConstantTable.StartDate, reminderDate.ToUniversalTime());
            messageImpl.SetNamedProperty(ContactKind2.SysTime, value.Data(), 34050L, CommonPropertySet);
            if ((messageImpl.GetMessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
            {
                // The draft reply-time entry gets reminderDate as passed in, not converted to UTC
                // like the 34050 value above.
                messageImpl.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.ReplyTime, reminderDate));
            }
            return;
        }
        // With no date, false is written only when 34051 is already mapped, so a message that
        // never had a reminder gains no property.
        if (messageImpl.ReadPropertyLong((EncodingCode)34051) != 1L)
        {
            messageImpl.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(0L), 34051L, CommonPropertySet);
        }
    }

    private static void WriteFlagBlob(OutlookMessage2 messageImpl, TaskFlag options, uint todoFlags)
    {
        byte[] array = new byte[540];
        Buffer.BlockCopy(BitConverter.GetBytes(1), 0, array, 0, 4);
        // The mask 249 is 0x01|0x08|0x10|0x20|0x40|0x80, so ReadFlagBlob finds every field bit it
        // checks already set.
        Buffer.BlockCopy(BitConverter.GetBytes(249), 0, array, 4, 4);
        if (todoFlags != 0)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(todoFlags), 0, array, 8, 4);
        }
        if (!string.IsNullOrEmpty(options.Description))
        {
            byte[] bytes = Encoding.Unicode.GetBytes(options.Description);
            Buffer.BlockCopy(bytes, 0, array, 12, Math.Min(bytes.Length, 512));
        }
        // The epoch is 1601-01-01 UTC on every machine.
        // The reader uses the same epoch, which keeps the round trip consistent.
        DateTime d = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        if (options.StartDate != DateTime.MinValue)
        {
            // Minutes since the epoch. For example, 1601-01-02 00:00 UTC stores 1440.
            int minutes = (int)(options.StartDate.ToUniversalTime() - d).TotalMinutes;
            Buffer.BlockCopy(BitConverter.GetBytes(minutes), 0, array, 524, 4);
        }
        else
        {
            // 1525252320 is the value ReadFlagBlob maps back to DateTime.MinValue for a missing
            // date.
            Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 524, 4);
        }
        if (options.DueDate != DateTime.MinValue)
        {
            int minutes = (int)(options.DueDate.ToUniversalTime() - d).TotalMinutes;
            Buffer.BlockCopy(BitConverter.GetBytes(minutes), 0, array, 528, 4);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 528, 4);
        }
        if (options.CompletedDate != DateTime.MinValue)
        {
            int minutes = (int)(options.CompletedDate.ToUniversalTime() - d).TotalMinutes;
            Buffer.BlockCopy(BitConverter.GetBytes(minutes), 0, array, 532, 4);
            // The marker is written only with a real completed date. Without it offset 536 stays
            // 0, and the reader leaves CompletedDate unchanged.
            Buffer.BlockCopy(BitConverter.GetBytes(1), 0, array, 536, 4);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(1525252320), 0, array, 532, 4);
        }
        messageImpl.SaveEntry(PropertyValue.CreateWithBytes(237830402L, array));
    }

    private static void ReadFlagBlob(byte[] data, TaskFlag taskFlag)
    {
        // The mask at offset 4 decides which fields are read. A buffer shorter than 540 bytes
        // makes the fixed-offset reads throw.
        uint num = BitConverter.ToUInt32(data, 4);
        if ((num & 0x20u) == 32u)
        {
            byte[] array = new byte[512];
            Buffer.BlockCopy(data, 12, array, 0, 512);
            // The UTF-16 bytes are decoded as a whole and trailing NUL padding is removed, giving
            // back text of up to 256 characters.
            taskFlag.Description = Encoding.Unicode.GetString(array).TrimEnd('\0');
        }
        if ((num & 8u) == 8u)
        {
            int num2 = BitConverter.ToInt32(data, 524);
            if (num2 != 1525252320)
            {
                DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                taskFlag.StartDate = dateTime.AddMinutes(num2).ToLocalTime();
            }
            else
            {
                taskFlag.StartDate = DateTime.MinValue;
            }
        }
        if ((num & 0x10u) == 16u)
        {
            int num2 = BitConverter.ToInt32(data, 528);
            if (num2 != 1525252320)
            {
                DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                taskFlag.DueDate = dateTime.AddMinutes(num2).ToLocalTime();
            }
            else
            {
                taskFlag.DueDate = DateTime.MinValue;
            }
        }
        // A completed date needs both mask bits 0x40 and 0x80 plus a marker of 1 at offset 536.
        if ((num & 0x40u) == 64u && BitConverter.ToInt32(data, 536) == 1 && (num & 0x80u) == 128u)
        {
            int num2 = BitConverter.ToInt32(data, 532);
            if (num2 != 1525252320)
            {
                DateTime dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                taskFlag.CompletedDate = dateTime.AddMinutes(num2).ToLocalTime();
            }
            else
            {
                taskFlag.CompletedDate = DateTime.MinValue;
            }
        }
    }

    static FlagPropertyCodec()
    {
        // Runs once before the first use of the class, so both GUIDs are set before any writer or
        // reader needs them.
        CommonPropertySet = new Guid("00062008-0000-0000-C000-000000000046");
        TaskPropertySet = new Guid("00062003-0000-0000-C000-000000000046");
    }
}
