/*
 * Three helpers are defined here. 加粗 extends ColorSchemeBase and keeps one extra spacing value
 * passed at construction, with every constructor chaining into the four-argument one.
 * DestinationRegistry maps keys to PdfNamedDestination entries and also indexes them by resolved
 * URL, so repeated URLs reuse one generated name. TABLE reads a header from a FontStreamReader,
 * then a list of four-character tags and a list of tag/offset records, and hands each record to a
 * LayerReference that parses itself from the same stream.
 */
using System; using System.Collections.Generic; using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// 带间距值的配色方案
/// </summary>
internal class 加粗 : ColorSchemeBase
{
    /// <summary>
    /// Set only by the last constructor, which the other three overloads reach with 0 when no value
    /// is given, and read back unchanged through Spacing.
    /// </summary>
    private readonly double _borderWidth;

    /// <summary>
    /// 使用多个层创建配色方案，间距为0
    /// </summary>
    /// <param name="style">样式标识</param>
    /// <param name="theme">主题颜色数组</param>
    /// <param name="layer">层数组</param>
    internal 加粗(int style, ThemeColor[] theme, 线[] layer) : this(style, theme, layer, 0)
    {
    }

    /// <summary>
    /// 使用单个层创建配色方案，间距为0
    /// </summary>
    /// <param name="style">样式标识</param>
    /// <param name="theme">主题颜色数组</param>
    /// <param name="layer">单个层</param>
    internal 加粗(int style, ThemeColor[] theme, 线 layer) : this(style, theme, new[] { layer }, 0)
    {
    }

    /// <summary>
    /// 使用单个层并指定间距创建配色方案
    /// </summary>
    /// <param name="style">样式标识</param>
    /// <param name="theme">主题颜色数组</param>
    /// <param name="layer">单个层</param>
    /// <param name="borderWidth">间距值</param>
    internal 加粗(int style, ThemeColor[] theme, 线 layer, double borderWidth) : this(style, theme, new[] { layer }, borderWidth)
    {
    }

    /// <summary>
    /// 使用多个层并指定间距创建配色方案
    /// </summary>
    /// <param name="style">样式标识</param>
    /// <param name="theme">主题颜色数组</param>
    /// <param name="layer">层数组</param>
    /// <param name="borderWidth">间距值</param>
    internal 加粗(int style, ThemeColor[] theme, 线[] layer, double borderWidth) : base(style, theme, layer)
    {
        _borderWidth = borderWidth;
    }

    /// <summary>
    /// 构造时指定的间距值
    /// </summary>
    internal double Spacing
    {
        get
        {
            return _borderWidth;
        }
    }
}

/// <summary>
/// 命名目标的登记表，按名称和目标地址保存条目
/// </summary>
internal class DestinationRegistry : System.Collections.IEnumerable
{
    private readonly SimpleDictionary _NamedDestinations;
    private readonly string _targetUrl;
    /// <summary>
    /// Keyed by the URL after ResolveOrRegister has rewritten it, which is what lets a repeated URL
    /// find its existing entry.
    /// </summary>
    private readonly SimpleDictionary _CachedDestinations;
    /// <summary>
    /// Starts at 1, so the first generated key is formatted with 1.
    /// </summary>
    private int _nextDestinationId = 1;

    public DestinationRegistry(string url)
    {
        _targetUrl = url;
        _NamedDestinations = new SimpleDictionary(true);
        _CachedDestinations = new SimpleDictionary(false);
    }

    /// <summary>
    /// 返回登记的命名目标数量
    /// </summary>
    public int Count
    {
        get
        {
            return _NamedDestinations.Count;
        }
    }

    /// <summary>
    /// 获取用于解析相对路径的基础地址
    /// </summary>
    public string Name
    {
        get
        {
            return _targetUrl;
        }
    }

