using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal class MailAttachment : MsgEntryBase, IRemoteEntity
{
    public MailAttachment()
    {
    }

    internal static void WriteAttachment(OutlookAttachment attachment)
    {
        if (attachment.GetEmbeddedMessage() == null)
        {
            return;
        }

        if (!attachment.GetEmbeddedMessage().IsLoaded())
        {
            return;
        }

        string extension = ".msg";
        PropertyValue subjectValue = attachment.GetEmbeddedMessage().GetProperties().GetProperty(ConstantTable.SubjectAnsi);
        bool isUnicode = false;
        // When no ANSI subject exists, the Unicode subject is tried, and every later tag and the
        // text encoding switch to their Unicode forms to match.
        if (subjectValue == null)
        {
            subjectValue = attachment.GetEmbeddedMessage().GetProperties().GetProperty(ConstantTable.SubjectUnicode);
            isUnicode = true;
        }

        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        long longFilenameTag = ConstantTable.AttachLongFilenameAnsi;
        long filenameTag = ConstantTable.AttachFilenameAnsi;
        long extensionTag = ConstantTable.AttachExtensionAnsi;
        if (isUnicode)
        {
            encoding = System.Text.Encoding.Unicode;
            longFilenameTag = ConstantTable.AttachLongFilenameUnicode;
            filenameTag = ConstantTable.AttachFilenameUnicode;
            extensionTag = ConstantTable.AttachExtensionUnicode;
        }

        if (subjectValue != null && !string.IsNullOrEmpty(subjectValue.ReadMultiValueText()))
        {
            // The message's own Internet code page is taken only when the attachment has none yet,
            // so a code page already set from the cursor wins.
            if (attachment.GetEmbeddedMessage().GetProperties().Contains(ConstantTable.InternetCodePage)
                && attachment.CodePageValue == 0)
            {
                attachment.CodePageValue = attachment.GetEmbeddedMessage().GetProperties().GetProperty(ConstantTable.InternetCodePage).ReadInt32();
            }

            // Characters that file names cannot hold are removed or turned into spaces; a colon is
            // dropped, while / * ? " < > | become spaces. A subject like "Re: Q3?" gives "Re Q3 ".
            string subject = subjectValue.ReadString(attachment.CodePageValue).Trim().Replace(":", string.Empty).Replace('/', ' ').Replace('*', ' ')
                .Replace('?', ' ').Replace('"', ' ').Replace('<', ' ').Replace('>', ' ').Replace('|', ' ');
            string longFilename = string.Format("{0}{1}", new object[]
            {
                subject,
                extension
            });
            // When the short name comes out empty, an empty string is written as the short file
            // name.
            string shortFilename = CreateShortFilename(subject, extension);

            // An existing short file name is kept; the long name and extension are always
            // overwritten.
            if (!attachment.GetEntries().Contains(filenameTag))
            {
                attachment.WriteRecord(new PropertyValue(filenameTag, encoding.GetBytes(shortFilename)), PropertyValue.DefaultKind, filenameTag);
            }

            attachment.WriteRecord(new PropertyValue(longFilenameTag, encoding.GetBytes(longFilename)), PropertyValue.DefaultKind, longFilenameTag);
            attachment.WriteRecord(new PropertyValue(extensionTag, encoding.GetBytes(extension)), PropertyValue.DefaultKind, extensionTag);
            return;
        }

        // The Unicode tag of each property sits one above its ANSI tag, so adding 1 selects the
        // Unicode display name when the subject was read as Unicode.
        int offset = isUnicode ? 1 : 0;
        // The extension is written even when no display name exists and nothing else gets stored.
        attachment.WriteRecord(new PropertyValue(extensionTag, encoding.GetBytes(extension)), PropertyValue.DefaultKind, extensionTag);

        if (!attachment.GetEntries().Contains(ConstantTable.DisplayNameAnsi + offset))
        {
            return;
        }

        string displayName = attachment.GetEntries().GetProperty(ConstantTable.DisplayNameAnsi + offset).ReadMultiValueText();
        string displayLongFilename = string.Format("{0}{1}", new object[]
        {
            displayName,
            extension
        });
        // The null check comes after formatting because string.Format turns a null name into an
        // empty string, so only the check stops "null.msg"-style output from being written.
        if (displayName == null)
        {
            return;
        }

        string displayShortFilename = CreateShortFilename(displayName, extension);
        attachment.WriteRecord(new PropertyValue(longFilenameTag, encoding.GetBytes(displayLongFilename)), PropertyValue.DefaultKind, longFilenameTag);

        if (attachment.GetEntries().Contains(filenameTag))
        {
            return;
        }

        attachment.WriteRecord(new PropertyValue(filenameTag, encoding.GetBytes(displayShortFilename)), PropertyValue.DefaultKind, filenameTag);
    }

    protected override void WriteEntries(IRangeCursor cursor, EntryDescriptor descriptor, ItemCollection children, CompoundStorage storage)
    {
        if (children == null)
        {
            return;
        }

        if (children.Count <= 0)
        {
            return;
        }

        OutlookAttachment attachment = new OutlookAttachment();
        // The cursor must be a CodePageStore; any other cursor throws an InvalidCastException
        // here.
        attachment.CodePageValue = ((CodePageStore) cursor).CodePage;
        IEnumerator enumerator = children.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EntryDescriptor child = (EntryDescriptor) enumerator.Current;
                // Each child entry is read into the new attachment, and entries that are
                // MsgEntryBase share this entry's Directory before reading.
                IRemoteEntity entity = attachment.FindEntry(child.GetName());
                MsgEntryBase entry = entity as MsgEntryBase;
                if (entry != null)
                {
                    entry.Directory = this.Directory;
                }

                entity.Load(attachment, child, storage);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Names are derived only after all children are read, because they depend on the embedded
        // message the children load.
        WriteAttachment(attachment);

        // An attachment that ends up with no entries is not written at all.
        if (attachment.GetEntries().Count <= 0)
        {
            return;
        }

        cursor.Write(attachment, PropertyValue.DefaultKind, EntityVersion());
    }

    public override IRemoteEntity Clone()
    {
        return new MailAttachment();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string EntityName()
    {
        return "AttachmentImpl";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override long EntityVersion()
    {
        return 9223372036854774805L;
    }

    /// <summary>
    /// Builds an 8.3-style name: non-ASCII characters become 'X', everything is upper-cased, and
    /// separators are stripped. "Meeting notes" with ".msg" gives "MEETIN~1.MSG"; "Hi" gives
    /// "HI.MSG".
    /// </summary>
    private static string CreateShortFilename(string name, string extension)
    {
        string result = string.Empty;
        for (int i = 0; i < name.Length; i++)
        {
            if (name[i] <= 127)
            {
                result = string.Concat(result, name[i]);
            }
            else
            {
                result = string.Concat(result, 'X');
            }
        }

        extension = extension.ToUpper();
        result = result.ToUpper();
        // Four characters keeps the dot plus three letters.
        if (extension.Length > 4)
        {
            extension = extension.Substring(0, 4);
        }

        // The dash is the only separator kept, turned into an underscore.
        result = result.Replace(";", string.Empty).Replace(".", string.Empty).Replace("=", string.Empty).Replace(" ", string.Empty).Replace("\\", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Replace("+", string.Empty).Replace("-", "_");
        if (result == string.Empty)
        {
            return string.Empty;
        }

        // The "~1" suffix is fixed, so two long names sharing the first six characters get the
        // same short name.
        if (result.Length > 8)
        {
            return string.Concat(new object[]
            {
                result.Substring(0, 6),
                "~1",
                extension
            });
        }

        return string.Concat(result, extension);
    }
} // MailAttachment

// The other rendering's copy of DailyRecurrencePattern (on its pattern base RecurrencePattern2, used by the
// left-out OutlookRecurrenceCodec); the compiled copy is DailyRecurrencePattern.cs on RecurrencePatternBase
// (RecurrenceRuleCodec's model). Kept out of the build as FileHeader.2.cs keeps its PageFile copies.
#if RENVONEX_RECURRENCE_PATTERN2_COPY
internal sealed class DailyRecurrencePattern : RecurrencePattern2,
                                                IOutlookRecurrencePattern
{
    public DailyRecurrencePattern()
    {
        set_Frequency(OutlookRecurrenceFrequency.Daily);
    }

    /// <summary>
    /// The interval is stored in minutes; 1440 minutes is one day, so the division drops any
    /// partial day, such as 2000 minutes giving 1.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override uint get_Interval()
    {
        return IntervalMinutes / 1440u;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void set_Interval(uint value)
    {
        // Multiplying by 1440 overflows uint past 2982616 days and wraps around without an error.
        IntervalMinutes = value * 1440u;
    }

    internal override void ReadPattern(BinaryReader reader)
    {
    }

    internal override RecurrenceRule2 CreateRule()
    {
        RecurrenceRule2 rule = new RecurrenceRule2("DAILY", (int) get_OccurrenceCount());
        rule.set_Interval((int) get_Period());

        return rule;
    }
} // DailyRecurrencePattern
#endif
