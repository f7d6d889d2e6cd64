/*
 * Wraps another awc layer so that each state change is forwarded to it and then reported to the
 * base uf class. Each getter returns the inner layer's value unchanged. Each setter first passes
 * the value to the inner layer, then calls base.ᜀ with the result of PdfNamedAction.b, using a
 * different argument pair for each setter. The inner layer comes from the base's jvu(), cast to
 * awc by InnerLayer. Cloning copies the inner layer and wraps the copy in a new RecordingLayer.
 */
using LanvoDex.Actions;

sealed class RecordingLayer : uf, awc
{
    /// <summary>
    /// Builds a new sprᨵ of the given layer type to serve as the inner layer.
    /// </summary>
    public RecordingLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new sprᨵ(layerType))
    { }

    /// <summary>
    /// Wraps an existing layer; Clone uses this to wrap the copied inner layer.
    /// </summary>
    public RecordingLayer(awc layer) : base(layer)
    { }

    public sprᤁ ᜏ()
    {
        return InnerLayer().ᜏ();
    }

    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents ᜐ()
    {
        return InnerLayer().ᜐ();
    }

    public void ᜀ(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents value)
    {
        InnerLayer().ᜀ(value);
        // The inner layer is updated before base.ᜀ is called, so the base is told only once the
        // new value is in place; if the inner setter throws, base.ᜀ is never reached.
        base.ᜀ(PdfNamedAction.b("СемьСемелиСломалисьШарикиСупругаУбираАргументах", 13));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes ᜑ()
    {
        return InnerLayer().ᜑ();
    }

    public void ᜀ(LanvoDex.General.Render.ViewLayer.Entities.BlendModes value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("УразумелаЧувственновоспринимаемойУчрежденииаДачиРаздосадованыХВыяснилаРусскоФашистскиеАэропортовБольной", 15));
    }

    public double __n01485efd6a05ab365aec7ee8()
    {
        return InnerLayer().__n01485efd6a05ab365aec7ee8();
    }

    public void ᜆ(double value)
    {
        InnerLayer().ᜆ(value);
        base.ᜀ(PdfNamedAction.b("СхемотехническихСыночекКулакРепортажеРуководитьСловАльбомМоего", 7));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineCap __ndaa8f60f065c43639695d66b()
    {
        return InnerLayer().__ndaa8f60f065c43639695d66b();
    }

    public void ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineCap value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("СыностипуСвободуСущейКайфВсяком", 16));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin __n9ba8e90e2376b82eff7294a5()
    {
        return InnerLayer().__n9ba8e90e2376b82eff7294a5();
    }

    public void ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineJoin value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("ОблегчаниеЛюдямиДотянуть", 7));
    }

    public float[] __n6235e2d6b703075f237d6e78()
    {
        return InnerLayer().__n6235e2d6b703075f237d6e78();
    }

    public void ᜀ(float[] value)
    {
        // The array reference is passed on as given; nothing in this method copies it.
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("НаметоваоЯпонииМолотковча", 4));
    }

    public float __n8e460346e8391531988bbcb9()
    {
        return InnerLayer().__n8e460346e8391531988bbcb9();
    }

    /// <summary>
    /// Backs the explicit awc.ᜀ(float) member and forwards to the inner layer's ᜀ(float).
    /// </summary>
    public void SetPrimaryFloat(float value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("СниженияСказалаАртиллериствкурс", 11));
    }

    void awc.ᜀ(float value)
    {
        SetPrimaryFloat(value);
    }

    public float __ne22aa5195d3e052c35b9387e()
    {
        return InnerLayer().__ne22aa5195d3e052c35b9387e();
    }

    /// <summary>
    /// Backs the explicit awc.ᜁ(float) member and forwards to the inner layer's ᜁ(float).
    /// </summary>
    public void SetSecondaryFloat(float value)
    {
        InnerLayer().ᜁ(value);
        base.ᜀ(PdfNamedAction.b("ТощаяБлизкаяЧерногоенберегаЖигулиОборваласьстрашно", 16));
    }

    void awc.ᜁ(float value)
    {
        SetSecondaryFloat(value);
    }

    public bool __nb90eea43b1018d208bd0d121()
    {
        return InnerLayer().__nb90eea43b1018d208bd0d121();
    }

    public void ᜀ(bool value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("Физически", 9));
    }

    public float __n72e339a6c48df2d7f70e5ceb()
    {
        return InnerLayer().__n72e339a6c48df2d7f70e5ceb();
    }

    public void ᜂ(float value)
    {
        InnerLayer().ᜂ(value);
        base.ᜀ(PdfNamedAction.b("РаботникаЛодкахСпоэтому", 2));
    }

    public float __nf49f21b85715087a7275ff65()
    {
        return InnerLayer().__nf49f21b85715087a7275ff65();
    }

    public void ᜃ(float value)
    {
        InnerLayer().ᜃ(value);
        base.ᜀ(PdfNamedAction.b("ТюрьмыЛесах", 7));
    }

    /// <summary>
    /// Read-only here: unlike most values in this class, it has no setter that reports to the base.
    /// </summary>
    public sprᱻ __n31947bfb9e0da96472aaac41()
    {
        return InnerLayer().__n31947bfb9e0da96472aaac41();
    }

    public um __n844e20388dd97f9e974f1348()
    {
        return InnerLayer().__n844e20388dd97f9e974f1348();
    }

    public void ᜀ(um value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("ЧегомуХотелаУтверждал", 17));
    }

    public iw __n956e6de7a9f35b6174829277()
    {
        return InnerLayer().__n956e6de7a9f35b6174829277();
    }

    public void ᜀ(iw value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("ПродвигаюсьНищемуЦенивсе", 8));
    }

    public iw __n7e6de8310002e8a3b1672ab1()
    {
        return InnerLayer().__n7e6de8310002e8a3b1672ab1();
    }

    public void ᜁ(iw value)
    {
        InnerLayer().ᜁ(value);
        base.ᜀ(PdfNamedAction.b("ЭтогоДлецаВыслушиватьЗач", 8));
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ᜟ()
    {
        return InnerLayer().ᜟ();
    }

    /// <summary>
    /// The public ᜁ calls the inner ᜀ, and awc.ᜀ routes here, so an awc.ᜀ call on this wrapper
    /// reaches the inner layer's ᜀ.
    /// </summary>
    public void ᜁ(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("УхватипроизОднойЗарплатукАвторомаСковикПогибприйдем", 10));
    }

    void awc.ᜀ(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        ᜁ(value);
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ᜠ()
    {
        return InnerLayer().ᜠ();
    }

    /// <summary>
    /// The mirror of the case above: the public ᜀ calls the inner ᜁ, and awc.ᜁ routes here, so
    /// awc.ᜁ reaches the inner layer's ᜁ.
    /// </summary>
    public void ᜀ(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        InnerLayer().ᜁ(value);
        base.ᜀ(PdfNamedAction.b("ИюлеИюняИюнаИюляДекабреСентябреФевралеВиртуальностиЦентральнеВозьмешьЧасухаваОтправитьДетиВсемКро", 12));
    }

    void awc.ᜁ(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        ᜀ(value);
    }

    public alf ᜡ()
    {
        return InnerLayer().ᜡ();
    }

    public void ᜀ(alf value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("Позима", 0));
    }

    public System.Drawing.Brush ᜢ()
    {
        return InnerLayer().ᜢ();
    }

    public void ᜀ(System.Drawing.Brush value)
    {
        InnerLayer().ᜀ(value);
        base.ᜀ(PdfNamedAction.b("ВсеВсе", 1));
    }

    /// <summary>
    /// Casts the base's jvu() result to awc on every call; a non-awc object raises
    /// InvalidCastException.
    /// </summary>
    private awc InnerLayer()
    {
        return (awc)jvu();
    }

    public override object Clone()
    {
        // Clones the inner layer rather than this wrapper, then wraps the copy through the awc
        // constructor to give a fresh RecordingLayer.
        var clone = (awc)jvu().Clone();
        return new RecordingLayer(clone);
    }

    /// <summary>
    /// Routes ICloneable.Clone to the override above, so both entry points give the same kind of
    /// result.
    /// </summary>
    object System.ICloneable.Clone()
    {
        return Clone();
    }
}
