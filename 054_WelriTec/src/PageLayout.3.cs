using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// 带有位置的图片对象
/// </summary>
internal class PageLayout:IDisposable
{
    /// <summary>
    /// 图片
    /// </summary>
    System.Drawing.Image lfy;

    /// <summary>
    /// 在角图中的页面和矩形
    /// </summary>
    List<Dictionary<string, RectangleF>> lfz;

    /// <summary>
    /// 优化结构,存放快速索引
    /// </summary>
    List<Dictionary<string, BookmarkEntry2>> lga;

    /// <summary>
    /// 图片
    /// </summary>
    public System.Drawing.Image Image
    {
        get { return lfy; }
        set { lfy = value; }
    }

    /// <summary>
    /// 在角图中的页面和矩形
    /// </summary>
    public List<Dictionary<string, RectangleF>> Bounds
    {
        get { return lfz; }
        set { lfz = value; }
    }

    /// <summary>
    /// 优化结构,存放快速索引
    /// </summary>
    public List<Dictionary<string, BookmarkEntry2>> Elements
    {
        get { return lga; }
        set { lga = value; }
    }
	
    /// <summary>
    /// 构造函数
    /// </summary>
    public PageLayout()
    { }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="image">传入图像</param>
    /// <param name="bounds">传入矩形集合</param>
    /// <param name="elements">传入索引集合</param>
    public PageLayout(System.Drawing.Image image, List<Dictionary<string, RectangleF>> bounds, List<Dictionary<string, BookmarkEntry2>> elements)
    {
        this.lfy = image;
        this.lfz = bounds;
        this.lga = elements;

    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="bounds">矩形集合</param>
    /// <param name="elements">索引集合</param>
    public PageLayout(List<Dictionary<string, RectangleF>> bounds, List<Dictionary<string, BookmarkEntry2>> elements) : this(null, bounds, elements) { }

    #region IDisposable 成员

    /// <summary>
    /// Only the two lists are released here; Image is left untouched.
    /// </summary>
    public void Dispose()
    {
        // 回收内存
        if (lfz != null)
        {
            // Clear empties the same list object the caller passed in, so any other holder of it
            // sees it empty too.
            lfz.Clear();
            // Nulling makes repeated Dispose calls harmless; Bounds and Elements then return null.
            lfz = null;
        }
        if (lga != null)
        {
            lga.Clear();
            lga = null;
        }
    }
    #endregion
}
