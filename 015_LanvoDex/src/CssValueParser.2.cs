/// <summary>
/// Reads one element from a reader and dispatches on its local name to a builder for a string,
/// list, identifier, pair or group value. The dispatch uses a static name-to-number table that is
/// built once. Seventeen names are recognised, and twelve of them are skipped and yield null, as do
/// unknown and null names. The list and group builders read their nested content through the style
/// store from GetDocument. That store is created on first use unless SetDocument has supplied one.
/// ParseValue sets the reader before dispatching, because every builder reads attributes or
/// children through Reader.
/// </summary>
internal class CssValueParser : CssParserBase, ICssParser
{
    /// <summary>
    /// Style store used for nested reads. It stays null until GetDocument or SetDocument assigns
    /// it.
    /// </summary>
    private IStyleStore document;

    public CssValueParser(ParserContext context) : base(context)
    {
    }

    public IStyleStore GetDocument()
    {
        // Creates a StyleSheetImpl from the current context on the first call and returns that
        // same instance afterwards, so nested reads in one parser share one store.
        if (document == null)
        {
            document = new StyleSheetImpl(GetContext());
        }

        return document;
    }

    public void SetDocument(IStyleStore value)
    {
        // Replaces the store. Passing null makes the next GetDocument call build a fresh one.
        document = value;
    }

    public ColorItem ParseValue(IElementReader reader)
    {
        // Set before dispatch, because each builder below reads through Reader.
        SetReader(reader);
        string text = reader.LocalName();
        if (text != null)
        {
            // Built on first use and kept in the static CssKeywordCache.Keywords, so later calls
            // from any parser instance reuse the same table.
            if (CssKeywordCache.Keywords == null)
            {
                CssKeywordCache.Keywords = new System.Collections.Generic.Dictionary<string, int>(17)
                {
                    {
                        Q(e.ᔰ, 1893),
                        0
                    },
                    {
                        Q(e.ᔰ, 1902),
                        1
                    },
                    {
                        Q(e.ᔰ, 1865),
                        2
                    },
                    {
                        Q(e.ᔰ, 1827),
                        3
                    },
                    {
                        Q(e.ᔰ, 1837),
                        4
                    },
                    {
                        Q(e.ᔰ, 1862),
                        5
                    },
                    {
                        Q(e.ᔰ, 1831),
                        6
                    },
                    {
                        Q(e.ᔰ, 1845),
                        7
                    },
                    {
                        Q(e.ᔰ, 1844),
                        8
                    },
                    {
                        Q(e.ᔰ, 1847),
                        9
                    },
                    {
                        Q(e.ᔰ, 1863),
                        10
                    },
                    {
                        Q(e.ᔰ, 1862),
                        11
                    },
                    {
                        Q(e.ᔰ, 1851),
                        12
                    },
                    {
                        Q(e.ᔰ, 1830),
                        13
                    },
                    {
                        Q(e.ᔰ, 1845),
                        14
                    },
                    {
                        Q(e.ᔰ, 1823),
                        15
                    },
                    {
                        Q(e.ᔰ, 1879),
                        16
                    },
                };
            }

            // Each name maps to a case number. For example, a name whose entry holds 3 goes to
            // ParsePair, while one holding 12 falls into the skipped range.
            if (CssKeywordCache.Keywords.TryGetValue(text, out var value))
            {
                switch (value)
                {
                    case 0:
                        return ParseString();
                    case 1:
                        return ParseList();
                    case 2:
                        return ParseIdentifier();
                    case 3:
                        return ParsePair();
                    case 4:
                        return ParseGroup();
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        // Entries 5 through 16 are recognised but have no builder here, so
                        // SkipUnsupported runs and null is returned.
                        SkipUnsupported();
                        return null;
                }
            }
        }

        // Null names and names missing from the table end up here and are skipped, also returning
        // null.
        SkipElement();
        return null;
    }

    private CssStringValue ParseString()
    {
        CssStringValue result = new CssStringValue(GetContext().GetOwner());
        // Reads one numeric attribute, passing 0.0 as the default to GetAttribute, and wraps the
        // result in ColorSpaceInfo.
        result.SetValue(new ColorSpaceInfo(Reader.GetAttribute(Q(e.ᔰ, 1851), 0.0)));
        return result;
    }

    private CssListValue ParseList()
    {
        CssListValue result = new CssListValue(GetContext().GetOwner());
        // The enabled flag comes from an attribute, with true passed as its default.
        result.SetEnabled(Reader.GetAttribute(Q(e.ᔰ, 1837), true));
        // The element's own name is saved before the loop, because LocalName is read again for
        // each child inside it.
        string name = Reader.LocalName();
        while (Reader.ReadChild(name))
        {
            string child = Reader.LocalName();
            // A child whose name is null is skipped rather than matched.
            if (child == null)
            {
                SkipElement();
            }
            else if (child == Q(e.ᔰ, 1837))
            {
                // Matching children are read through the shared style store and appended in
                // document order.
                result.AddItem(GetDocument().ReadValue(Reader));
            }
            else if (child == Q(e.ᔰ, 1837))
            {
                result.AddSecondaryItem(GetDocument().ReadValue(Reader));
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    private CssIdentifier ParseIdentifier()
    {
        // Reads nothing from the reader; only the owner taken from the context is used.
        return new CssIdentifier(GetContext().GetOwner());
    }

    private CssPairValue ParsePair()
    {
        CssPairValue result = new CssPairValue(GetContext().GetOwner());
        // Both parts read an attribute with 0.0 as the default and wrap it in ColorSpaceInfo.
        result.SetFirst(new ColorSpaceInfo(Reader.GetAttribute(Q(e.ᔰ, 1862), 0.0)));
        result.SetSecond(new ColorSpaceInfo(Reader.GetAttribute(Q(e.ᔰ, 1862), 0.0)));
        return result;
    }

    private CssGroupValue ParseGroup()
    {
        CssGroupValue group = new CssGroupValue(GetContext().GetOwner());
        string name = Reader.LocalName();
        // At most two children are read. The first sets the first part and the second sets the
        // second part; a missing child leaves that part unset.
        if (Reader.ReadChild(name))
        {
            group.SetFirst(GetDocument().ReadItem(Reader));
        }

        if (Reader.ReadChild(name))
        {
            group.SetSecond(GetDocument().ReadItem(Reader));
        }

        return group;
    }
}
