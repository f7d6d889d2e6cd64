/*
 * Reads one element from an XmlStreamReader into a new PaperImageRenderer. It returns null when
 * the current element's local name differs from the expected name, or when any exception escapes
 * parsing. Catalog, Registry and Provider are each created from the shared Context on first use,
 * and callers may replace them through their setters. ParseContent walks the child elements and
 * dispatches each by name through a shared keyword table, while ParseExtensions and ParseExtension
 * descend into nested elements. The result is built in the rtw field, so SetReader must run before
 * parsing starts.
 */
using System;
using System.Collections.Generic;

internal partial class ActionResolver : ActionHandlerBase, IActionResolver
{
    // Fields
    private IConverter catalog;
    private DmlColorSettingsWriter registry;
    private IProvider provider;

    // Methods
    public ActionResolver(ActionContext context) : base(context)
    {
    }

    public IProvider Provider
    {
        get
        {
            // Created on first read; assigning null makes the next read build a fresh
            // DefaultProvider.
            if (this.provider == null)
                this.provider = new DefaultProvider(this.Context);
            return this.provider;
        }
        set
        {
            this.provider = value;
        }
    }

    public IConverter Catalog
    {
        get
        {
            if (this.catalog == null)
            {
                this.catalog = new Catalog2(this.Context);
            }
            return this.catalog;
        }
        set
        {
            this.catalog = value;
        }
    }

    public DmlColorSettingsWriter Registry
    {
        get
        {
            if (this.registry == null)
            {
                this.registry = new DmlColorSettingsWriter(this.Context);
            }
            return this.registry;
        }
        set
        {
            this.registry = value;
        }
    }

    public PaperImageRenderer Read(XmlStreamReader reader)
    {
        PaperImageRenderer spFilter;
        // Every exception is swallowed here, so a failure anywhere in parsing shows up only as a
        // null result.
        try
        {
            this.SetReader(reader);
            // The expected element name comes from PdfNamedAction.b.
            if (reader.LocalName != LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                spFilter = null;
            }
            else
            {
                this.ParseContent();
                spFilter = this.rtw;
            }
        }
        catch (Exception)
        {
            spFilter = null;
        }
        return spFilter;
    }

    private void ParseContent()
    {
        // Each call starts a new renderer, replacing whatever an earlier Read left in rtw.
        this.rtw = new PaperImageRenderer();
        string element = this.Reader.LocalName;
        // The element name is captured before the loop, so the loop stays bounded by that starting
        // element even as nested reads move the reader.
        while (this.Reader.ReadUntilElement(element))
        {
            string s = this.Reader.LocalName;
            int c;
            // A child with no local name is passed to DisposeReader and skipped.
            if (s == null)
            {
                this.DisposeReader();
                continue;
            }

            // The static table is built on the first call and reused by later calls, including
            // calls from other instances.
            if (KeywordTables.aufy == null)
            {
                KeywordTables.aufy = new Dictionary<string, int>(6)
                {
                    { "JPXDecode", 0 },
                    { "JBIG2Decode", 1 },
                    { "FlateDecode", 2 },
                    { "Fl", 3 },
                    { "LZW", 4 },
                    { "DCT", 5 }
                };
            }

            // Names not in the table are passed to DisposeReader, so unrecognised children never
            // stop the loop.
            if (!KeywordTables.aufy.TryGetValue(s, out c))
            {
                this.DisposeReader();
                continue;
            }

            // For example, a child named "FlateDecode" maps to 2, so its content is read by
            // Provider and stored with SetGeometry.
            switch (c)
            {
                case 0:
                    this.rtw.Transform((ActionNode2)this.Catalog.Read(this.Reader));
                    break;
                case 1:
                    this.Registry.WriteBlackWhiteSettings(this.Reader, (IDrawingStyle)this.rtw);
                    break;
                case 2:
                    this.rtw.SetGeometry(this.Provider.Read(this.Reader));
                    break;
                // "Fl" and "LZW" share one branch, and both close the reader.
                case 3:
                case 4:
                    this.CloseReader();
                    break;
                case 5:
                    this.ParseExtensions((ShapeRendererBase)this.rtw);
                    break;
                // The table holds only the values 0 to 5, so with this table the default branch is
                // not reached.
                default:
                    this.DisposeReader();
                    break;
            }
        }
    }

    private void ParseExtensions(ShapeRendererBase A_0)
    {
        // Each "F" child inside this loop is parsed by ParseExtension, "Filter" closes the reader,
        // and other names are disposed.
        while (this.Reader.ReadUntilElement("Crypt"))
        {
            string s = this.Reader.LocalName;
            if (s == null)
            {
                this.DisposeReader();
            }
            else if (s == "Filter")
            {
                this.CloseReader();
            }
            else if (s == "F")
            {
                this.ParseExtension(A_0);
            }
            else
            {
                this.DisposeReader();
            }
        }
    }

    /// <summary>
    /// A_0 is cast to PaperImageRenderer on each "Name" child, so any other ShapeRendererBase would
    /// throw there, and Read would catch that and return null.
    /// </summary>
    private void ParseExtension(ShapeRendererBase A_0)
    {
        while (this.Reader.ReadUntilElement("DCTDecode"))
        {
            string s = this.Reader.LocalName;
            if (s == null)
            {
                this.DisposeReader();
            }
            else if (s == "Name")
            {
                ((PaperImageRenderer)A_0).Transform((ActionNode2)this.Catalog.Read(this.Reader));
            }
            else
            {
                this.DisposeReader();
            }
        }
    }
}
