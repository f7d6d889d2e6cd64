/*
 * Represents a subdocument object inside a document: it stores a text string, identifies itself as
 * DocumentObjectType.SubDocument, and hands itself to a visitor's VisitSubDocument during
 * traversal.
 */
using WelriTec.Documents;
using System.Drawing.Imaging;
using System.Windows.Forms;
using WelriTec.Interface;
using WelriTec.Collections;
using System.Security.Cryptography;
using WelriTec.Fields;

namespace WelriTec.Fields
{
    internal class SubDocument : ParagraphBase, IDocumentObject
    {
        private string text;

        internal SubDocument(WelriTec.Document doc, string text)
            : base(doc)
        {
            // Routing through SetText applies the same CheckNotNull check to the constructor
            // argument as to later updates.
            SetText(text);
        }

        internal string GetText()
        {
            return text;
        }

        internal void SetText(string value)
        {
            StringHelper.CheckNotNull(value, "");
            text = value;
        }

        public override WelriTec.Documents.DocumentObjectType DocumentObjectType
        {
            get
            {
                return WelriTec.Documents.DocumentObjectType.SubDocument;
            }
        }
        internal override bool Accept(DocumentVisitor2 visitor)
        {
            // The visitor's answer, passed through IsVisitContinued, decides whether traversal
            // goes on past this object.
            return IsVisitContinued(visitor.VisitSubDocument(this));
        }
        protected override void CreateLayoutInfo()
        {
        }
    }
}
