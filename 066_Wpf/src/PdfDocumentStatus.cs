using System.Text;

/// <summary>
/// 管理文档状态
/// </summary>
class PdfDocumentStatus
{
    #region 静态成员
    /// <summary>
    /// 缓存路径
    /// </summary>
    private static StringBuilder cachePath=new StringBuilder();
    #endregion
    #region 属性


    /// <summary>
    /// 获取临时缓存文件的路径
    /// </summary>
    public StringBuilder CachePath
    {
        get { return cachePath; }
        set { cachePath.Append(value); }
    }
    #endregion
}
