/*
 * Wraps one object and gives uniform access to it through a single set of getters. The constructor
 * type-tests the object into three fields, and any field whose type does not match stays null.
 * Every member checks the report source first. Most then use the content source when no stream
 * source is set, and otherwise use the stream source or a fallback. Fallbacks differ by member:
 * throwing NotSupportedException, returning null, zero or default, or doing nothing. An object of
 * none of the three types leaves all fields null.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Gives uniform access to a report source, a content source or a stream source.
/// </summary>
internal class ObjectAdapter
{
    private RecordTable6 reportSource;
    private PackageWriter3 contentSource;
    private StreamSource streamSource;

    public ObjectAdapter(object source)
    {
        // Each 'as' cast yields null unless the source is of that type, and later members choose
        // their branch by testing these fields.
        reportSource = source as RecordTable6;
        contentSource = source as PackageWriter3;
        streamSource = source as StreamSource;
    }

    public RecordTable6 GetReportSource()
    {
        return reportSource;
    }

    public PackageWriter3 GetContentSource()
    {
        return contentSource;
    }

    public string GetName()
    {
        if (reportSource != null)
        {
            return reportSource.GetName();
        }
        // The test is on streamSource, not contentSource, so any source that is not a stream
        // source takes this branch.
        if (streamSource == null)
        {
            return contentSource.GetName();
        }
        // A stream source has no name here, so asking for one throws.
        throw new NotSupportedException();
    }

    public string GetTitle()
    {
        if (reportSource != null)
        {
            return reportSource.Title;
        }
        if (streamSource == null)
        {
            return contentSource.Title;
        }
        // Title is the only text value that all three sources supply.
        return streamSource.Title;
    }

    public TrendType2 GetStyle()
    {
        if (reportSource != null)
        {
            return reportSource.Style;
        }
        if (streamSource == null)
        {
            return contentSource.Style;
        }
        throw new NotSupportedException();
    }

    public int GetPageCount()
    {
        if (reportSource != null)
        {
            return reportSource.GetPageCount();
        }
        if (streamSource == null)
        {
            // A content source reports zero pages.
            return 0;
        }
        throw new NotSupportedException();
    }

    public BorderInfo GetLink()
    {
        if (reportSource != null)
        {
            return reportSource.Link;
        }
        if (streamSource == null)
        {
            return contentSource.Link;
        }
        // Stream sources carry no link, and SetLink likewise ignores them.
        return null;
    }

    public void SetLink(BorderInfo link)
    {
        if (reportSource != null)
        {
            reportSource.Link = link;
            return;
        }
        // With a stream source or no recognised source, the new link is silently dropped.
        if (contentSource != null)
        {
            contentSource.Link = link;
        }
    }

    public long GetLength()
    {
        if (reportSource != null)
        {
            return reportSource.GetLength();
        }
        // GetLength, GetWidth, GetFont and GetBackStyle have no stream branch and fall straight
        // through to contentSource when there is no report source.
        return contentSource.GetLength();
    }

    public int GetWidth()
    {
        if (reportSource != null)
        {
            return reportSource.GetWidth();
        }
        return contentSource.GetWidth();
    }

    public int GetHeight()
    {
        if (reportSource != null)
        {
            return reportSource.GetHeight();
        }
        // GetHeight is the only size getter that reads a stream source.
        if (streamSource != null)
        {
            return streamSource.GetHeight();
        }
        return contentSource.GetHeight();
    }

    public BlockTable2 GetFont()
    {
        if (reportSource != null)
        {
            return reportSource.GetFont();
        }
        return contentSource.GetFont();
    }

    public TrendType2 GetBackStyle()
    {
        if (reportSource != null)
        {
            return reportSource.GetBackStyle();
        }
        return contentSource.GetBackStyle();
    }

    public Encoding GetEncoding()
    {
        if (reportSource != null)
        {
            return reportSource.GetEncoding();
        }
        if (contentSource != null)
        {
            return contentSource.GetEncoding();
        }
        return null;
    }

    public Encoding GetDefaultEncoding()
    {
        if (reportSource != null)
        {
            // Returns the type-level default of the matching source class, not a value read from
            // the wrapped instance.
            return RecordTable6.GetDefaultEncoding();
        }
        if (contentSource != null)
        {
            return PackageWriter3.GetDefaultEncoding();
        }
        return null;
    }

    public OptionFlags GetColor()
    {
        if (reportSource != null)
        {
            return reportSource.GetColor();
        }
        if (contentSource != null)
        {
            return contentSource.GetColor();
        }
        // Stream sources and unrecognised sources yield the zero value of OptionFlags.
        return default(OptionFlags);
    }

    public Stream GetStream()
    {
        if (reportSource != null)
        {
            return reportSource.GetStream();
        }
        // A content source is never consulted for a stream.
        return streamSource.GetStream();
    }
}
