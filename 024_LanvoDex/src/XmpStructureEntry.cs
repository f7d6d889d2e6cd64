/*
 * Exposes values of an XMP structure element through accessor methods for floats and strings. Each
 * accessor builds a key string from PdfNamedAction.b with a fixed index, passes that key to ᜇ, and
 * reads or writes through the sprḑ it returns. The class declares no fields, so every call repeats
 * the lookup.
 */
using System;
using System.Xml;
using LanvoDex.Actions;

internal class XmpStructureEntry : LanvoDex.Xmp.XmpStructure
{
    [System.Runtime.CompilerServices.SpecialName]
    public float Ratio()
    {
        sprḑ entry;
        int keyIndex = 3;

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        return entry.ᜅ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(float value)
    {
        sprḑ entry;
        int keyIndex = 16;

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        entry.ᜀ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Offset()
    {
        sprḑ entry;
        // Index 16 is the same one the Offset setter and GetDefaultName use, so all three resolve
        // the same key string.
        int keyIndex = 16;

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        return entry.ᜅ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Spacing(float value)
    {
        sprḑ entry;
        int keyIndex = 17;

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        entry.ᜀ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        sprḑ entry;
        int keyIndex = 10;

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        return entry.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        sprḑ entry;
        int keyIndex = 1;

        // Null is rejected before any lookup, so no entry is touched. The exception's parameter
        // name comes from index 1, the same key the value is then written under.
        if (value == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.b("刀", keyIndex)
                );
        }

        entry = ᜇ(
          PdfNamedAction.b("刀", keyIndex)
      );

        entry.ᜀ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetDefaultName()
    {
        // Index 16 matches the key that both Offset accessors use.
        int keyIndex = 16;

        return PdfNamedAction.b("刀", keyIndex);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetAltName()
    {
        int keyIndex = 1;

        return PdfNamedAction.b("刀", keyIndex);
    }

    /// <summary>
    /// Every argument goes to the base constructor unchanged, and nothing else is set up here.
    /// </summary>
    internal XmpStructureEntry(
        LanvoDex.Xmp.XmpMetadata metadata,
        XmlNode node,
        string prefix,
        string localName,
        string namespaceUri,
        bool isInner
    )
        : base(metadata, node, prefix, localName, namespaceUri, isInner)
    {
    }

    /// <summary>
    /// This override is empty, so calling it does nothing for this type.
    /// </summary>
    protected override void InitializeEntities()
    {
        return;
    }
}
