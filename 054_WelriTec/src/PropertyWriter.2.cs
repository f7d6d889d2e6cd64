/*
 * Writes a fixed sequence of named properties to an ArchiveStreamWriter in one pass: fixed header
 * pairs, the supplied strings, the charset, the queue time, two optional dates and the result,
 * then closes with jhm. WriteDate wraps each date in its own named block.
 */
using System;
using System.IO;

class PropertyWriter
{
    private PropertyWriter()
    {
    }

    public static void WriteProperties(ArchiveStreamWriter writer, string timeStamp, string originalDate, string detectDate,
        string appVersion, string detectVersion, string detectAll, string charset,
        DateTime queueTime, DateTime createTime, DateTime lastModifyTime, string result)
    {
        writer.jhl("AppVersion");
        writer.jhs("x-Word-File", "http");
        writer.jhs("x-Word-Document", "ProgId");
        writer.jhs("x-Word-Generator", "Content");
        writer.jhs("x-Word-Template", "ms-");
        writer.jhs("x-Word-OldTemplate", "");
        writer.jhl("TimeStamp", timeStamp);
        writer.jhl("OriginalDate", originalDate);
        writer.jhl("DetectDate", detectDate);
        writer.jhl("AppVersion", appVersion);
        writer.jhl("DetectVersion", detectVersion);
        writer.jhl("DetectAlls", detectAll);
        writer.jhu("Char", charset);
        writer.jhk("QueueTime", queueTime);
        PropertyWriter.WriteDate(writer, "CreateTime", createTime);
        PropertyWriter.WriteDate(writer, "LastModifyTime", lastModifyTime);

        writer.jhl("resultofvml", result);

        writer.jhm();
    }

    static void WriteDate(ArchiveStreamWriter writer, string name, DateTime value)
    {
        // A default DateTime has year 1, so an unset create or modify time writes no block at all.
        if (value.Year > 1)
        {
            writer.jhn("x-yohzDateTime-" + name);
            writer.jhs("Name", "Content");
            writer.jhu(
                ValueConverter.adek(value)
                );
            writer.jho();
        }
    }
}
