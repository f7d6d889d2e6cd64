/*
 * Copies one stored package entry into the compound file, and writes the WordprocessingML compat
 * element of the settings XML. WritePackageParts reads from msg.DocxPackage and writes through
 * compoundFile. WriteCompatSettings writes through xmlWriter. It first emits flag elements driven
 * by msg.Settings and msg.DOP. It then copies the stored fragments in msg.DocxPropsCompat2010
 * unchanged. Last, it adds default compatSetting entries only when those fragments did not already
 * supply them.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Copies the stored package entry into the compound file.
    /// </summary>
    private void WritePackageParts()
    {
        DirectoryNode phs = null;
        // Without a package there is nothing to copy, so the method returns before touching
        // compoundFile.
        if (msg.DocxPackage != null)
        {
            phs = msg.DocxPackage.ikm("word/mongo.bin");
        }
        else
        {
            return;
        }
        // The entry must carry a link keyed "mwb"; when it does not, the method returns and writes
        // nothing.
        if (!phs.Links().ContainsKey("mwb"))
        {
            return;
        }
        LinkEntry hpsFlush = phs.Links()["mwb"];

        // The link's lye() result is stored under the same name "mwb" with the Archive attribute.
        compoundFile.llx("mwb", hpsFlush.lye(), false, FileAttributes.Archive);
    }


    /// <summary>
    ///Write all properties from Compat set in WelriTec.Document
    /// </summary>
    private void WriteCompatSettings()
    {
        int i;
        List<string> list;
        int count;
        System.Xml.XmlReader complexRdr;
        // Every child below is written between this start tag and the WriteEndElement at the end
        // of the method. Any early return added in between would leave compat open in the output.
        xmlWriter.WriteStartElement("compat", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // The test is negated, so spaceForUL is written when the DontMakeSpaceForUL option is not
        // set.
        if (!msg.Settings.lvs().lvv(CompatibilityOptions.DontMakeSpaceForUL))
        {
            xmlWriter.WriteStartElement("spaceForUL", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement();
        }
        if (msg.Settings.lvs().lvv(CompatibilityOptions.AllowSpaceOfSameStyleInTable))
        {
            xmlWriter.WriteStartElement("useWord2002TableStyleRules", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //allowSpaceOfSameStyleInTable
        }
        // These DOP flags are written when the chained value is false, the same inverted pattern
        // used for spaceForUL.
        if (!msg.DOP.rbu().rdg().rnu().rpc())
        {
            xmlWriter.WriteStartElement("printBodyTextBeforeHeader", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //printBodyTextBeforeHeader
        }
        if (!msg.DOP.rbu().rdg().rnu().ros())
        {
            xmlWriter.WriteStartElement("truncateFontHeightsLikeWP6", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //truncateFontHeightsLikeWP6
        }
        if (!msg.DOP.rbw().rgt().rmr())
        {
            xmlWriter.WriteStartElement("useWord2002TableStyleRules", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //useWord2002TableStyleRules
        }
        // Unlike the checks just above, growAutofit is written when the flag is true.
        if (msg.DOP.rbw().rgt().rmp())
        {
            xmlWriter.WriteStartElement("growAutofit", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //growAutofit
        }
        if (msg.Settings.lvs().lvv(CompatibilityOptions.DontUseIndentAsNumberingTabStop))
        {
            xmlWriter.WriteStartElement("doNotUseIndentAsNumberingTabStop", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement(); //doNotUseIndentAsNumberingTabStop
        }

        //保留从word2010中得来的信息不作处理
        list = new List<string>();
        // Each stored fragment is parsed by CreateXmlReader, moved to its first content node and
        // copied unchanged with WriteNode. Its false argument tells WriteNode not to add default
        // attributes.
        for (i = 0, count = msg.DocxPropsCompat2010.Count; i < count; i++)
        {
            complexRdr = CreateXmlReader(msg.DocxPropsCompat2010[i]);
            complexRdr.MoveToContent();
            if (complexRdr.LocalName == "")
            {
                continue;
            }
            // The name of each preserved compatSetting is recorded so the defaults below do not
            // write the same setting a second time.
            if (complexRdr.LocalName == "compatSetting")
            {
                string attrName = complexRdr.GetAttribute("name", "http://schemas.microsoft.com/office/word");
                list.Add(attrName);
            }
            xmlWriter.WriteNode(complexRdr, false);
        }
        // For example, if a stored fragment is a compatSetting named compatibilityMode, this block
        // is skipped. Otherwise a compatSetting is written whose val comes from
        // GetCompatibilityLevel.
        if (list.Contains("compatibilityMode") == false)
        {
            xmlWriter.WriteStartElement("compatSetting", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "name", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "compatibilityMode");
            xmlWriter.WriteAttributeString("w", "uri", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.microsoft.com/office/word");
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", GetCompatibilityLevel());
            xmlWriter.WriteEndElement();  //compatSetting
        }
        if (list.Contains("") == false)
        {
            xmlWriter.WriteStartElement("compatSetting", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "name", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteAttributeString("w", "uri", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.microsoft.com/office/word");
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteEndElement();  //compatSetting
        }
        if (list.Contains("") == false)
        {
            xmlWriter.WriteStartElement("compatSetting", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "name", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteAttributeString("w", "uri", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.microsoft.com/office/word");
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteEndElement();  //compatSetting
        }
        if (list.Contains("") == false)
        {
            xmlWriter.WriteStartElement("compatSetting", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "name", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteAttributeString("w", "uri", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.microsoft.com/office/word");
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
            xmlWriter.WriteEndElement();  //compatSetting
        }

        // The collected names are needed only for the duplicate checks above, so the list is
        // released before compat is closed.
        list.Clear();
        list = null;
        // Closes the compat element opened at the start of the method.
        xmlWriter.WriteEndElement(); //compat
    }
}
