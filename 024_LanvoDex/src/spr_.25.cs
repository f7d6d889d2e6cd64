/*
 * Wraps an XMP structure node whose values are read and written through entities fetched by key:
 * each accessor builds a key with PdfDocumentActions.b, gets an sprᝂ entity from ᜆ and hands the
 * float or string work to that entity. The constructor forwards every argument unchanged to
 * XmpStructure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Xmp;

using Color = System.Drawing.Color;

internal class sprᤫ : XmpStructure
{
	#region properties

	[SpecialName]
    public float ᜅ()
    {
        // Reading goes through the entity's ᜃ, which returns the stored value as a float.
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 8));
        return entity.ᜃ();
    }

    [SpecialName]
    public void ᜁ(float A_0)
    {
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 7));
        entity.ᜀ(A_0);
    }

	[SpecialName]
    public float ᜃ()
    {
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 9));
        return entity.ᜃ();
    }

    [SpecialName]
    public void ᜀ(float A_0)
    {
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 2));
        entity.ᜀ(A_0);
    }

    #endregion

	#region methods

	[SpecialName]
    public string ᜄ()
    {
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 0));
        return entity.ᜅ();
    }

    [SpecialName]
    public void ᜀ(string A_0)
    {
        // A null value is rejected before any entity lookup, so nothing is written on null input.
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 9));
        }
        sprᝂ entity = ᜆ(PdfDocumentActions.b("", 9));
        entity.ᜀ(A_0);
    }

	/// <summary>
	/// A fixed value that depends on no entity or node state.
	/// </summary>
	[SpecialName]
    protected override string ᜀ()
    {
        return "g";
    }

    [SpecialName]
    protected override string ᜂ()
    {
        return "y";
    }

    #endregion

	internal sprᤫ(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

    /// <summary>
    /// Empty, so this type adds no entity setup of its own beyond what the base constructor does.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
