/*
 * Exposes three properties over an XMP structure, each reading or writing one simple entity that
 * GetSimpleEntity looks up by a computed name. Setters reject null with ArgumentNullException
 * before any entity is fetched. The prefix and namespace overrides supply defaults to the base
 * class. The constructor only forwards its arguments to the base.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class NamedActionXmpStructure : XmpStructure
{
    public string ActionName
    {
        get
        {
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, 8));
            return entity.GetText();
        }
        set
        {
            const int key = 18;
            // Null is checked first, so a rejected value leaves the entity untouched.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b(XmpConstants.ɖ, key));
            }
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, key));
            entity.SetValue(value);
        }
    }

    public string ActionLabel
    {
        get
        {
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, 14));
            return entity.GetText();
        }
        set
        {
            const int key = 12;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b(XmpConstants.ɖ, key));
            }
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, key));
            entity.SetValue(value);
        }
    }

    /// <summary>
    /// The getter returns the entity's value through GetUri rather than as text.
    /// </summary>
    public Uri ActionUri
    {
        get
        {
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, 14));
            return entity.GetUri();
        }
        // A Uri value is stored through the same SetValue call used for strings.
        set
        {
            const int key = 19;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b(XmpConstants.ɖ, key));
            }
            XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.b(XmpConstants.ɖ, key));
            entity.SetValue(value);
        }
    }

    protected override string DefaultPrefix()
    {
        return PdfNamedAction.b(XmpConstants.ɖ, 19);
    }

    protected override string DefaultNamespace()
    {
        return PdfNamedAction.b(XmpConstants.ɖ, 11);
    }

	internal NamedActionXmpStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// Registers nothing up front, so each entity is fetched only when its property is used.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
