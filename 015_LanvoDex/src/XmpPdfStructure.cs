/*
 * Exposes typed properties over an XmpStructure: each accessor fetches an entity keyed by a string
 * built from one shared string and a per-property index, then reads or writes through it. Prefix
 * and NamespaceUri supply base-class strings the same way.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPdfStructure : LanvoDex.Xmp.XmpStructure {
    #region Properties

    public float Width {
        get {
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 11));
            return entity.ᜅ();
        }
    }

    public float Opacity {
        get {
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 17));
            return entity.ᜅ();
        }
        set {
            // Uses index 17 like the getter, so both accessors reach the same entity.
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 17));
            entity.ᜀ(value);
        }
    }

    public float Height {
        set {
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 7));
            entity.ᜀ(value);
        }
    }

    public string Label {
        get {
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 6));
            return entity.ᜆ();
        }
        set {
            // Null is rejected before any lookup, so the stored value stays unchanged; the
            // parameter name reuses index 13, the key's index.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 13));
            jz entity = this.ᜇ(PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 13));
            entity.ᜀ(value);
        }
    }

    #endregion
    #region Protected properties
    protected override string Prefix {
        get {
            return PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 2);
        }
    }

    protected override string NamespaceUri {
        get {
            return PdfNamedAction.b("ᾉᾋᾍᾏᾑᾓᾕᾗᾙᾛᾝᾟᾡᾣᾥᾧᾩ", 18);
        }
    }
    #endregion
    /// <summary>
    /// Passes every argument unchanged to the base constructor.
    /// </summary>
    internal XmpPdfStructure(XmpMetadata xmpMeta, XmlNode xmlNode, string namespacePrefix, string propName, string prefix, bool isNew) : base(xmpMeta, xmlNode, namespacePrefix, propName, prefix, isNew) { }
    #region Protected methods 
    /// <summary>
    /// Empty, so this type adds no entity setup.
    /// </summary>
    protected override void InitializeEntities() {
    }
    #endregion
}
