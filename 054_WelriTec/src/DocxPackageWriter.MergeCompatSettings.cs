/*
 * Writes a compatibility-settings element: it writes a name from tagNames and the settings'
 * attributes, then copies each stored 2010 compatibility stream whose root is not skipped,
 * collecting one attribute from matching roots. If no collected value equals the expected one, it
 * writes an extra element whose last attribute comes from FormatCount(), before the final
 * parameterless aezq call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{

    private void MergeCompatSettings()
    {
        writer.aezt(BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)]);
        WriteAttributes(document.Settings.zka());
        List<string> values = new List<string>();
        int count = document.DocxPropsCompat2010.Count;
        for (int index = 0; index < count; index++)
        {
            // Each stream gets its own reader; MoveToContent puts it on the root element, so
            // LocalName and GetAttribute read that root.
            XmlReader reader = OpenReader(document.DocxPropsCompat2010[index]);
            reader.MoveToContent();
            if (reader.LocalName == BookmarkStart.b("", 10))
            {
                continue;
            }
            if (reader.LocalName == BookmarkStart.b("", 10))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)]);
                values.Add(value);
            }
            // The stream is copied whether or not an attribute was collected from it.
            WriteStreamContent(document.DocxPropsCompat2010[index]);
        }

        // Writes the extra element only when no copied stream already supplied this value.
        if (!values.Contains(BookmarkStart.b("", 10)))
        {
            writer.aezt(BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)]);
            writer.aezq(BookmarkStart.b("", 10), BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)], BookmarkStart.b("", 10));
            writer.aezq(BookmarkStart.b("", 10), BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)], BookmarkStart.b("", 10));
            writer.aezq(BookmarkStart.b("", 10), BookmarkStart.b("", 10), tagNames[BookmarkStart.b("", 10)], FormatCount());
            writer.aezq();
        }

        values.Clear();
        writer.aezq();
    }
}
