/*
 * Turns markup text into a tree of ClipElement nodes under an XmlDocumentModel, and splits
 * delimited key-value strings into a Hashtable. ParseXml reads node by node with an XmlTextReader
 * and keeps a stack whose top is the element that receives new children. Element nodes are
 * attached to the top and, unless self-closing, pushed, and a matching end tag pops them again.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
internal static class TextParser
{
  /// <summary>
  /// Entries that split into fewer than two parts are skipped, parts after the second are dropped,
  /// and a key seen twice keeps its last value because the old entry is removed before the add.
  /// </summary>
  public static void ParseKeyValues(ref Hashtable table, string text)
  {
    string key = string.Empty;
    string value = string.Empty;
    string[] entries = text.Split(new string[4]
    {
      "Ñ럁툃뙅駇"[2].ToString(),
      "Ñ럁툃뙅駇"[2].ToString(),
      "Ñ럁툃뙅駇"[2].ToString(),
      "Ñ럁툃뙅駇"[2].ToString()
    }, StringSplitOptions.RemoveEmptyEntries);
    for (int index = 0; index < entries.Length; ++index)
    {
      string entry = entries[index];
      string[] parts = entry.Split(new string[1]
      {
        "Ñ럁툃뙅駇"[7].ToString()
      }, StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length < 2)
        continue;
      key = parts[0].Trim();
      value = parts[1].Trim();
      if (table.ContainsKey(key))
        table.Remove(key);
      table.Add(key, value);
    }
  }

  public static XmlDocumentModel ParseXml(string text)
  {
    XmlDocumentModel document = new XmlDocumentModel();
    XmlDocumentModel result;
    text = text.Replace("Ñ럁툃뙅駇"[1].ToString(), "Ñ럁툃뙅駇"[1].ToString());
    try
    {
      // The root has no parent and starts the stack, so top-level elements attach to it.
      ClipElement root = new ClipElement("Ñ럁툃뙅駇"[1].ToString(), new Hashtable(), null);
      document.kvz = root;
      text = text.Substring(text.IndexOf("Ñ럁툃뙅駇"[1].ToString()), text.Length - text.IndexOf("Ñ럁툃뙅駇"[1].ToString()));
      XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(text));
      // With no resolver, the reader does not fetch external DTDs or entities.
      xmlTextReader.XmlResolver = null;
      Stack stack = new Stack();
      stack.Push(root);
      while (xmlTextReader.Read())
      {
        Hashtable attributes = new Hashtable();
        if (xmlTextReader.HasAttributes)
        {
          string keyValues = string.Empty;
          for (int index = 0; index < xmlTextReader.AttributeCount; ++index)
          {
            xmlTextReader.MoveToAttribute(index);
            if (xmlTextReader.Name == "Ñ럁툃뙅駇"[1].ToString())
              attributes.Add("Ñ럁툃뙅駇"[1].ToString(), xmlTextReader.Value);
            else if (xmlTextReader.Name == "Ñ럁툃뙅駇"[1].ToString())
              keyValues = xmlTextReader.GetAttribute("Ñ럁툃뙅駇"[1].ToString());
            else
              attributes.Add(xmlTextReader.Name, xmlTextReader.Value);
          }
          if (!string.IsNullOrEmpty(keyValues))
            ParseKeyValues(ref attributes, keyValues);
          xmlTextReader.MoveToElement();
        }
        if (xmlTextReader.NodeType == XmlNodeType.Text || xmlTextReader.NodeType == XmlNodeType.Whitespace || xmlTextReader.NodeType == XmlNodeType.CDATA)
        {
          ClipElement textElement = new ClipElement("Ñ럁툃뙅駇"[1].ToString(), attributes, (ClipElement) stack.Peek(), ((ClipElement) stack.Peek()).hye.Count);
          textElement.hyg = xmlTextReader.Value;
          if (xmlTextReader.Name != null && !xmlTextReader.Name.Equals("Ñ럁툃뙅駇"[1].ToString()) && stack.Peek() != null)
            ((ClipElement) stack.Peek()).hye.Add(((ClipElement) stack.Peek()).hye.Count, textElement);
        }
        if (xmlTextReader.NodeType == XmlNodeType.Element)
        {
          ClipElement element;
          string name = xmlTextReader.Name;
          if (name == "Ñ럁툃뙅駇"[1].ToString())
            element = new XmlSimpleElement(xmlTextReader.LocalName, attributes, (ClipElement) stack.Peek());
          else
            element = new ClipElement(xmlTextReader.LocalName, attributes, (ClipElement) stack.Peek(), ((ClipElement) stack.Peek()).hye.Count);
          ((ClipElement) stack.Peek()).hye.Add(((ClipElement) stack.Peek()).hye.Count, element);
          // A self-closing element produces no EndElement node, so pushing it would leave it on
          // the stack for good.
          if (!xmlTextReader.IsEmptyElement)
            stack.Push(element);
        }
        // If the closing tag's name differs from the top element's hyf, the stack is left
        // unchanged.
        if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name == ((ClipElement) stack.Peek()).hyf)
          stack.Pop();
      }
      result = document;
    }
    catch (Exception)
    {
      // Any exception, including malformed markup or a failed Substring, ends the parse and
      // returns the tree built so far instead of throwing.
      result = document;
    }
    return result;
  }
}
