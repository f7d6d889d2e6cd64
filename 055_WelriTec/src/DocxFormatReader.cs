using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.IO;
using System.Globalization;

#if OLD_FRAMEWORK
#else
using System.Linq;
#endif
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Documents;
using WelriTec.Reporting;
using WelriTec.Interface;
using WelriTec.Drawing;
using WelriTec.Formatting;
using WelriTec.Utils;

/// <summary>
/// reading document convert from docx format
/// </summary>
internal partial class DocxFormatReader : IDisposable
{
    private void ReadDropDownList(XmlReader reader, SdtDropDownList dropDownList)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            this.SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
            return;

        string elemName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != elemName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localNameEle = reader.LocalName;
                if (localNameEle == "listItem")
                {
                    string display = reader.GetAttribute("displayText", attributeDefaults["displayText"]);
                    string itemValue = reader.GetAttribute("value", attributeDefaults["value"]);
                    SdtListItem item = new SdtListItem(display, itemValue);
                    dropDownList.ListItems.Add(item);
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    private void ReadComboBox(XmlReader reader, SdtComboBox comboBox)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            this.SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
            return;

        string elemName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != elemName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "listItem")
                {
                    string display = reader.GetAttribute("displayText", attributeDefaults["displayText"]);
                    string itemValue = reader.GetAttribute("value", attributeDefaults["value"]);
                    SdtListItem item = new SdtListItem(display, itemValue);
                    comboBox.ListItems.Add(item);
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    private void ReadDate(XmlReader reader, SdtDate date)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            this.SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
            return;

        string elemName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != elemName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string attrName = reader.LocalName;
                if (attrName == "")
                {
                    string dateFormat = reader.GetAttribute("format", attributeDefaults["format"]);
                    date.DateFormat = dateFormat;
                }
                else if (attrName == "")
                {
                    string lidStr = reader.GetAttribute("val", attributeDefaults["val"]);
                    if (!string.IsNullOrEmpty(lidStr) && this.IsValidLocaleId(lidStr))
                        date.Lid = this.ParseLocaleId(lidStr);
                }
                else if (attrName == "calendar")
                {
                    string calendarType = reader.GetAttribute("val", attributeDefaults["val"]);
                    date.CalendarType = ParseCalendarType(calendarType);
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    private CalendarType ParseCalendarType(string strType)
    {
        switch (strType)
        {
            case "gregorian":
                return CalendarType.Default;
            case "gregorianUs":
                return CalendarType.GregorianEnglish;
            case "gregorianMeFrench":
                return CalendarType.GregorianMiddleEastFrench;
            case "gregorianArabic":
                return CalendarType.GregorianArabic;
            case "gregorianXlitEnglish":
                return CalendarType.GregorianTransliteratedEnglish;
            case "gregorianXlitFrench":
                return CalendarType.GregorianTransliteratedFrench;
            case "hijri":
                return CalendarType.Hijri;
            case "hebrew":
                return CalendarType.Hebrew;
            case "saka":
                return CalendarType.Saka;
            case "japan":
                return CalendarType.Japan;
            case "korea":
                return CalendarType.Korean;
            case "taiwan":
                return CalendarType.Taiwan;
            case "thai":
                return CalendarType.Thai;
            default:
                return CalendarType.None;
        }
    }

    #region Read Package and parts

    /// <summary>
    /// read xml data from custom XML part
    /// </summary>
    /// <param name="stream"></param>
    private void ReadPackage2(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.CreateXmlReader(stream);
        ReadCustomXmlEntries(reader, this.EntryMap());
    }

    /// <summary>
    /// read xml part
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="customXMLCollection"></param>
    private void ReadCustomXmlEntries(XmlReader reader, Dictionary<string, DictionaryEntry> customXMLCollection)
    {
        this.PushNamespace(reader, "Root");
        if (reader.LocalName != "Root")
        {
            reader.ReadInnerXml();
            return;
        }
        if (reader.IsEmptyElement)
            return;

        string key = null;
        string nodeName = null;
        string val = null;
        string flag = null;
        do
        {
            reader.Read();
            key = reader.GetAttribute("ItemID");
            nodeName = reader.GetAttribute("Name");
            val = reader.GetAttribute("Value");
            if (key != null && nodeName != null && val != null)
            {
                if (nodeName.StartsWith(""))
                    nodeName = nodeName.Remove(0, 1);
                DictionaryEntry node = new DictionaryEntry(val, nodeName);
                customXMLCollection.Add(key, node);
                if (val.Equals("") && !this.Names().Contains(nodeName))
                    this.Names().Add(nodeName);
                flag = reader.GetAttribute("");
                bool isFlagSet = flag == "";
                if (isFlagSet && !this.Flags().ContainsKey(key))
                    this.Flags().Add(key, isFlagSet);
            }
        }
        while (reader.LocalName != "Root");
        this.PopNamespace();
    }

    private void ReadGlossary(OpcPackage package)
    {
        PackageFolder glossaryDoc = package.GetFolder("");
        if (glossaryDoc.GetName().ToLower(CultureInfo.InvariantCulture).Equals("") && glossaryDoc.GetParts().Count > 0)
        {
            document.GlossaryContainer = glossaryDoc;
        }
    }

    private void ReadCustomParts(OpcPackage package)
    {
        Dictionary<string, PackagePart> customXMLCollection = package.GetCustomXmlParts();
        foreach (KeyValuePair<string, PackagePart> pair in customXMLCollection)
        {
            Dictionary<string, DictionaryEntry> entries = new Dictionary<string, DictionaryEntry>();
            XmlReader reader = XmlReader.Create(pair.Value.GetStream());
            this.ReadCustomXmlEntries(reader, entries);
            //Position is  0 after read
            pair.Value.GetStream().Position = 0L;
        }

        PackageFolder folder = package.GetFolder("");
        if (folder.GetParts().ContainsKey(""))
            this.document.CustomUIPartContainer = folder;

        folder = package.GetFolder("");
        if (folder.GetFiles().Count == 0 && folder.GetParts().Count == 0 && folder.GetFolders().Count == 0)
            folder = package.GetFolder("");
        if (folder.GetName().ToLower(CultureInfo.InvariantCulture).Equals(""))
            this.document.CustomXMLContainer = folder;

        if (this.Names().Count <= 0)
            return;
        foreach (string name in this.Names())
        {
            this.ReadCustomXmlPart(package, name);
        }
    }
    #endregion

    #region reading helper

    private void PushNamespace(XmlReader reader, string name)
    {
        reader.MoveToContent();
        this.nameStack.Push(this.currentId);
        this.currentId = name;
        this.ReadNamespaceAttributes(reader);
        reader.MoveToContent();
        this.attributeDefaults = this.document.DocxNameSpace.GetAllNamespaceDic()[this.currentId];
    }

    private void PopNamespace()
    {
        this.currentId = this.nameStack.Pop();
        Dictionary<string, string> dic;
        if (string.IsNullOrEmpty(this.currentId))
            dic = null;
        else
            dic = this.document.DocxNameSpace.GetAllNamespaceDic()[this.currentId];
        this.attributeDefaults = dic;
    }
    #endregion
}
