/*
 * Exposes page-level style values from a StyleSet, along with the margin-box style map wrapped in
 * spr1702. Most properties call ipa with a property type and a default value object, then unwrap
 * the result with ilo and, for some, a further accessor. FirstPage, LeftPage and RightPage each
 * build a StyleContext over the same StyleSet, using a First, Left or Right pseudo-element.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class MarginBoxStyles : StyleContext
{
    StyleSet style;
    spr1702 marginBoxes;

    internal MarginBoxStyles(StyleSet vStyle, Dictionary<MarginBox, StyleSet> vBoxMap)
    : base(vStyle)
    {
        this.style = vStyle;
        // The wrapper is made once here, so MarginBoxes returns the same instance on every call.
        this.marginBoxes = new spr1702(vBoxMap);
    }

    public Fit Fit
    {
        get
        {
            return this.ipa<spr176>(PropertyType.Fit, spr176.aivx()).ilo().ils();
        }
    }

    public CssBackgroundPositionProperty FitPosition
    {
        get
        {
            return this.ipa<spr6134>(PropertyType.FitPosition, spr6134.wgs()).ilo();
        }
    }

    public Marks Marks
    {
        get
        {
            return this.ipa<MarksProperty>(PropertyType.Marks, MarksProperty.CreateDefault()).ilo().ils();
        }
    }

    public CssLength Bleed
    {
        get
        {
            return this.ipa<spr4956>(PropertyType.Bleed, spr4956.qvp()).ilo().imx();
        }
    }

    public spr1045 FirstPage
    {
        get
        {
            // A new object is built on each access, so two reads are never the same reference.
            return new spr1657(new StyleContext(this.style, new PseudoElement(PseudoElementType.First)));
        }
    }

    public spr1045 LeftPage
    {
        get
        {
            return new spr1657(new StyleContext(this.style, new PseudoElement(PseudoElementType.Left)));
        }
    }

    public spr1045 RightPage
    {
        get
        {
            return new spr1657(new StyleContext(this.style, new PseudoElement(PseudoElementType.Right)));
        }
    }

    public spr1702 MarginBoxes
    {
        get
        {
            return this.marginBoxes;
        }
    }

    public PageSizeDeclaration Size
    {
        get
        {
            return this.ipa<SizeProperty>(PropertyType.Size, SizeProperty.CreateDefault()).ilo();
        }
    }
}
