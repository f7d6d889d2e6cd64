// A form field of a loaded document: the field dictionary as read from the file and the cross table it resolves
// through. Held by no folder; written from its callers: the loaded form (PdfFormWidget: import/export of values,
// GetFieldValue, Dictionary, CrossTable), its field collection (PdfFormFieldWidgetCollection: GetValue(dictionary,
// crossTable, key, inheritable) for /FT and /Ff, the constructors (dictionary, crossTable)), the page (fields drawn
// when flattened) and the field kinds built on it (PdfStateFieldWidget, PdfChoiceWidgetFieldWidget, ... : Kids,
// Changed, Flags, DefaultIndex, Bounds, Page, Draw, BeginSave, GetWidgetDictionary).
using System;
using System.Drawing;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    public abstract class PdfFieldWidget : PdfField
    {
        private readonly PdfCrossTable crossTable;
        private bool changed;
        private int defaultIndex;
        private PdfFormWidget formWidget;

        /// <summary>Raised with the new name before the field is renamed (the form's collection refuses a name in use).</summary>
        internal event Action<string> BeforeNameChanges;

        internal PdfFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }
            if (crossTable == null)
            {
                throw new ArgumentNullException("crossTable");
            }
            this.Dictionary = dictionary;
            this.crossTable = crossTable;
        }

        internal PdfCrossTable CrossTable
        {
            get { return this.crossTable; }
        }

        /// <summary>The partial name (/T), looked up through the parent fields.</summary>
        public override string Name
        {
            get
            {
                PdfString name = GetValue(this.Dictionary, this.crossTable, "T", false) as PdfString;
                return name == null ? null : name.Value;
            }
        }

        /// <summary>The fully qualified field name: the partial names of the field and its parents joined by '.'.</summary>
        internal string ActualFieldName
        {
            get
            {
                string name = null;
                PdfDictionary current = this.Dictionary;
                while (current != null)
                {
                    PdfString partial = this.crossTable.ResolveObject(current["T"]) as PdfString;
                    if (partial != null)
                    {
                        name = name == null ? partial.Value : partial.Value + "." + name;
                    }
                    current = this.crossTable.ResolveObject(current["Parent"]) as PdfDictionary;
                }
                return name;
            }
        }

        /// <summary>A loaded field knows its fully qualified name from the parent chain.</summary>
        internal override string ake()
        {
            string name = this.ActualFieldName;
            return name == null ? "" : name;
        }

        /// <summary>The loaded form the field belongs to.</summary>
        internal PdfFormWidget FormWidget
        {
            get { return this.formWidget; }
            set
            {
                this.formWidget = value;
                this.SetForm(value);
            }
        }

        protected override void OnNameChanging(string name)
        {
            if (this.BeforeNameChanges != null)
            {
                this.BeforeNameChanges(name);
            }
        }

        /// <summary>The widgets of the field (/Kids), or null when the field is its own widget.</summary>
        internal PdfArray Kids
        {
            get { return this.crossTable.ResolveObject(this.Dictionary["Kids"]) as PdfArray; }
        }

        /// <summary>Set when a value of the field changed, so its appearance is rebuilt at save.</summary>
        internal bool Changed
        {
            get { return this.changed; }
            set { this.changed = value; }
        }

        internal FieldFlags Flags
        {
            get
            {
                PdfNumber flags = GetValue(this.Dictionary, this.crossTable, "Ff", true) as PdfNumber;
                return flags == null ? 0 : (FieldFlags)flags.IntValue;
            }
            set
            {
                this.Dictionary.SetNumber("Ff", (int)value);
                this.changed = true;
            }
        }

        public override bool ReadOnly
        {
            get { return (this.Flags & FieldFlags.ReadOnly) != 0; }
            set { this.Flags = value ? this.Flags | FieldFlags.ReadOnly : this.Flags & ~FieldFlags.ReadOnly; }
        }

        /// <summary>Whether the field's value is exported with the form data (field flag NoExport clear).</summary>
        public bool Export
        {
            get { return (this.Flags & FieldFlags.NoExport) == 0; }
            set { this.Flags = value ? this.Flags & ~FieldFlags.NoExport : this.Flags | FieldFlags.NoExport; }
        }

        /// <summary>When set, the form drops the field's additional actions (/AA: format scripts) at save.</summary>
        public bool DisableAutoFormat { get; set; }

        /// <summary>The widget the field's own value is shown in (the first one).</summary>
        internal int DefaultIndex
        {
            get { return this.defaultIndex; }
            set { this.defaultIndex = value; }
        }

        /// <summary>The page the field's (first) widget is on: its /P entry, or the page listing it in /Annots.</summary>
        public override PdfPageBase Page
        {
            get
            {
                PdfPageBase page = base.Page;
                if (page == null)
                {
                    page = this.FindPage(GetWidgetDictionary(this.Dictionary, this.crossTable));
                    base.Page = page;
                }
                return page;
            }
        }

        /// <summary>The bounds of the field's (first) widget in page coordinates from the top left corner.</summary>
        public RectangleF Bounds
        {
            get { return this.GetBounds(GetWidgetDictionary(this.Dictionary, this.crossTable), this.Page); }
        }

        /// <summary>Draws the field into the page content when the form is flattened; each kind draws its appearance.</summary>
        internal override void Draw()
        {
        }

        /// <summary>Brings the field's entries up to date before the document is saved.</summary>
        internal virtual void BeginSave()
        {
        }

        internal override void Save()
        {
            this.BeginSave();
        }

        /// <summary>
        /// Sets the field's value from imported form data (FDF / XFDF / XML: PdfFormWidget.ImportData): the value
        /// entry (/V) as text; the check box, radio button and choice fields select by the value instead.
        /// </summary>
        internal virtual void SetValue(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (this.ReadOnly)
            {
                return;
            }
            this.Dictionary.SetString("V", value);
            this.changed = true;
        }

        /// <summary>A copy of the field for another page (the field collection's import of a loaded field).</summary>
        internal PdfFieldWidget Clone(PdfPageBase page)
        {
            PdfFieldWidget field = (PdfFieldWidget)this.MemberwiseClone();
            field.Dictionary = new PdfDictionary(this.Dictionary);
            field.Page = page;
            return field;
        }

        /// <summary>
        /// Before the field is copied to another page (PdfFieldCollection.ConvertField): each entry of /Kids in the
        /// field dictionary becomes a reference holder, the form the page's /Annots entries are matched against.
        /// </summary>
        internal void ConvertKidsToKidItems(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            PdfArray kids = crossTable.ResolveObject(dictionary["Kids"]) as PdfArray;
            if (kids == null)
            {
                return;
            }
            for (int i = 0; i < kids.Count; i++)
            {
                PdfObject kid = kids[i];
                if (kid == null || kid is PdfReferenceHolder)
                {
                    continue;
                }
                IndirectReference reference = kid as IndirectReference;
                PdfReferenceHolder holder = reference != null ? new PdfReferenceHolder(reference, crossTable) : new PdfReferenceHolder(kid);
                kids.RemoveAt(i);
                kids.Insert(i, holder);
            }
        }

        /// <summary>
        /// A field entry; inheritable entries (/FT, /Ff, /V, /DV, /DA, /Q, ...) are looked up through /Parent.
        /// </summary>
        internal static PdfObject GetValue(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            PdfDictionary current = dictionary;
            while (current != null)
            {
                if (current.ContainsKey(key))
                {
                    return crossTable.ResolveObject(current[key]);
                }
                if (!inheritable && current != dictionary)
                {
                    break;
                }
                current = inheritable && current.ContainsKey("Parent") ? crossTable.ResolveObject(current["Parent"]) as PdfDictionary : null;
            }
            return null;
        }

        internal static PdfObject GetInheritableValue(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            return GetValue(dictionary, crossTable, key, inheritable);
        }

        internal static PdfObject GetInheritableAttribute(PdfDictionary dictionary, PdfCrossTable crossTable, string key)
        {
            return GetValue(dictionary, crossTable, key, true);
        }

        internal static PdfObject GetFieldValue(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            return GetValue(dictionary, crossTable, key, inheritable);
        }

        /// <summary>The widget annotation of a field: its first kid, or the field itself (merged field and widget).</summary>
        internal static PdfDictionary GetWidgetDictionary(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            PdfArray kids = crossTable.ResolveObject(dictionary["Kids"]) as PdfArray;
            if (kids != null && kids.Count > 0)
            {
                PdfDictionary widget = crossTable.ResolveObject(kids.GetElement(0)) as PdfDictionary;
                if (widget != null)
                {
                    return widget;
                }
            }
            return dictionary;
        }

        internal static PdfDictionary GetDictionary(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            return GetWidgetDictionary(dictionary, crossTable);
        }

        internal PdfDictionary GetWidgetAnnotation(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            return GetWidgetDictionary(dictionary, crossTable);
        }

        internal PdfPageBase FindPage(PdfDictionary widget)
        {
            PdfDocumentBase document = this.crossTable.GetDocument();
            if (document == null || widget == null)
            {
                return null;
            }
            PdfDictionary pageDictionary = this.crossTable.ResolveObject(widget["P"]) as PdfDictionary;
            PdfPageCollection pages = document.Pages;
            for (int i = 0; i < pages.Count; i++)
            {
                PdfPageBase page = pages[i];
                if (pageDictionary != null)
                {
                    if (page.Dictionary == pageDictionary)
                    {
                        return page;
                    }
                    continue;
                }
                PdfArray annotations = this.crossTable.ResolveObject(page.Dictionary["Annots"]) as PdfArray;
                if (annotations == null)
                {
                    continue;
                }
                for (int j = 0; j < annotations.Count; j++)
                {
                    if (this.crossTable.ResolveObject(annotations.GetElement(j)) == widget)
                    {
                        return page;
                    }
                }
            }
            return null;
        }

        /// <summary>A widget's /Rect, turned to the top-left origin of the page the canvas draws in.</summary>
        internal RectangleF GetBounds(PdfDictionary widget, PdfPageBase page)
        {
            PdfArray rect = this.crossTable.ResolveObject(widget["Rect"]) as PdfArray;
            if (rect == null || rect.Count < 4)
            {
                return RectangleF.Empty;
            }
            float x1 = this.Number(rect.GetElement(0));
            float y1 = this.Number(rect.GetElement(1));
            float x2 = this.Number(rect.GetElement(2));
            float y2 = this.Number(rect.GetElement(3));
            float left = Math.Min(x1, x2);
            float top = Math.Max(y1, y2);
            float height = page != null ? page.Size.Height : top;
            return new RectangleF(left, height - top, Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }

        /// <summary>
        /// The widget that carries the field's state (/AS) for the form's export of a button without /V: the field
        /// itself when it has /AS, else the kid whose state is on, else its first widget.
        /// </summary>
        internal PdfDictionary GetTrueField(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            if (dictionary.ContainsKey("AS"))
            {
                return dictionary;
            }
            PdfArray kids = crossTable.ResolveObject(dictionary["Kids"]) as PdfArray;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfDictionary kid = crossTable.ResolveObject(kids.GetElement(i)) as PdfDictionary;
                    PdfName state = kid == null ? null : crossTable.ResolveObject(kid["AS"]) as PdfName;
                    if (state != null && state.Value != "Off")
                    {
                        return kid;
                    }
                }
            }
            return GetWidgetDictionary(dictionary, crossTable);
        }

        /// <summary>The number of the FDF object the field was written as by the last FDF export (0: not written).</summary>
        internal int ObjectID { get; private set; }

        /// <summary>
        /// Writes the field as one object of an FDF file (PdfFormWidget.ExportDataFDF): its name and value, numbered
        /// with the next object number, which the form then lists in the /Fields array of the FDF dictionary.
        /// </summary>
        internal void WriteFdfObject(System.IO.Stream stream, ref int objectNumber)
        {
            string value = this.GetExportValue();
            if (value == null)
            {
                this.ObjectID = 0;
                return;
            }
            PdfObject raw = GetValue(this.Dictionary, this.crossTable, "V", true);
            string text = raw is PdfName ? "/" + value : "(" + EscapeFdf(value) + ")";
            this.ObjectID = objectNumber;
            string body = string.Format("{0} 0 obj<</T({1})/V{2}>>\r\nendobj\r\n", objectNumber, EscapeFdf(this.Name), text);
            byte[] data = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(body);
            stream.Write(data, 0, data.Length);
            objectNumber++;
        }

        /// <summary>
        /// Writes the field for the form's XML export (PdfFormWidget.ExportDataXFDF(stream)): one element per part of
        /// the field name holding the value as text, the shape the XML import (ExportXfdfLoop) reads back.
        /// </summary>
        internal void GetFieldXml(System.Xml.XmlTextWriter writer)
        {
            string value = this.GetExportValue();
            if (value == null || string.IsNullOrEmpty(this.Name))
            {
                return;
            }
            string[] parts = this.Name.Split('.');
            foreach (string part in parts)
            {
                writer.WriteStartElement(part);
            }
            writer.WriteString(value);
            for (int i = 0; i < parts.Length; i++)
            {
                writer.WriteEndElement();
            }
        }

        // The value as exported: /V (text, name or the first of several choices), else a button's on state.
        private string GetExportValue()
        {
            PdfObject value = GetValue(this.Dictionary, this.crossTable, "V", true);
            PdfArray array = value as PdfArray;
            if (array != null)
            {
                value = array.Count > 0 ? this.crossTable.ResolveObject(array.GetElement(0)) : null;
            }
            if (value is PdfString)
            {
                return ((PdfString)value).Value;
            }
            if (value is PdfName)
            {
                return ((PdfName)value).Value;
            }
            PdfName state = this.crossTable.ResolveObject(this.GetTrueField(this.Dictionary, this.crossTable)["AS"]) as PdfName;
            return state == null ? null : state.Value;
        }

        private static string EscapeFdf(string text)
        {
            return text == null ? string.Empty : text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }

        private float Number(PdfObject value)
        {
            PdfNumber number = this.crossTable.ResolveObject(value) as PdfNumber;
            return number == null ? 0f : number.FloatValue();
        }
    }
}
