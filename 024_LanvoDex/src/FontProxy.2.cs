using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// 字体代理，将字体特性转交给内部字体对象。
/// </summary>
internal partial class FontProxy : sprḯ, sprṏ, sprᰫ, IFontLayout, IFontSource
{
    #region 公开属性

    /// <summary>
    /// 获取标签。
    /// </summary>
    public override string Label
    {
        get
        {
            return qpe.Label;
        }
    }

    /// <summary>
    /// 获取标题。
    /// </summary>
    public override string Title
    {
        get
        {
            return qpe.Title;
        }
    }

    /// <summary>
    /// 获取字体样式。
    /// </summary>
    public override FontStyle Style
    {
        get
        {
            return qpe.Style;
        }
    }

    /// <summary>
    /// 获取名称。
    /// </summary>
    public override string Name
    {
        get
        {
            return qpe.Name;
        }

    }

    /// <summary>
    /// 获取字体度量。
    /// </summary>
    public override FontMetrics Metrics
    {
        get
        {
            return qpe.Metrics;
        }
    }

    /// <summary>
    /// 获取字体布局。
    /// </summary>
    public override sprṒ Layout
    {
        get
        {
            return qpe.Layout;
        }
    }

    /// <summary>
    /// 字体处理器
    /// </summary>
    public FontHandler Handler
    {
        get { return qpf; }
    }

    /// <summary>
    /// 字体上下文
    /// </summary>
    internal sprᾍ Context
    {
        get { return qpg; }
    }
    #endregion

    #region 公开方法

    /// <summary>
    /// 获取目标
    /// </summary>
    public virtual FontTarget Target()
    {
        return LoadTarget();
    }

    /// <summary>
    /// 解析对象
    /// </summary>
    /// <returns>处理器接受时返回解析结果，否则返回null</returns>
    public override sprἃ Resolve(spr᷍ source)
    {
        // Resolution happens only when Handler accepts the source; otherwise the caller gets null
        // rather than the base result.
        if (Handler.ᜂ(source))
        {
            return base.Resolve(source);
        }
        else
            return null;
    }
    #endregion

    #region 非公开方法

    /// <summary>
    /// 设定目标
    /// </summary>
    /// <param name="target">目标字体</param>
    protected void SetTarget(sprḯ target)
    {
        // Setting qpe also sets qpi, so the two change together; every pass-through property reads
        // qpe.
        qpe = target;
        qpi = true;
    }

    /// <summary>
    /// 关闭会话
    /// </summary>
    /// <param name="sender">来源</param>
    public void CloseSession(object sender)
    {
        try
        {
            // Every step runs between qpg.ᜁ() and the qpg.ᜂ() in the finally block, so the closing
            // call still happens if a step throws.
            qpg.ᜁ();
            qpg.ᜃ();
        }
        finally
        {
            qpg.ᜂ();
        }
    }
    /// <summary>
    /// 写入条目
    /// </summary>
    /// <param name="sender">来源</param>
    /// <param name="args">条目参数</param>
    public void WriteEntry(object sender, EntryArgs args)
    {
        try
        {
            qpg.ᜁ();
            // The name is resolved before it is handed to qpg, so a glyph code with no matching
            // layout entry passes null here.
            qpg.ᜁ(ResolveName(args.ᜀ));
        }
        finally
        {
            qpg.ᜂ();
        }
    }
    /// <summary>
    /// 读取条目
    /// </summary>
    /// <param name="sender">来源</param>
    /// <param name="args">条目参数</param>
    public void ReadEntry(object sender, EntryArgs args)
    {
        try
        {
            qpg.ᜁ();
            qpg.ᜂ(ResolveName(args.ᜀ));
        }
        finally
        {
            qpg.ᜂ();
        }
    }

    /// <summary>
    /// 读取条目
    /// </summary>
    /// <param name="sender">来源</param>
    void sprᰫ.ᜀ(object sender, EntryArgs args)
    {
        // The sprᰫ member forwards to ReadEntry, so both paths share the same bracket.
        this.ReadEntry(sender, args);
    }

    /// <summary>
    /// 解析名称
    /// </summary>
    /// <param name="source">字形编码或数据源</param>
    /// <returns>名称字符串</returns>
    internal string ResolveName(spr᷍ source)
    {
        GlyphCode glyph;//字形编码
        sprᲁ entry;//名称条目
        // A glyph code is looked up through Layout by its character value; any other source is
        // read directly as a name entry.
        if (GlyphCode.ᜀ(glyph = source as GlyphCode, null))
        {
            entry = Layout.ᜁ((char) glyph.ᜂ()) as sprᲁ;
            if (spr᷍.ᜀ(entry, null))
            {
                return entry.ᜂ();
            }
            return null;
        }
        // A source that is not a name entry falls back to the shared sprᲁ.jvd entry, so this
        // branch never returns null itself.
        entry = source as sprᲁ;
        if (!spr᷍.ᜀ(entry, null))
        {
            return sprᲁ.jvd.ᜂ();
        }
        return entry.ᜂ();
    }
    #endregion
}
