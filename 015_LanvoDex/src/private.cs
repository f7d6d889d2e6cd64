using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Xmp;

#if LANVODEX_015_UNNAMED_COPIES // DefaultNode, WordSpanKindProvider: named by no compiled file, on bases held nowhere
internal class DefaultNode : sprᴌ
{
    public override sprᡬ Create()
    {
        return new DefaultNode();
    }
}

internal class WordSpanKindProvider : cd
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}
#endif

internal class BasicXmpSchema : XmpSchema
{
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.BasicSchema;
    }

    protected override string GetPrefix()
    {
        int num = 4;
        return PdfNamedAction.b("", num);
    }

    protected override string GetSchemaName()
    {
        int slen = 2;
        if (this.Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.b("", slen)))
        {
            return PdfNamedAction.b("", slen);
        }
        return PdfNamedAction.b("", slen);
    }

    public XmpArray CreateBagProperty()
    {
        int num = 5;
        XmpArray result = this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
        return result;
    }

    public XmpArray CreateBagArray()
    {
        int num = 12;
        XmpArray result = this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
        return result;
    }

    public string GetTextValue()
    {
        int num = 1;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜆ();
    }

    public void SetTextValue(string value)
    {
        int num = 13;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public string GetSecondaryTextValue()
    {
        int num = 2;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜆ();
    }

    public void SetSecondaryTextValue(string value)
    {
        int num = 18;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public Uri GetLinkValue()
    {
        int num = 15;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜃ();
    }

    public void SetLinkValue(Uri value)
    {
        int num = 1;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public string GetDescriptionValue()
    {
        int num = 12;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜆ();
    }

    public void SetDescriptionValue(string value)
    {
        int num = 12;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public DateTime GetDateValue()
    {
        int num = 7;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜂ();
    }

    public void SetDateValue(DateTime value)
    {
        int num = 8;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public DateTime GetCreatedDate()
    {
        int num = 8;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜂ();
    }

    public void SetCreatedDate(DateTime value)
    {
        int num = 8;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public DateTime GetModifiedDate()
    {
        int num = 3;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        return property.ᜂ();
    }

    public void SetModifiedDate(DateTime value)
    {
        int num = 4;
        sprᦰ property = this.ᜅ(PdfNamedAction.b("", num));
        property.ᜀ(value);
    }

    public XmpArray CreateAltArray()
    {
        int num = 6;
        XmpArray result = this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Alt);
        return result;
    }

    public XmpArray CreateBagContainer()
    {
        int num = 4;
        XmpArray result = this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
        return result;
    }

    protected internal BasicXmpSchema(XmpMetadata metadata) : base(metadata)
    {
    }
}

#if LANVODEX_015_PAGETEXTELEMENT // page text element on sprḩ over a spr៣ source: neither type is held by any file; named by nothing compiled
internal partial class PageTextElement : sprḩ, IEnumerable, IEnumerator
{
    static PageTextElement()
    {
        threshold = 0.3f;
        defaultScale = 1f;
    }

    internal PageTextElement(spr៣ source)
    {
        this.sourceElement = source;
        this.bounds = this.sourceElement.ᜄ();
        this.InitializeFontStyle();
    }

    internal override void Apply(IRenderContext context)
    {
    }

    private void InitializeFontStyle()
    {
        System.Drawing.FontStyle style = this.sourceElement.ᜑ().ᜂ();
        if (style == System.Drawing.FontStyle.Regular)
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
        }
        if ((style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
        }
        if ((style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
        }
    }

    internal override PointF GetLocation()
    {
        return this.sourceElement.ᜀ();
    }

    internal override void SetLocation(PointF location)
    {
        this.sourceElement.ᜀ(location);
    }

    internal override string GetContent()
    {
        return this.sourceElement.__ndaa8f60f065c43639695d66b();
    }

    internal void UnionWith(PageTextElement other)
    {
        this.sourceElement.ᜀ(other.GetContent(), other.GetBounds().Width);
        this.bounds = RectangleF.Union(this.GetBounds(), other.GetBounds());
    }

    internal void ClearBounds()
    {
        this.sourceElement.ᜏ();
        this.bounds = RectangleF.Empty;
    }

    internal override float GetFontSize()
    {
        return this.sourceElement.ᜑ().ᜐ();
    }

    internal spr᭮ GetFontInfo()
    {
        return this.sourceElement.ᜑ();
    }

    internal spr᭮ GetFont()
    {
        return this.sourceElement.ᜑ();
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
    {
        return this.fontStyle;
    }

    internal sprẮ GetSource()
    {
        return this.sourceElement.csk();
    }

    internal override RectangleF GetBounds()
    {
        return this.bounds;
    }

    internal override PointF GetCenter()
    {
        RectangleF rectangleF = this.GetBounds();
        return new PointF(rectangleF.Width / 2f + this.GetBounds().X, rectangleF.Height / 2f + this.GetBounds().Y);
    }

    internal override float GetDefaultScale()
    {
        return defaultScale;
    }

    internal override float GetThreshold()
    {
        return threshold;
    }

    public override IEnumerator GetEnumerator()
    {
        int n = 12;
        throw new InvalidOperationException(PdfNamedAction.b("", n) + this.ToString());
    }

    public override bool MoveNext()
    {
        int num = 18;
        throw new InvalidOperationException(PdfNamedAction.b("", num) + this.ToString());
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        int num = 9;
        throw new InvalidOperationException(PdfNamedAction.b("", num) + this.ToString());
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override bool IsCollapsed()
    {
        return false;
    }

    public override object GetValue()
    {
        int num = 9;
        throw new InvalidOperationException(PdfNamedAction.b("", num) + this.ToString());
    }

    internal override float GetWidth()
    {
        return this.GetBounds().Width;
    }

    internal override string GetFontFamily()
    {
        return this.sourceElement.ᜑ().ᜀ();
    }

    internal override bool CanMerge()
    {
        return true;
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // AlternateNode: named by no compiled file, on a base held nowhere
internal class AlternateNode : sprᴌ
{
    public override sprᡬ Create()
    {
        return new AlternateNode();
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // StringPairSetting: named by no compiled file, its fields held nowhere
internal partial class StringPairSetting : hs
{
    public string GetFirstValue()
    {
        if (this.firstValue == null)
        {
            this.firstValue = string.Empty;
        }
        return this.firstValue;
    }

    public void SetFirstValue(string value)
    {
        this.firstValue = value;
    }

    public string GetSecondValue()
    {
        if (this.secondValue == null)
        {
            this.secondValue = string.Empty;
        }
        return this.secondValue;
    }

    public void SetSecondValue(string value)
    {
        this.secondValue = value;
    }

    protected override sprẮ ResolveStyle(spr᱄ context)
    {
        if (this.GetSecondValue().Length == 0)
        {
            return sprẮ.ទ;
        }
        return sprẅ.ᜀ(this.GetSecondValue());
    }

    public override sprᮙ CreateCopy()
    {
        StringPairSetting copy = new StringPairSetting();
        copy.SetFirstValue(this.GetFirstValue());
        copy.SetSecondValue(this.GetSecondValue());
        this.ᜀ(copy);
        return copy;
    }
}
#endif
