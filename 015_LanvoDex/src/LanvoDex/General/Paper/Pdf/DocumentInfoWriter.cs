/*
 * Writes one document-information description to a DocumentInfoTarget. It opens the description,
 * writes five fixed attributes, then writes the argument values as text, list and date elements in
 * a fixed order, and closes the description. The values are written as given, and only the second
 * and third dates can be left out.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Extensions;
using LanvoDex.Xmp.Database;
namespace LanvoDex.General.Paper.Pdf{
    internal class DocumentInfoWriter{
        private DocumentInfoWriter(){
        }
        public static void WriteDocumentInfo(DocumentInfoTarget target, string value1, string value2, string value3, string value4, string value5, string value6, string listValue, DateTime date1, DateTime date2, DateTime date3, string value7){
            target.BeginDescription(PdfNamedAction.b("", 7));
            target.WriteAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
            target.WriteAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
            target.WriteAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
            target.WriteAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
            target.WriteAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
            target.WriteTextElement(PdfNamedAction.b("", 7), value1);
            target.WriteTextElement(PdfNamedAction.b("", 7), value2);
            target.WriteTextElement(PdfNamedAction.b("", 7), value3);
            target.WriteTextElement(PdfNamedAction.b("", 7), value4);
            target.WriteTextElement(PdfNamedAction.b("", 7), value5);
            target.WriteTextElement(PdfNamedAction.b("", 7), value6);
            target.WriteListElement(PdfNamedAction.b("", 7), listValue);
            // date1 is always written, whatever its year, while date2 and date3 go through
            // WriteDate and may be left out.
            target.WriteDateElement(PdfNamedAction.b("", 7), date1);
            WriteDate(target, PdfNamedAction.b("", 7), date2);
            WriteDate(target, PdfNamedAction.b("", 7), date3);
            target.WriteTextElement(PdfNamedAction.b("", 7), value7);
            target.EndDescription();
        }
        private static void WriteDate(DocumentInfoTarget target, string name, DateTime date){
            // A year of 1 or less covers default(DateTime), so an unset date produces no element
            // at all.
            if (date.Year > 1){
                // The start element, its attribute, the formatted date text and the end element
                // must stay in this order to form one complete element.
                target.WriteStartElement(PdfNamedAction.b("", 17) + name);
                target.WriteAttribute(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                target.WriteString(FormatUtils.FormatDatePattern5(date));
                target.WriteEndElement();
            }
        }
    }
}
