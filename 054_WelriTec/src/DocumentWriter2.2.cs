/*
 * Writes mail-merge option values through the object held in fbi, which WriteProperty takes from
 * the adapter before calling fbh. The overridden Write methods all use fbi, so WriteProperty has
 * to run before any of them. Each override gets a name from BookmarkStart.b and passes its value
 * or options to fbi under that name.
 */
#nullable enable
using System;
using System.Text;
using System.Collections;
using WelriTec;

internal class DocumentWriter2 : WriterBase
{
    /// <summary>
    /// fbi is assigned before fbh runs, so any override reached during fbh sees the adapter's
    /// object.
    /// </summary>
    internal void WriteProperty(TabSettings settings, DocumentAdapter adapter)
    {
        fbi = adapter.__n6f4b6612125fb3a0daecd279();
        fbh(settings, (DocumentSession)adapter);
        return;
    }

    protected override void WriteTextValue(string value)
    {
        string name = BookmarkStart.b("", 9);
        fbi.pum(name, value);
        return;
    }

    protected override void WriteNameValue(string value)
    {
        string name = BookmarkStart.b("", 19);
        fbi.pum(name, value);
        return;
    }

    protected override void WriteIdValue(string value)
    {
        string name = BookmarkStart.b("", 10);
        fbi.pum(name, value);
        return;
    }

    protected override void WriteEntries(MailMergeOptions options)
    {
        string name = BookmarkStart.b("", 19);
        fbi.pum(name, EnumConverter.FormatMode(options.MergeMode(), false));
        // The second call on the same name is made only when the options report quoting.
        if (options.IsQuoted())
            fbi.puk(name, 1);
        return;
    }

    protected override void WriteRecipients(MailMergeOptions options)
    {
        string name = BookmarkStart.b("", 9);
        IEnumerator enumerator = options.Recipients().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                OdsoRecipientData recipient = (OdsoRecipientData)enumerator.Current;
                // Each recipient's values sit between jha and jhb on the same name.
                fbi.jha(name);
                // Active recipients skip this call, so only inactive ones get the 0 value.
                if (!recipient.Active)
                {
                    fbi.puk(name, 0);
                }
                fbi.pul(name, recipient.Column, 0);
                fbi.pul(name, recipient.Hash, 0);
                byte[] uniqueTag = recipient.UniqueTag;
                // UniqueTag bytes are read as UTF-16 text; a null tag writes nothing, and an empty
                // one writes an empty string.
                if (uniqueTag != null)
                {
                    fbi.pum(name, Encoding.Unicode.GetString(uniqueTag, 0, uniqueTag.Length));
                }
                fbi.jhb();
            }
        }
        finally
        {
            // The enumerator is disposed if it supports IDisposable, even when a write throws.
            if (enumerator is IDisposable disposable && disposable != null)
            {
                disposable.Dispose();
            }
        }
        return;
    }

    public DocumentWriter2()
    {
    }
}
