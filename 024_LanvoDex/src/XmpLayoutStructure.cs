/*
 * A typed XmpStructure whose accessors read and write layout values: margins, padding and borders
 * as floats, and label, caption and description as strings. It supplies its own namespace prefix
 * and URI through two overrides. Every accessor follows the same pattern: it passes a string from
 * PdfNamedAction.b to the inherited ᜇ and then uses the sprḼ object that comes back. Getters call
 * ᜅ for floats or ᜆ for strings, and setters pass the value to ᜀ. The class keeps no fields of its
 * own, so all stored data lives in the base structure and the XML node given to the constructor.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpLayoutStructure : XmpStructure
{
    /// <summary>
    /// Overrides the prefix that the base XmpStructure uses for this structure's namespace,
    /// returned as the string PdfNamedAction.b produces.
    /// </summary>
    protected override string NamespacePrefix() =>
        PdfNamedAction.b("fghiĕĖaĖbᙣᙡĜƏďĐƑᙡơĒƑᙕđᙣᙥĥƦᙣƘ\x2001ᙥġġᙥƧ", 5);

    /// <summary>
    /// Overrides the namespace URI that goes with the prefix above; the two overrides are intended
    /// to describe the same namespace.
    /// </summary>
    protected override string NamespaceUri() =>
        PdfNamedAction.b("nopqᙽṈᙻṏᙿṉᙫᙹᙻ╎ᙻṌττṍᙿṉᙫṍᙫṈṉᙻ᙮ᙻṅᙿᙻṎᙫạᙻṏ᙮Ṏṍᙻ᙮Ì", 14);

    /// <summary>
    /// A float getter: the sprḼ object looked up by name is asked for its value through ᜅ, and
    /// nothing is cached, so each call looks it up again.
    /// </summary>
    public float MarginTop()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙕᙖᙓᙍ⩌ᙑᙊᙌ⩌ᙋᙗᙚᙓᙐᙏ⥨ᙃᙑᙌᙒᙔᙐᙖᙋ", 17));
        return xmpSimpleProperty.ᜅ();
    }

    /// <summary>
    /// A float setter: the same kind of lookup through ᜇ, then ᜀ(value) on the returned object. Any
    /// float, including zero or a negative number, is passed on unchanged.
    /// </summary>
    public void MarginTop(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙕᙖᙓᙍ⩌ᙑᙊᙌ⩌ᙋᙗᙚᙓᙐᙏ⥨ᙃᙑᙌᙒᙔᙐᙖᙋ", 14));
        xmpSimpleProperty.ᜀ(value);
    }

    public float MarginRight()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙔᙓᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ⩌ᙐᙔᙓᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ", 2));
        return xmpSimpleProperty.ᜅ();
    }

    public void MarginBottom(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙑᙖᙓᙍᙌᙔᙓᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ", 0));
        xmpSimpleProperty.ᜀ(value);
    }

    public float MarginBottom()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙕᙖᙓᙍ⩌ᙂᙉᙘᙖᙖᙈᙔᙝᙌᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ", 7));
        return xmpSimpleProperty.ᜅ();
    }

    public void MarginLeft(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙕᙖᙓᙍ⩌ᙂᙉᙘᙖᙖᙈᙔᙝᙌ", 15));
        xmpSimpleProperty.ᜀ(value);
    }

    public float PaddingTop()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙑᙒᙏᙋᙎᙏ⩌ᙘᙕᙔᙖᙜᙋ", 12));
        return xmpSimpleProperty.ᜅ();
    }

    public void MarginRight(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙑᙒᙏᙋᙎᙏ⩌ᙕᙔᙖᙒᙙ", 9));
        xmpSimpleProperty.ᜀ(value);
    }

    public float PaddingRight()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙓᙒᙘᙗᙓᙖᙏ⩌ᙘᙕᙔᙖᙜᙋ", 9));
        return xmpSimpleProperty.ᜅ();
    }

    public void PaddingRight(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙓᙒᙘᙗᙓᙖᙏ⩌ᙕᙔᙖᙒᙙ", 13));
        xmpSimpleProperty.ᜀ(value);
    }

    public float MarginLeft()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙔᙕᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ⩌ᙏᙅᙏᙘᙕᙔᙗᙏ", 1));
        return xmpSimpleProperty.ᜅ();
    }

    public void BorderBottom(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙕᙖᙓᙍᙌᙔᙓᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚᙙᙲᙚᙓ", 15));
        xmpSimpleProperty.ᜀ(value);
    }

    public float PaddingBottom()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙕᙒᙓᙖᙋᙕ⩌ᙑᙅᙖᙖᙂᙕᙍᙌᙑᙌᙌᙑᙗᙙ", 17));
        return xmpSimpleProperty.ᜅ();
    }

    public void PaddingBottom(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙕᙒᙓᙖᙋᙕᙐᙌᙔᙕᙋᙓᙕᙑ", 19));
        xmpSimpleProperty.ᜀ(value);
    }

    public float PaddingLeft()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙑᙋᙐᙔᙅᙓ⩌ᙓᙑᙏᙗᙔᙖᙎ", 4));
        return xmpSimpleProperty.ᜅ();
    }

    public void PaddingLeft(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙑᙋᙐᙔᙅᙓᙕᙔᙖᙑᙎᙑ", 1));
        xmpSimpleProperty.ᜀ(value);
    }

    public float BorderTop()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙖᙗᙔᙕᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚ⩌ᙋᙐᙔᙅᙓᙕᙔᙖᙑᙎᙑ", 8));
        return xmpSimpleProperty.ᜅ();
    }

    public void BorderTop(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙗᙣᙣᙗᙘᙉᙞᙧᙍᙗᙁᙕᙐᙋᙎᙏ", 19));
        xmpSimpleProperty.ᜀ(value);
    }

    public float BorderRight()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙋᙐᙔᙅᙓᙕᙐᙌᙔᙕᙋᙓᙕᙑ⩌ᙔᙅᙎᙔᙖᙕᙍᙌᙔᙕᙋᙓᙕᙑ", 5));
        return xmpSimpleProperty.ᜅ();
    }

    public void BorderRight(float value)
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏ⥨ᙖᙗᙔᙕᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚ⩌ᙑᙌᙒᙑᙓᙌᙘᙗᙣᙣᙗᙘᙉᙞᙧᙍᙗᙁ", 10));
        xmpSimpleProperty.ᜀ(value);
    }

    /// <summary>
    /// String getters use ᜆ in place of ᜅ on the returned sprḼ object.
    /// </summary>
    public string Label()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙘᙕᙔᙖᙜᙋ⩌ᙑᙊᙌ⩌ᙘᙕᙔᙖᙜᙋ", 12));
        return xmpSimpleProperty.ᜆ();
    }

    /// <summary>
    /// A null label is rejected with ArgumentNullException before ᜇ is called, so a failed call
    /// leaves the structure untouched. Caption and Description apply the same rule.
    /// </summary>
    public void Label(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A", 18));
        }
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙐᙌᙔᙕᙋᙓᙕᙑᙌᙏᙗᙑᙓᙔᙅᙓᙍᙌᙘᙕᙔᙖᙜᙋ", 18));
        xmpSimpleProperty.ᜀ(value);
    }

    public string Caption()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙏᙒᙓᙑᙎ⩌ᙑᙊᙌ⩌ᙏᙒᙓᙑᙎ", 2));
        return xmpSimpleProperty.ᜆ();
    }

    public void Caption(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A", 1));
        }
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙔᙌᙔᙕᙑᙎᙋᙏᙗᙚᙓᙐᙏᙍᙌᙏᙒᙓᙑᙎ", 1));
        xmpSimpleProperty.ᜀ(value);
    }

    public string Description()
    {
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A⥨ᙖᙗᙔᙕᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚ⩌ᙏᙒᙓᙑᙎ", 14));
        return xmpSimpleProperty.ᜆ();
    }

    public void Description(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("57896:;?>>9?8<M:9;?@8A", 1));
        }
        sprḼ xmpSimpleProperty = ᜇ(PdfNamedAction.b("57896:;ᙅᙏᙘᙕᙔᙗᙏᙖᙗᙔᙕᙑᙗᙗᙘᙔᙜᙙᙰᙖᙕᙘᙔᙚ", 1));
        xmpSimpleProperty.ᜀ(value);
    }

    /// <summary>
    /// Forwards all six arguments unchanged to the XmpStructure constructor; this class adds no
    /// setup of its own.
    /// </summary>
    internal XmpLayoutStructure(XmpMetadata xmp, XmlNode node, string nsUri, string prefix, string propName, bool arrayOrdered)
        : base(xmp, node, nsUri, prefix, propName, arrayOrdered)
    {
    }

    /// <summary>
    /// Left empty, so creating this structure registers no entities of its own, and every property
    /// is reached only through the accessors above.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
