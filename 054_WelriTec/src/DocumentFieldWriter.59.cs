/*
 * Serializes the document's built-in, custom and application-level properties into three separate
 * XML parts and hands each one to the archive. Each writer method points the shared namespaceMap
 * and writer fields at a fresh namespace map and a fresh XML writer over a new MemoryStream, so
 * calls must run one at a time and never interleave. Each method opens a root element and adds one
 * child per property that holds a value. It then closes the root, flushes, and passes the buffer
 * to archive.tjb under a part name chosen by a BookmarkStart.b key. Missing values are detected by
 * sentinels: null for text, DateTime.MinValue or TimeSpan.MinValue for times, and int.MinValue for
 * counts.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using Spire.CompoundFile.Doc;

internal partial class DocumentFieldWriter : IDisposable
{
    #region 导出
    /// <summary>
    /// Builds the core-properties part from BuiltinDocumentProperties. If that object is null, only
    /// the root element with its namespace attributes is written.
    /// </summary>
    private void WriteCoreProperties()
    {
        // The map is fetched again for this part, replacing whatever map the previous writer
        // method left in the shared field.
        namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", 14)];
        MemoryStream buffer = new MemoryStream();
        writer = CreateXmlWriter(buffer);
        BuiltinDocumentProperties sourceDocPr = document.BuiltinDocumentProperties;
        // The root and its five namespace attributes are written before the null check, so the
        // part is still a complete document when there are no properties.
        writer.StartFullElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, namespaceMap[BookmarkStart.b("", 14)]);

        if (sourceDocPr != null)
        {
            #region 添加标题节点
            if (sourceDocPr.Title != null)
            {
                writer.StartFullElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                // Title, subject, author and category pass through EncodeXmlName, so a title "My
                // Doc" is first encoded as "My_x0020_Doc". Keywords, comments and last author
                // below are written as given.
                writer.AddText(EncodeXmlName(sourceDocPr.Title));
                writer.EndElement();
            }
            #endregion

            #region 添加主题节点
            if (sourceDocPr.Subject != null)
            {
                writer.StartFullElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(EncodeXmlName(sourceDocPr.Subject));
                writer.EndElement();
            }
            #endregion

            #region 添加作者节点
            if (sourceDocPr.Author != null)
            {
                writer.StartFullElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(EncodeXmlName(sourceDocPr.Author));
                writer.EndElement();
            }
            #endregion

            #region 添加关键字节点
            if (sourceDocPr.Keywords != null)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(sourceDocPr.Keywords);
                writer.EndElement();
            }
            #endregion

            #region 添加标注节点
            if (sourceDocPr.Comments != null)
            {
                writer.StartFullElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(sourceDocPr.Comments);
                writer.EndElement();
            }
            #endregion

            #region 添加编辑节点
            if (sourceDocPr.LastAuthor != null)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(sourceDocPr.LastAuthor);
                writer.EndElement();
            }
            #endregion

            #region 写入 LastPrinted 节点
            // DateTime.MinValue stands for "never printed", so no element is emitted in that case.
            if (sourceDocPr.LastPrinted != DateTime.MinValue)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                // Utc mode converts a local time to UTC and writes it with a trailing Z.
                string strDateSign = XmlConvert.ToString(sourceDocPr.LastPrinted, XmlDateTimeSerializationMode.Utc);
                writer.AddText(strDateSign);
                writer.EndElement();
            }
            #endregion

            #region 添加修订节点
            if (sourceDocPr.RevisionNumber != null)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                // The value defaults to 1. It keeps 1 when the text equals the sentinel string
                // compared below or when int.Parse throws: "7" gives 7, while "abc"
                // (FormatException) or "99999999999" (OverflowException) gives 1 because the empty
                // catch swallows the error.
                int revisionNumbr = 1;
                if (sourceDocPr.RevisionNumber != BookmarkStart.b("", 14))
                {
                    try
                    {
                        revisionNumbr = int.Parse(sourceDocPr.RevisionNumber);
                    }
                    catch { }
                }
                writer.AddText(revisionNumbr.ToString());
                writer.EndElement();
            }
            #endregion

            #region 写入dcterms:created 节点
            // strDate is shared by the created and modified elements, and each assigns it before
            // writing.
            string strDate = null;
            // The comparison is against the clock read at this instant, so the element is written
            // whenever the stored date is not exactly that moment.
            if (sourceDocPr.CreateDate != DateTime.Now)
            {
                writer.StartFullElement("dcterms", "created", namespaceMap[BookmarkStart.b("", 14)]);
                // xsi:type tags the text as a W3CDTF date-time, with the xsi prefix bound through
                // namespaceMap.
                writer.WriteFullAttribute("xsi", "type", namespaceMap[BookmarkStart.b("", 14)], "dcterms:W3CDTF");
                strDate = XmlConvert.ToString(sourceDocPr.CreateDate, XmlDateTimeSerializationMode.Utc);
                writer.AddText(strDate);
                writer.EndElement();
            }
            #endregion

            #region 写dcterms:modified 节点
            if (sourceDocPr.LastSaveDate != DateTime.Now)
            {
                writer.StartFullElement("dcterms", "modified", namespaceMap[BookmarkStart.b("", 14)]);
                writer.WriteFullAttribute("xsi", "type", namespaceMap[BookmarkStart.b("", 14)], "dcterms:W3CDTF");
                // The written stamp is the current time at save; LastSaveDate only decides whether
                // the element appears.
                strDate = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
                writer.AddText(strDate);
                writer.EndElement();
            }
            #endregion

            #region 写入 Category 节点
            if (sourceDocPr.Category != null)
            {
                writer.StartElementInNamespace("category", namespaceMap[BookmarkStart.b("", 14)]);
                writer.AddText(EncodeXmlName(sourceDocPr.Category));
                writer.EndElement();
            }
            #endregion
        }

        // Closes the root. Flush then pushes the buffered XML into the MemoryStream before the
        // stream is passed on.
        writer.EndElement();
        writer.Flush();
        // The third argument is false here, while the custom and application parts pass true.
        archive.tjb(BookmarkStart.b("", 14), buffer, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes each custom property as a property element carrying name, fmtid and a sequential pid,
    /// plus one typed value child. Entries rejected by PropertyValueChecker.wyv are left out
    /// entirely.
    /// </summary>
    private void WriteCustomProperties()
    {
        namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", 2)];
        MemoryStream buffer = new MemoryStream();

        //保存自定义文档属性
        writer = CreateXmlWriter(buffer);
        CustomDocumentProperties sourceCustomDocPr = document.CustomDocumentProperties;

        //开始添加根节点
        writer.StartElementInNamespace("Properties", namespaceMap["xmlns"]);
        // Declares the vt prefix on the root so the typed value children can refer to it.
        writer.WriteFullAttribute("xmlns", "vt", null, namespaceMap["xmlns:vt"]);

        // pid is pre-incremented, so the first written property gets pid 2, the next 3, and so on.
        // Skipped entries consume no number.
        int i = 1;
        string value = string.Empty;
        if (sourceCustomDocPr != null)
        {
            foreach (string key in sourceCustomDocPr.CustomHash.Keys)
            {
                value = key;
                // The check runs before any element is opened, so a rejected value leaves no empty
                // property element behind.
                if (!PropertyValueChecker.wyv(sourceCustomDocPr.CustomHash[value]))
                    continue;

                writer.StartElement("property");
                // Every property carries the same fmtid value.
                writer.WriteQualifiedAttribute("fmtid", BookmarkStart.b("", 2));
                writer.WriteQualifiedAttribute("name", value);
                writer.WriteQualifiedAttribute("pid", (++i).ToString());
                DocumentProperty dp = sourceCustomDocPr.ave(key);
                PropertyType type = dp.PropertyType;
                // Int maps to i4, Bool to bool and DateTime to filetime. Int32 and Double are
                // written as lpstr text through XmlConvert, so the Double 2.5 becomes "2.5"
                // whatever the current culture. Any other PropertyType leaves the property element
                // with no value child.
                switch (type)
                {
                    case PropertyType.AsciiString:
                    case PropertyType.String:
                        writer.StartElementInNamespace("lpstr", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(EncodeXmlName(dp.Text));
                        writer.EndElement();
                        break;
                    case PropertyType.Bool:
                        writer.StartElementInNamespace("bool", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(XmlConvert.ToString(dp.Boolean));
                        writer.EndElement();
                        break;
                    case PropertyType.DateTime:
                        String tempDate = String.Empty;
                        tempDate = XmlConvert.ToString(dp.ToDateTime(), XmlDateTimeSerializationMode.Utc);
                        writer.StartElementInNamespace("filetime", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(tempDate);
                        writer.EndElement();
                        break;
                    case PropertyType.Int:
                        writer.StartElementInNamespace("i4", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(XmlConvert.ToString(dp.Integer));
                        writer.EndElement();
                        break;
                    case PropertyType.Int32:
                        writer.StartElementInNamespace("lpstr", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(XmlConvert.ToString(dp.Int32));
                        writer.EndElement();
                        break;
                    case PropertyType.Double:
                        writer.StartElementInNamespace("lpstr", namespaceMap[BookmarkStart.b("", 2)]);
                        writer.AddText(XmlConvert.ToString(dp.Double));
                        writer.EndElement();
                        break;
                }
                // Closes the property element only after its typed child, keeping the nesting
                // balanced for every case, including types the switch does not handle.
                writer.EndElement();
            }
        }
        writer.EndElement();
        writer.Flush();
        // Passes true as the third argument, as the application part does.
        archive.tjb(BookmarkStart.b("", 2), buffer, true, FileAttributes.Archive);//压缩文件
    }

    /// <summary>
    /// Returns an empty string for null or empty input. Otherwise XmlConvert.EncodeNmToken escapes
    /// each character not allowed in an XML name token as _xHHHH_, so "a b" becomes "a_x0020_b",
    /// while letters and digits pass unchanged.
    /// </summary>
    private string EncodeXmlName(string text)
    {
        string encoded;
        if (!string.IsNullOrEmpty(text))
            encoded = XmlConvert.EncodeNmToken(text);
        else
            encoded = string.Empty;
        text = encoded;
        // The replacement keyed 11 runs on the already-encoded text, so it sees the _xHHHH_
        // escapes rather than the original characters.
        text = text.Replace(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        return text;
    }

    /// <summary>
    /// Builds the application-level part: template, editing time,
    /// page/word/character/line/paragraph counts, application name, security level, manager and
    /// company. A final element holds the page-number text.
    /// </summary>
    private void WriteExtendedProperties()
    {
        MemoryStream buffer = new MemoryStream();
        //保存应用程序属性
        namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", 15)];
        BuiltinDocumentProperties docBui = document.BuiltinDocumentProperties;
        writer = CreateXmlWriter(buffer);

        writer.StartElementInNamespace("Properties", namespaceMap["xmlns"]);
        //写入vt
        writer.WriteFullAttribute("xmlns", "vt", null, namespaceMap["xmlns:vt"]);

        if (docBui != null)
        {
            //写入Template节点
            if (docBui.Template != null)
            {
                // These children are started without a namespace argument, unlike the core part,
                // which passes one for each element.
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.Template);
                writer.EndElement();
            }
            //写入Total Time节点
            if (docBui.TotalEditingTime != TimeSpan.MinValue)
            {
                // TimeSpan.MinValue means no editing time is recorded, so the element is skipped.
                writer.StartElement(BookmarkStart.b("", 15));
                // TotalMinutes is a double formatted with the current culture, so 90 seconds is
                // written as 1.5, or 1,5 under a comma-decimal culture.
                writer.AddText(docBui.TotalEditingTime.TotalMinutes.ToString());//返回当前TimeSpan结构表示的总分钟数
                writer.EndElement();
            }
            //写入Pages节点
            if (docBui.PageCount != int.MinValue)
            {
                // int.MinValue is the "not set" marker for this and every count below. Zero is a
                // real value and is written.
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.PageCount.ToString());
                writer.EndElement();
            }
            //写入Word Count节点
            if (docBui.WordCount != int.MinValue)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.WordCount.ToString());
                writer.EndElement();
            }
            //写入Charactors节点
            if (docBui.CharCount != int.MinValue)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.CharCount.ToString());
                writer.EndElement();
            }
            //写入Characters With Spaces节点
            if (docBui.CharCountWithSpace != int.MinValue)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.CharCountWithSpace.ToString());
                writer.EndElement();
            }
            //写入Application节点
            if (docBui.ApplicationName != null)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.ApplicationName);
                writer.EndElement();
            }
            //写入DocSecurity节点
            if (docBui.DocSecurity != int.MinValue)
            {
                // DocSecurity follows the same int.MinValue rule as the counts around it.
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.DocSecurity.ToString());
                writer.EndElement();
            }
            //写入Lines节点
            if (docBui.LinesCount != int.MinValue)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.LinesCount.ToString());
                writer.EndElement();
            }
            //写入Paragraphs节点
            if (docBui.ParagraphCount != int.MinValue)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.ParagraphCount.ToString());
                writer.EndElement();
            }
            //写入Manager节点
            if (docBui.Manager != null)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.Manager);
                writer.EndElement();
            }
            //写入Company节点
            if (docBui.Company != null)
            {
                writer.StartElement(BookmarkStart.b("", 15));
                writer.AddText(docBui.Company);
                writer.EndElement();
            }
            // Written whenever docBui is non-null, regardless of the other fields. Its text is
            // GetPageNumberText() followed by a fixed suffix.
            writer.StartElement(BookmarkStart.b("", 15));
            writer.AddText(GetPageNumberText() + BookmarkStart.b("", 15));
            writer.EndElement();
        }
        // If docBui was null, the part contains only the root and its vt declaration.
        writer.EndElement();
        writer.Flush();
        // Hands the flushed buffer to the archive under the part name keyed 15.
        archive.tjb(BookmarkStart.b("", 15), buffer, true, FileAttributes.Archive);
    }
    #endregion
}
