/*
 * Loads a source document through a FileContext into a WordDocument, applies four part objects to
 * it in a fixed order, builds an XmlDocument from the resulting parts collection and saves it to
 * the target path. SaveAsXml adds a declaration and processing instruction, then wraps the parts
 * in a new root node; SaveAsIndentedXml takes its root from ContentNode.GetRegistry and writes
 * through an indented UTF-8 XmlTextWriter.
 */
using System.Xml;

/// <summary>
/// XML 文档 工具类
/// </summary>
class WordXmlExport
{
    #region XML 文档保存

    /// <summary>
    /// 保存为带 XML 文档声明与处理指令的 XML 文档。
    /// </summary>
    /// <param name="sourcePath">原始文档位置</param>
    /// <param name="path">目标 xml 文档路径</param>
    internal static void SaveAsXml(string sourcePath, string path)
    {
        // Open a Word processing document for read.
        FileContext context = new FileContext();
        context.ᜁ(sourcePath);

        WordDocument document = new WordDocument();
        document.ᜁ(context);

        // Each part is registered with parts.ᜀ, fetched back through its own accessor and applied
        // to the document, so the document must already be loaded.
        spr⃭ parts = new spr⃭();
        parts.ᜀ(new sprᤧ());
        parts.ᜃ().Apply(document);

        parts.ᜀ(new SharedStringsPart());
        parts.ᜊ().Apply(document);

        parts.ᜀ(new PropertyGroup());
        parts.ᜁ().Apply(document);

        parts.ᜀ(new PageCounter());
        // This Apply takes a second argument, passed as null.
        parts.ᜅ().Apply(document, null);

        //创建精简XML文档
        XmlDocument xmlDocument = new XmlDocument();
        XmlDeclaration declaration = xmlDocument.CreateXmlDeclaration("", null, null);
        declaration.Encoding = "";
        declaration.Standalone = "";
        // An XML declaration must be the document's first node, so it is appended before the
        // processing instruction and content.
        xmlDocument.AppendChild(declaration);
        xmlDocument.AppendChild(xmlDocument.CreateProcessingInstruction("", string.Format("", "")));

        spr᳛ xmlDocumentComponent = new spr᳛();
        // The XmlDocument is handed to the component before the root node, the same order as in
        // the indented variant.
        xmlDocumentComponent.ᜀ(xmlDocument);
        spr᷏ root = new spr᷏("", parts);
        xmlDocumentComponent.ᜁ(root);

        //保存XML文档
        xmlDocument.Save(path);
    }

    /// <summary>
    /// 保存为缩进格式、UTF-8 编码的 XML 文档。
    /// </summary>
    /// <param name="sourcePath">原始文档位置</param>
    /// <param name="path">目标 xml 文档路径</param>
    internal static void SaveAsIndentedXml(string sourcePath, string path)
    {
        // Open a Word processing document for read.
        FileContext context = new FileContext();
        context.ᜁ(sourcePath);

        WordDocument document = new WordDocument();
        document.ᜁ(context);

        spr⃭ parts = new spr⃭();
        parts.ᜀ(new sprᤧ());
        parts.ᜃ().Apply(document);

        parts.ᜀ(new SharedStringsPart());
        parts.ᜊ().Apply(document);

        parts.ᜀ(new PropertyGroup());
        parts.ᜁ().Apply(document);

        parts.ᜀ(new PageCounter());
        parts.ᜅ().Apply(document, null);

        //创建精简XML文档
        XmlDocument xmlDocument = new XmlDocument();
        spr᳛ xmlDocumentComponent = new spr᳛();
        xmlDocumentComponent.ᜀ(true);
        xmlDocumentComponent.ᜀ(xmlDocument);
        xmlDocumentComponent.ᜁ((spr᷏)ContentNode.GetRegistry(parts.ᜀ()));

        // Starting at null lets the finally block close the writer only when its constructor
        // succeeded.
        XmlTextWriter writer = null;
        try
        {
            writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            xmlDocument.Save(writer);
        }
        finally
        {
            if (writer != null)
                writer.Close();
        }
    }

    #endregion
}
