/*
 * Holds a hatch pattern and two page stores and turns them into a combined lookup for a document.
 * Both stores are created on first read if none was assigned, so Create, CopyFrom, Clone and
 * Lookup never work with a null store. Clone keeps the pattern and gives the copy each store's ᜋ
 * result.
 */
using System.Drawing.Drawing2D;

internal class PatternSettings : SettingsBase, IPatternSettings
{
    /// <summary>
    /// Stays at HatchStyle's zero value until Pattern is set.
    /// </summary>
    private HatchStyle m_hatchStyle;
    private IPageStore m_primaryStore;
    private IPageStore m_secondaryStore;

    #region Public Properties

    public HatchStyle Pattern
    {
        get
        {
            return m_hatchStyle;
        }
        set
        {
            m_hatchStyle = value;
        }
    }

    public IPageStore PrimaryStore
    {
        get
        {
            if (m_primaryStore == null)
            {
                m_primaryStore = new PageStore();
            }
            return m_primaryStore;
        }
        set
        {
            m_primaryStore = value;
        }
    }

    public IPageStore SecondaryStore
    {
        get
        {
            if (m_secondaryStore == null)
            {
                m_secondaryStore = new PageStore();
            }
            return m_secondaryStore;
        }
        set
        {
            m_secondaryStore = value;
        }
    }
    #endregion

    /// <summary>
    /// Creates a combined lookup from the pattern and both store values.
    /// </summary>
    public override ILookupCommand Create(sprᷟ document)
    {
        // The secondary value is fetched first and passed to CombinedLookup ahead of the primary
        // one.
        ColorValue secondaryValue = GetSecondaryValue(document);
        ColorValue primaryValue = GetPrimaryValue(document);
        CombinedLookup lookup = new CombinedLookup(Pattern, secondaryValue, primaryValue);
        return lookup;
    }

    /// <summary>
    /// Gets the value held by the secondary store.
    /// </summary>
    private ColorValue GetSecondaryValue(sprᷟ doc)
    {
        return SecondaryStore.ᜀ(doc.ᜈ(), doc.ᜇ());
    }

    /// <summary>
    /// Gets the value held by the primary store.
    /// </summary>
    private ColorValue GetPrimaryValue(sprᷟ doc)
    {
        return PrimaryStore.ᜀ(doc.ᜈ(), doc.ᜇ());
    }

    public override void CopyFrom(IPageStore resource)
    {
        // Both stores receive the same resource, the secondary store first.
        SecondaryStore.__n8e460346e8391531988bbcb9(resource);
        PrimaryStore.__n8e460346e8391531988bbcb9(resource);
    }

    public override SettingsBase Clone()
    {
        PatternSettings hatch = new PatternSettings();
        hatch.Pattern = Pattern;
        // Reading PrimaryStore here creates a PageStore on this instance too if none existed.
        hatch.PrimaryStore = PrimaryStore.ᜋ();
        hatch.SecondaryStore = SecondaryStore.ᜋ();
        return hatch;
    }

    public override ColorValue Lookup(sprᷟ document)
    {
        // Only the secondary store is consulted, so neither the pattern nor the primary store
        // affects this result.
        var clrPDF = GetSecondaryValue(document);
        return clrPDF;
    }
}
