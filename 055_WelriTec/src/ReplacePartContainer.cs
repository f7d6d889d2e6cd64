/*
 * Writes two consecutive XML elements through the shared xmlWriter, each with three attributes and
 * a few nested children. Start and end calls are paired by hand, so the nesting depends entirely
 * on their order.
 */
using System;
using System.IO.Packaging;

internal partial class ReplacePartContainer : IDisposable
{
    private void WriteElements()
    {
            // Attributes must follow this start call directly; once a child element starts, later
            // attributes go to the child.
            xmlWriter.WriteStartElement(@"", "", @"");
            xmlWriter.WriteAttributeString("", "", "");
            xmlWriter.WriteAttributeString("", "", "");
            xmlWriter.WriteAttributeString("", "", @"");

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteAttributeString("", "", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteEndElement();

             // Second element, a sibling of the first.
             xmlWriter.WriteStartElement("", "", "");
             xmlWriter.WriteAttributeString("", "", "");
             xmlWriter.WriteAttributeString("", "", "");
             xmlWriter.WriteAttributeString("", "", "");

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteAttributeString("", "", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteAttributeString("", "", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteStartElement("", "");
             xmlWriter.WriteEndElement();

             xmlWriter.WriteEndElement();
    }

}
