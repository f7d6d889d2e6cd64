/*
 * Reads form-field settings from XML into form field objects. Each Read method notes the local
 * name of the element the reader sits on, then walks forward until it meets a node with that same
 * local name again or reaches the end of input. For each child element it switches on the local
 * name and takes the value from its "val" attribute, in the namespace held in
 * namespaceUris["val"]. ReadFormField passes the checkBox, textInput and ddList children to the
 * matching type-specific reader, cast from item with as. LoadFormField picks which subclass to
 * create by scanning a stream for a marker element name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Xml.Schema;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Xml.Serialization;
using WelriTec.Interface;

internal partial class CombindoDicStringObjectDictionary:IDisposable
{

 /// <summary>
 /// An empty element carries no children, so the method returns at once and leaves item unchanged.
 /// </summary>
 private void ReadFormField(XmlReader reader,FormField item)
 {
  string startTagName=null;
  string helpText=null;
  string statusText=null;
  string name=null;
  Dictionary<string,int> dic=null;
  int value=-1;
  if(reader.IsEmptyElement)
   return;
  reader.MoveToContent();
  startTagName = reader.LocalName;
  reader.Read();
  SkipToElement(reader);
  // The loop stops on the first node whose local name equals the start element's name, normally
  // its end tag, so the reader is left on that tag for the caller.
  while(reader.LocalName!=startTagName && !reader.EOF)
  {
   if (reader.NodeType == XmlNodeType.Element && (name=reader.LocalName)!=null)
   {
    // The name-to-case table is built on first use and kept in KeywordTables.TokenTable066, so
    // later calls reuse it; names not in it are ignored.
    if (KeywordTables.TokenTable066==null)
    {
     dic = new Dictionary<string, int>(10);
     dic.Add("checkBox", 0);
     dic.Add("textInput", 1);
     dic.Add("ddList", 2);
     dic.Add("name", 3);
     dic.Add("enabled", 4);
     dic.Add("calcOnExit", 5);
     dic.Add("helpText", 6);
     dic.Add("statusText", 7);
     dic.Add("entryMacro", 8);
     dic.Add("exitMacro", 9);
     KeywordTables.TokenTable066=dic;
    }
    if(KeywordTables.TokenTable066.TryGetValue(name,out value))
    {
     switch(value)
     {
      case 0://checkBox
       ReadCheckBoxField(reader,item as CheckBoxFormField);
       break;
      case 1://textInput
       ReadTextField(reader,item as TextFormField);
       break;
      case 2://ddList
       ReadDropDownField(reader,item as DropDownFormField);
       break;
      case 3://name
       // Name, MacroOnStart and MacroOnEnd take the attribute as read, so a missing attribute sets
       // them to null, while Help and StatusBarHelp are only assigned when the attribute is
       // present.
       item.Name=reader.GetAttribute("val",namespaceUris["val"]);
       break;
      case 4://enabled
       item.Enabled=ReadToggleValue(reader);
       break;
      case 5://calcOnExit
       item.CalculateOnExit=ReadToggleValue(reader);
       break;
      case 6://helpText
       helpText=reader.GetAttribute("val",namespaceUris["val"]);
       if(helpText!=null)
        item.Help=helpText;
       break;
      case 7://statusText
       statusText=reader.GetAttribute("val",namespaceUris["val"]);
       if(statusText!=null)
        item.StatusBarHelp=statusText;
       break;
      case 8://entryMacro
       item.MacroOnStart=reader.GetAttribute("val",namespaceUris["val"]);
       break;
      case 9://exitMacro
       item.MacroOnEnd=reader.GetAttribute("val",namespaceUris["val"]);
       break;
     }
    }
   }
   // Each pass moves past the current node and then calls SkipToElement before the loop condition
   // is tested again.
   reader.Read();
   SkipToElement(reader);
  }
 }
 private void ReadDropDownField(XmlReader reader,DropDownFormField item)
 {
  string startTagName=null;
  string tmp=null;
  string name=null;
  int _temp=0;
  if(reader.IsEmptyElement)
   return;
  reader.MoveToContent();
  startTagName = reader.LocalName;
  reader.Read();
  SkipToElement(reader);
  while(reader.LocalName!=startTagName && !reader.EOF)
  {
   if (reader.NodeType == XmlNodeType.Element && (name=reader.LocalName)!=null)
   {
    switch(name)
    {
     case "listEntry":
      tmp=reader.GetAttribute("val",namespaceUris["val"]);
      item.DropDownItems.Add(tmp);
      break;
     case "result":
      // int.Parse throws if the attribute is missing or not an integer, which aborts the rest of
      // the list.
      _temp=int.Parse(reader.GetAttribute("val",namespaceUris["val"]));
      item.DropDownSelectedIndex=_temp;
      break;
     case "default":
      _temp=int.Parse(reader.GetAttribute("val",namespaceUris["val"]));
      item.DefaultDropDownValue=_temp;
      break;
    }
   }
   reader.Read();
   SkipToElement(reader);
  }
 }
 private void ReadTextField(XmlReader reader,TextFormField item)
 {
  string startTagName=null;
  string tmp=null;
  string format=null;
  string name=null;
  if(reader.IsEmptyElement)
   return;
  reader.MoveToContent();
  startTagName = reader.LocalName;
  reader.Read();
  SkipToElement(reader);
  while(reader.LocalName!=startTagName && !reader.EOF)
  {
   if (reader.NodeType == XmlNodeType.Element && (name=reader.LocalName)!=null)
   {
    switch(name)
    {
     case "type":
      tmp=reader.GetAttribute("val",namespaceUris["val"]);
      item.TextFieldType=ParseTextFieldType(tmp);
      break;
     case "default":
      item.DefaultText=reader.GetAttribute("val",namespaceUris["val"]);
      break;
     case "maxLength":
      item.MaximumLength=int.Parse(reader.GetAttribute("val",namespaceUris["val"]));
      break;
     // How the format value is read depends on TextFieldType at that moment, so a "type" child
     // that appears after "format" does not change how the format was applied.
     case "format":
      format=reader.GetAttribute("val",namespaceUris["val"]);
      if(item.TextFieldType!=TextFormFieldType.RegularText)
       item.StringFormat=format;
      else
       item.TextFormat=ParseTextFormat(format);
      break;
    }
   }
   reader.Read();
   SkipToElement(reader);
  }
 }
 /// <summary>
 /// Maps a text case name to TextFormat, for example "FirstCap" gives FirstCapital; null and
 /// unknown names give None.
 /// </summary>
 private TextFormat ParseTextFormat(string value)
 {
  if(value==null)
   return TextFormat.None;
   switch(value)
   {
    case "Lowercase":
     return TextFormat.Lowercase;
    case "Titlecase":
     return TextFormat.Titlecase;
    case "FirstCap":
     return TextFormat.FirstCapital;
    case "Uppercase":
     return TextFormat.Uppercase;
   }
   return TextFormat.None;
 }
  /// <summary>
  /// Any unlisted value, including null, falls through to RegularText.
  /// </summary>
  private TextFormFieldType ParseTextFieldType(string value)
 {
  switch(value)
  {
   case "currentDate":
    return TextFormFieldType.CurrentDate;
   case "currentTime":
    return TextFormFieldType.CurrentTime;
   case "calculated":
    return TextFormFieldType.Calculation;
   case "number":
    return TextFormFieldType.NumberText;
   case "date":
    return TextFormFieldType.DateText;
  }
  return TextFormFieldType.RegularText;
 }
 private void ReadCheckBoxField(XmlReader reader,CheckBoxFormField item)
 {
  string startTagName=null;
  bool sizeAuto=false;
  string name=null;
  CheckBoxFormField cb=null;
  if(reader.IsEmptyElement)
   return;
  reader.MoveToContent();
  startTagName = reader.LocalName;
  reader.Read();
  SkipToElement(reader);
  while(reader.LocalName!=startTagName && !reader.EOF)
  {
   if (reader.NodeType == XmlNodeType.Element && (name=reader.LocalName)!=null)
   {
    switch(name)
    {
     // SizeType is set by whichever of sizeAuto or size appears last, since both assign it.
     case "sizeAuto":
      sizeAuto=ReadToggleValue(reader);
      cb=item;
      if(sizeAuto)
       cb.SizeType=CheckBoxSizeType.Automatically;
      else
       cb.SizeType=CheckBoxSizeType.Exactly;
      break;
     case "default":
      item.DefaultCheckBoxValue=ReadToggleValue(reader);
      break;
     case "checked":
      item.Checked=ReadToggleValue(reader);
      break;
     case "size":
      // The stored size is halved with integer division, so a val of "21" gives a CheckBoxSize of
      // 10.
      item.CheckBoxSize=int.Parse(reader.GetAttribute("val",namespaceUris["val"]))/2;
      item.SizeType=CheckBoxSizeType.Exactly;
      break;
    }
   }
   reader.Read();
   SkipToElement(reader);
  }
 }
 /// <summary>
 /// Rewinds the stream and reads nodes until one is named FORMCHECKBOX, FORMDROPDOWN or FORMTEXT,
 /// returning a new field of that kind for the document; if none is found it returns a
 /// TextFormField.
 /// </summary>
 private FormField LoadFormField(Stream ms)
 {
  XmlReader reader=null;
  string name=null;
  ms.Position = 0;
  reader =XmlReaderFactory.GenarateXmlReader(ms);
   while(reader.Read())
   {
    name = reader.LocalName;
    if (name == "FORMCHECKBOX")
     return new CheckBoxFormField(document);
    else if (name == "FORMDROPDOWN")
     return new DropDownFormField(document);
    else if (name == "FORMTEXT")
     return new TextFormField(document);
   }
   return new TextFormField(document);
  }
  /// <summary>
  /// Returns true only when the type of CurrentField() is a checkbox, text input or drop-down form
  /// field.
  /// </summary>
  private bool IsFormField()
  {
   FieldType type=CurrentField().Type;
   switch(type)
   {
    case FieldType.FieldFormCheckBox:
     return true;
    case FieldType.FieldFormTextInput:
    case FieldType.FieldFormDropDown: 
     return true;
   }
   return false;
  }
}
