/*
 * Writes a structured document tag and its properties as XML through the shared writer field,
 * resolving the namespace of every element and attribute through namespaceMap.
 * WriteStructuredDocumentTag drives the path: it may write a bookmark start, opens the tag
 * element, hands the properties to WriteSdtProperties, writes any break character format, writes
 * the content through WriteBody, closes the element and then handles the matching bookmark end.
 * WriteSdtProperties calls WriteLockSettings, WriteDataBinding and WriteControlProperties, and the
 * last one dispatches on the control type to helpers such as WriteDocPartProperties. The
 * hasBookmark field is set when a bookmark start is written and is cleared at the end of each tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentExporter :IDisposable
{
    /// <summary>
    /// Convert sdt to xml
    /// </summary>
    private void WriteStructuredDocumentTag(StructureDocumentTag tag)
    {
        // The key is passed with every encoded name to BookmarkStart.DecryptString, so every call
        // in this method must use this same value.
        int key = 8;
        // Bookmarks are only handled for tags whose type is neither None nor RichText, and the
        // same test is repeated after the element closes, so a start and an end are looked up for
        // the same tags.
        if(tag.SDTProperties.SDTTypeEx != SdtType.None && tag.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            BookmarkStart bkStart = tag.GetBookmarkStart() as BookmarkStart;
            if(bkStart != null)
            {
                // hasBookmark is raised before the start is written and stays set while the
                // properties and body are written, until the last line of this method.
                hasBookmark = true;
                WriteBookmark(bkStart);
            }
        }
        // The bookmark start is written before this element opens, so it sits outside the tag
        // rather than inside it.
        writer.WriteStartElement(BookmarkStart.DecryptString("شРؒ䚔ޖܘڜ", key), namespaceMap[BookmarkStart.DecryptString("شРؒ䚔ޖܘڜ", key)]);
        WriteSdtProperties(tag.SDTProperties);
        // Break character formatting is optional and gets its own wrapping element only when
        // present.
        if(tag.BreakCharacterFormat!=null)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("ʬ̮Ʋʰʴʶ̸", key), namespaceMap[BookmarkStart.DecryptString("ʬ̮Ʋʰʴʶ̸", key)]);
            WriteCharacterFormat2(tag.BreakCharacterFormat);
            writer.WriteEndElement();
        }
        // The content is cast directly to Body, so a tag whose SDTContent is another type throws
        // InvalidCastException here.
        WriteBody((Body)tag.SDTContent);
        writer.WriteEndElement();
        // The bookmark end is processed only after the tag element is closed, mirroring the start
        // written before it.
        if(tag.SDTProperties.SDTTypeEx != SdtType.None && tag.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            BookmarkEnd bkEnd = tag.GetBookmarkEnd() as BookmarkEnd;
            if(bkEnd != null)
            {
                ProcessBookmarkEnd(bkEnd);
            }
        }
        // Cleared whether or not a bookmark was found, so the flag never carries over to the next
        // tag.
        hasBookmark = false;
    }

    /// <summary>
    /// Convert sdtPr to xml.
    /// </summary>
    private void WriteSdtProperties(SDTProperties pro)
    {
        int key = 14;
        // Character format is written first, then optional children in a fixed order: id, alias,
        // tag, placeholder flag, bibliography flag, doc part, lock, data binding and control
        // properties.
        writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
        WriteCharacterFormat2(pro.CharacterFormat);
        // An Id of zero is treated as absent and produces no element.
        if(pro.Id!=0)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)], pro.Id.ToString());
            writer.WriteEndElement();
        }
        // Null and empty aliases are both skipped, the same rule IsNullOrEmpty applies to Tag and
        // DocPart below.
        if(pro.Alias!=null && pro.Alias != string.Empty)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)], pro.Alias);
            writer.WriteEndElement();
        }
        if(!string.IsNullOrEmpty(pro.Tag))
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)], pro.Tag);
            writer.WriteEndElement();
        }
        // These flags are written as empty elements with no attributes, so their presence alone
        // carries the value.
        if(pro.IsShowingPlaceHolder)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteEndElement();
        }
        if(pro.Bibliograph)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteEndElement();
        }
        if(!string.IsNullOrEmpty(pro.DocPart))
        {
            // The doc part value goes on an attribute of an inner element nested inside an outer
            // one; both must be closed, in reverse order.
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteStartElement(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("̮ưܲžǀʂ", key), BookmarkStart.DecryptString("̮ưܲžǀʂ", key), namespaceMap[BookmarkStart.DecryptString("̮ưܲžǀʂ", key)], pro.DocPart);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // An unlocked tag writes no lock element at all.
        if(pro.LockSettings!=LockSettingsType.UnLocked)
        {
            WriteLockSettings(pro.LockSettings);
        }
        // WriteDataBinding is always called and decides for itself whether anything is written.
        WriteDataBinding(pro);
        // Tags of type None get no control properties; RichText passes this test and is handled
        // inside the switch.
        if(pro.SDTTypeEx!=SdtType.None)
        {
            WriteControlProperties(pro);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes up to three optional children; the type and category each become an element wrapping
    /// a text child, empty strings are skipped, and IsUnique becomes an empty element.
    /// </summary>
    private void WriteDocPartProperties(SdtDocPart part)
    {
        int key = 6;
        if(!string.IsNullOrEmpty(part.BuildingBlockType))
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("ĚȒʊלĞǒƔǾʼǺȎ", key), namespaceMap[BookmarkStart.DecryptString("ĚȒʊלĞǒƔǾʼǺȎ", key)]);
            writer.WriteElementString(BookmarkStart.DecryptString("ĚȒʊלĞǒƔǾʼǺȎ", key), namespaceMap[BookmarkStart.DecryptString("ĚȒʊלĞǒƔǾʼǺȎ", key)], part.BuildingBlockType);
            writer.WriteEndElement();
        }
        if(!string.IsNullOrEmpty(part.BuildingBlockCategory))
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("ĸǔĚ׌", key), namespaceMap[BookmarkStart.DecryptString("ĸǔĚ׌", key)]);
            writer.WriteElementString(BookmarkStart.DecryptString("ĸǔĚ׌", key), namespaceMap[BookmarkStart.DecryptString("ĸǔĚ׌", key)], part.BuildingBlockCategory);
            writer.WriteEndElement();
        }
        if(part.IsUnique)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("ЄњӘƊљҞӊ", key), namespaceMap[BookmarkStart.DecryptString("ЄњӘƊљҞӊ", key)]);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Convert dataBinding to xml
    /// </summary>
    private void WriteDataBinding(SDTProperties pro)
    {
        int key = 2;
        // The compatibility version decides both which namespace the binding uses and whether
        // repeating-section markers are written.
        int version = document.GetCompatibilityVersion();
        // RichText tags never get a binding element, even when DataBinding is set.
        if(pro.DataBinding != null && pro.SDTTypeEx != SdtType.RichText)
        {
            DataBindingInfo item = pro.DataBinding;
            // For example, with version 14, a None-type tag and a bound control among its owner's
            // descendants, the method returns here; the repeating-section block would have written
            // nothing anyway, since it needs version 15 or more.
            if(pro.SDTTypeEx == SdtType.None && version < 15 && ContainsBoundControl(pro.Owner))
            {
                return;
            }
            string sdt;
            // Only a None-type tag with version 15 or more takes the first namespace entry; every
            // other case takes the second.
            if(pro.SDTTypeEx == SdtType.None && version >= 15)
            {
                sdt = namespaceMap[BookmarkStart.DecryptString("Ȑ̌ʐٌԈх", key)];
            }
            else
            {
                sdt = namespaceMap[BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key)];
            }
            writer.WriteStartElement(BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), sdt);
            // Each of the three binding attributes is written only when its value is non-empty, so
            // a binding may be written with none of them.
            if(!string.IsNullOrEmpty(item.GetPrefixMappings()))
            {
                writer.WriteAttributeString(BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key),
                    namespaceMap[BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key)], item.GetPrefixMappings());
            }
            if(!string.IsNullOrEmpty(item.GetXPath()))
            {
                writer.WriteAttributeString(BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), namespaceMap[BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key)], item.GetXPath());
            }
            if(!string.IsNullOrEmpty(item.GetStoreItemId()))
            {
                writer.WriteAttributeString(BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key), namespaceMap[BookmarkStart.DecryptString("Ϩьք҂ӄٌıǦĢʠʜȠˢ΂", key)], item.GetStoreItemId());
            }
            writer.WriteEndElement();
        }
        // Repeating-section markers are independent of the binding above, and both may be written
        // on the same tag.
        if(version >= 15)
        {
            if(pro.RepeatingSection)
            {
                writer.WriteStartElement(BookmarkStart.DecryptString("ĶššȀȆ", key), namespaceMap[BookmarkStart.DecryptString("ĶššȀȆ", key)]);
                writer.WriteEndElement();
            }
            if(pro.RepeatingSectionItem)
            {
                writer.WriteStartElement(BookmarkStart.DecryptString("ĶššȀȆ", key), namespaceMap[BookmarkStart.DecryptString("ĶššȀȆ", key)]);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Writes one element per control type; Bibliography writes nothing, DatePicker leaves its
    /// element entirely to WriteDate, and any type not listed writes nothing.
    /// </summary>
    private void WriteControlProperties(SDTProperties prop)
    {
        int key = 0;
        switch(prop.SDTTypeEx)
        {
            case SdtType.RichText:
                writer.WriteStartElement(BookmarkStart.DecryptString("Ȭʦ", key), namespaceMap[BookmarkStart.DecryptString("Ȭʦ", key)]);
                // The type check means control properties that are not SdtText still get the
                // element, just without the multiline attribute.
                if(prop.ControlProperties is SdtText && (prop.ControlProperties as SdtText).IsMultiline)
                {
                    writer.WriteAttributeString(BookmarkStart.DecryptString("ʦΚټ", key), BookmarkStart.DecryptString("ʦΚټ", key), namespaceMap[BookmarkStart.DecryptString("ʦΚټ", key)], BookmarkStart.DecryptString("тҦ", key));
                }
                writer.WriteEndElement();
                break;
            case SdtType.Bibliography:
                break;
            case SdtType.Citation:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                writer.WriteEndElement();
                break;
            case SdtType.ComboBox:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                WriteComboBox(prop.ControlProperties as SdtComboBox);
                writer.WriteEndElement();
                break;
            case SdtType.DropDownList:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                WriteDropDownList(prop.ControlProperties as SdtDropDownList);
                writer.WriteEndElement();
                break;
            case SdtType.Picture:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                writer.WriteEndElement();
                break;
            // Text produces exactly the same output as RichText above.
            case SdtType.Text:
                writer.WriteStartElement(BookmarkStart.DecryptString("Ȭʦ", key), namespaceMap[BookmarkStart.DecryptString("Ȭʦ", key)]);
                if(prop.ControlProperties is SdtText && (prop.ControlProperties as SdtText).IsMultiline)
                {
                    writer.WriteAttributeString(BookmarkStart.DecryptString("ʦΚټ", key), BookmarkStart.DecryptString("ʦΚټ", key), namespaceMap[BookmarkStart.DecryptString("ʦΚټ", key)], BookmarkStart.DecryptString("тҦ", key));
                }
                writer.WriteEndElement();
                break;
            case SdtType.Equation:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                writer.WriteEndElement();
                break;
            case SdtType.DatePicker:
                WriteDate(prop.ControlProperties as SdtDate);
                break;
            case SdtType.BuildingBlockGallery:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                WriteDocPartProperties(prop.ControlProperties as SdtDocPart);
                writer.WriteEndElement();
                break;
            case SdtType.DocPartObj:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                WriteDocPartProperties(prop.ControlProperties as SdtDocPart);
                writer.WriteEndElement();
                break;
            case SdtType.Group:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                writer.WriteEndElement();
                break;
            case SdtType.CheckBox:
                writer.WriteStartElement(BookmarkStart.DecryptString("", key), namespaceMap[BookmarkStart.DecryptString("", key)]);
                WriteCheckBox(prop.ControlProperties as SdtCheckBox);
                writer.WriteEndElement();
                break;
        }
    }

    /// <summary>
    /// Convert SDTLock to xml.
    /// </summary>
    private void WriteLockSettings(LockSettingsType type)
    {
        // The lock element is always opened and closed; only the three listed states add an
        // attribute, so any other value yields an empty element, though the caller already skips
        // UnLocked.
        int key = 11;
        writer.WriteStartElement(BookmarkStart.DecryptString("Ǐɇƥۅ", key), namespaceMap[BookmarkStart.DecryptString("Ǐɇƥۅ", key)]);
        switch(type)
        {
            case LockSettingsType.ContentLocked:
                writer.WriteAttributeString(BookmarkStart.DecryptString("ƢʒˌȖ", key), BookmarkStart.DecryptString("Ǐɇƥۅ", key), namespaceMap[BookmarkStart.DecryptString("Ǐɇƥۅ", key)], BookmarkStart.DecryptString("сҵӹҁҵҩ", key));
                break;
            case LockSettingsType.SDTContentLocked:
                writer.WriteAttributeString(BookmarkStart.DecryptString("Ǐɇƥۅ", key), BookmarkStart.DecryptString("Ǐɇƥۅ", key), namespaceMap[BookmarkStart.DecryptString("Ǐɇƥۅ", key)], BookmarkStart.DecryptString("сҵӹҁҵҩ", key));
                break;
            case LockSettingsType.SDTLocked:
                writer.WriteAttributeString(BookmarkStart.DecryptString("ƢʒˌȖ", key), BookmarkStart.DecryptString("Ǐɇƥۅ", key), namespaceMap[BookmarkStart.DecryptString("Ǐɇƥۅ", key)], BookmarkStart.DecryptString("сҵӹҁҵҩ", key));
                break;
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Check the sdt has binded content.
    /// </summary>
    private bool ContainsBoundControl(DocumentObject obj)
    {
        // Searches depth first through ChildObjects and returns true at the first descendant that
        // implements IStructureDocument and has a non-null DataBinding; a null object returns
        // false.
        bool flag = false;
        if(obj==null)
        {
            return flag;
        }
        IEnumerator enumor = obj.ChildObjects.GetEnumerator();
        try
        {
            while(enumor.MoveNext())
            {
                // The parameter is reused as the loop variable, which is fine because the
                // enumerator was taken before the first overwrite.
                obj = (DocumentObject)enumor.Current;
                if(obj is IStructureDocument)
                {
                    if((obj as IStructureDocument).SDTProperties.DataBinding != null)
                    {
                        flag= true;
                        break;
                    }
                }
                // For example, if child A has no binding but its child B does, the recursion into
                // A returns true and the loop breaks; a false result lets the loop go on to A's
                // siblings.
                if(obj.ChildObjects.Count > 0)
                {
                    flag = ContainsBoundControl(obj);
                    if(flag)
                    {
                        break;
                    }
                }
            }
        }
        finally
        {
            // The enumerator is disposed when it implements IDisposable, as a foreach loop would
            // do, even if the search throws.
            IDisposable disposable = enumor as IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }
        return flag;
    }
}