    /// <summary>
    /// 获得遍历所有命名目标的迭代器
    /// </summary>
    /// <returns>迭代器实例</returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // Enumeration yields the stored destinations, not their keys.
        return _NamedDestinations.GetValueList().GetEnumerator();
    }

    /// <summary>
    /// 返回目标地址已有的名称，没有则生成新名称并登记
    /// </summary>
    /// <param name="style">样式信息</param>
    /// <param name="url">目标地址</param>
    /// <param name="useCache">条目标志，为假时地址按基础地址解析</param>
    /// <returns>命名目标的名称</returns>
    public string ResolveOrRegister(string style, string url, bool useCache)
    {
        // With useCache set, the URL is prefixed and normalized only when NeedsPrefix says so;
        // otherwise it is always resolved against the base URL given to the constructor.
        if (useCache)
        {
            if (StringUtil.NeedsPrefix(url))
            {
                url = MagicWords.LinkPrefix + url;
                url = StringUtil.Normalize(url);
            }
        }
        else
        {
            url = PathResolver.FilterPath(_targetUrl, url);
        }

        // Lookup uses the rewritten URL, so two spellings that rewrite to the same string share
        // one entry.
        PdfNamedDestination dest = (PdfNamedDestination)_CachedDestinations[url];

        String key;
        if (dest == null)
        {
            // The counter advances only when a new entry is created: unseen URLs get 1, then 2,
            // while a repeated URL returns the stored Data and uses no number.
            key = String.Format(MagicWords.PrefixDestination, _nextDestinationId);
            _nextDestinationId++;

            // Registers the rewritten URL, not the caller's original string.
            Add(key, style, url, useCache);
            return key;
        }
        return dest.Data;
    }

    /// <summary>
    /// 登记一个命名目标
    /// </summary>
    /// <param name="key">键名称</param>
    /// <param name="style">样式信息</param>
    /// <param name="url">目标地址</param>
    /// <param name="useCache">条目标志</param>
    public void Add(string key, string style, string url, bool useCache)
    {
        PdfNamedDestination dest = new PdfNamedDestination(key, style, url, useCache);

        // Both indexes overwrite on a duplicate. Count counts keys only, so adding an existing URL
        // under a new key leaves the old key in place while the URL index points at the newer
        // entry.
        _NamedDestinations[key] = dest;
        _CachedDestinations[url] = dest;
    }

    /// <summary>
    /// 根据键名称查询命名目标
    /// </summary>
    /// <param name="url">键名称</param>
    /// <returns>命名目标，不存在时为null</returns>
    public PdfNamedDestination FindByName(string url)
    {
        return (PdfNamedDestination)_NamedDestinations[url];
    }

    /// <summary>
    /// 查找地址与给定值相同的第一个命名目标
    /// </summary>
    /// <param name="url">要比较的值</param>
    /// <returns>命名目标，不存在时为null</returns>
    public PdfNamedDestination FindByAlias(string url)
    {
        // Linear scan in GetValueList order, compared with the stored, already rewritten URL, so a
        // raw URL passed here may not match.
        foreach (PdfNamedDestination destination in _NamedDestinations.GetValueList())
        {
            if (destination.Url == url)
            {
                return destination;
            }
        }
        return null;
    }
}

/// <summary>
/// 字体表，包含标记列表和带标记的子记录列表
/// </summary>
internal class TABLE
{
    /// <summary>
    /// Read as the offset from the table base to the tag list, despite the name.
    /// </summary>
    private ushort _headerRows;
    /// <summary>
    /// Read as the offset from the table base to the record list.
    /// </summary>
    private ushort _layerOffset;
    private List<string> _layerNames;
    private List<LayerReference> _layerReferences;
    private ushort _nativeCounter;
    private ushort _columnCount;

    /// <summary>
    /// 读取到的四字符标记列表
    /// </summary>
    public List<string> Columns
    {
        get
        {
            return _layerNames;
        }
    }

    /// <summary>
    /// 读取到的子记录列表
    /// </summary>
    public List<LayerReference> Layers
    {
        get
        {
            return _layerReferences;
        }
    }

    /// <summary>
    /// 从数据流中解析表内容
    /// </summary>
    /// <param name="startOffset">起始偏移</param>
    /// <param name="layerOffset">表相对起始位置的偏移</param>
    /// <param name="sourceData">源数据流</param>
    public void Parse(int startOffset, ushort layerOffset, FontStreamReader sourceData)
    {
        // The table base is startOffset plus layerOffset; both header values that follow are
        // relative to it.
        sourceData.Seek((long)(startOffset + layerOffset));
        _headerRows = sourceData.ReadUInt16();
        _layerOffset = sourceData.ReadUInt16();
        // The tag list starts with its own 16-bit count.
        sourceData.Seek((long)(startOffset + layerOffset + _headerRows));
        _nativeCounter = sourceData.ReadUInt16();

        _layerNames = new List<string>();
        for (int i = 0; i < _nativeCounter; i++)
        {
            // Each byte becomes one char directly, with no text encoding applied.
            string columnName = "" + (char)(sourceData.ReadByte()) + (char)(sourceData.ReadByte()) 
                                 + (char)(sourceData.ReadByte()) + (char)(sourceData.ReadByte());
            _layerNames.Add(columnName);
        }

        // Each record is a four-byte tag followed by a 16-bit offset, six bytes in all.
        sourceData.Seek((long)(startOffset + layerOffset + _layerOffset));
        _columnCount = sourceData.ReadUInt16();
        List<TableRecord> records = new List<TableRecord>();
        for (int j = 0; j < _columnCount; j++)
        {
            string layerString = "" + (char)(sourceData.ReadByte()) + (char)(sourceData.ReadByte()) 
                                   + (char)(sourceData.ReadByte()) + (char)(sourceData.ReadByte());
            ushort offsetValue = sourceData.ReadUInt16();
            records.Add(new TableRecord(layerString, offsetValue));
        }

        // All records are collected before the stream is handed to any LayerReference, so the
        // sequential read of the record list is finished first.
        _layerReferences = new List<LayerReference>();
        for (int k = 0; k < records.Count; k++)
        {
            LayerReference layer = new LayerReference(records[k].Tag, records[k].Offset);
            // Record offsets are relative to the record list start, for example startOffset 100,
            // layerOffset 20 and _layerOffset 40 give a base of 160.
            layer.Parse(startOffset + layerOffset + _layerOffset, sourceData);
            _layerReferences.Add(layer);
        }
    }

    /// <summary>
    /// 表的构造函数
    /// </summary>
    public TABLE()
    {
    }
}
