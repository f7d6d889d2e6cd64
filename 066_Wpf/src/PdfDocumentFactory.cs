using System.IO;

using LanvoDex;

/// <summary>
/// PDF文档工厂类
/// </summary>
internal sealed class PdfDocumentFactory
{
    #region 成员变量

    //保证线程安全的单例
    private static readonly object syncRoot = new object();
    private static PdfDocumentFactory instance = null;

    #endregion

    #region 构造函数

    public PdfDocumentFactory()
    {
    }

    #endregion

    #region 公共方法

    /// <summary>
    /// 创建实例
    /// </summary>
    public static PdfDocumentFactory Instance
    {
        get
        {
            //double-ckeck
            if (null == instance)
            {
                lock (syncRoot)
                {
                    if (null == instance)
                    {
                        instance = new PdfDocumentFactory();
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// 从流加载文档
    /// </summary>
    /// <param name="inputStream">输入流</param>
    public PdfDocumentHandle FromStream(Stream inputStream)
    {
        //load stream
        return new PdfDocumentHandle(inputStream);
    }

    /// <summary>
    /// 加载文件
    /// </summary>
    /// <param name="filePath">文件路径</param>
    public PdfDocumentHandle FromFile(string filePath)
    {
        //create file info
        FileInfo fileInfo = new FileInfo(filePath);

        //load file
        return new PdfDocumentHandle(fileInfo.OpenRead());
    }

    /// <summary>
    /// 保存Pdf文档
    /// </summary>
    /// <param name="pdfDoc">pdf文档</param>
    /// <param name="filePath">文件路径</param>
    public void SaveToFile(PdfDocumentHandle pdfDoc, string filePath)
    {
        //save file
        pdfDoc.SaveToFile(filePath);
    }

    /// <summary>
    /// 保存Pdf文档
    /// </summary>
    /// <param name="pdfDoc">pdf文档</param>
    /// <param name="outputStream">输出流</param>
    public void SaveToStream(PdfDocumentHandle pdfDoc, Stream outputStream)
    {
        //save file
        pdfDoc.SaveToStream(outputStream);
    }

    /// <summary>
    /// 创建Pdf Document
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="password">密码</param>
    public PdfDocumentHandle FromFileWithPassword(string filePath, string password)
    {
        //load file with password
        return new PdfDocumentHandle(filePath, password);
    }

    #endregion
}
