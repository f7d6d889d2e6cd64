// An annotation of a loaded page: the annotation dictionary as read from the file and the cross table it resolves
// through. Held by no folder; written from its callers: the page's annotation collection (024
// PdfAnnotationWidgetCollection: GetLiteralDictionary(dictionary, crossTable, key, inheritable), Text, the kinds it
// builds from the /Subtype) and the annotation kinds built on it (062 PdfStyledAnnotationWidget and the 024 link,
// text, free text and stamp widgets: the (dictionary, crossTable) constructor, Dictionary, CrossTable, PageWidget,
// Changed, GetBounds, GetWidgetDictionary, ObtainNumber/Dereference/GetProperty). It is the loaded counterpart of
// PdfAnnotation, as PdfFieldWidget is of PdfField.
using System.Drawing;

namespace LanvoDex.Annotations
{
    public abstract class PdfAnnotationWidget : PdfAnnotation
    {
        private PdfCrossTable crossTable;
        private PdfPageBase pageWidget;
        private bool changed;

        internal PdfAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable, RectangleF.Empty)
        {
            if (dictionary == null)
            {
                throw new System.ArgumentNullException("dictionary");
            }
            if (crossTable == null)
            {
                throw new System.ArgumentNullException("crossTable");
            }
            this.Dictionary = dictionary;
            this.crossTable = crossTable;
        }

        internal PdfCrossTable CrossTable
        {
            get { return this.crossTable; }
            set { this.crossTable = value; }
        }

        /// <summary>Raised with the new text before the annotation's text changes (the page's annotation collection
        /// refuses a text another annotation of the page has: PdfAnnotationWidgetCollection.OnBeforeNameChanges).</summary>
        internal event System.Action<string> BeforeNameChanges;

        /// <summary>The annotation's text; a change is announced to the collection first.</summary>
        internal new string Text
        {
            get { return base.Text; }
            set
            {
                if (value != base.Text && this.BeforeNameChanges != null)
                {
                    this.BeforeNameChanges(value);
                }
                base.Text = value;
            }
        }

        /// <summary>Set when the annotation's dictionary was changed through the widget.</summary>
        internal bool Changed
        {
            get { return this.changed; }
            set
            {
                this.changed = value;
                if (value)
                {
                    this.Dictionary.MarkChanged();
                }
            }
        }

        /// <summary>
        /// The loaded page the annotation stands on: the page whose dictionary its /P entry names.
        /// </summary>
        internal PdfPageBase PageWidget
        {
            get
            {
                if (this.pageWidget == null)
                {
                    this.pageWidget = this.FindPage();
                }
                return this.pageWidget;
            }
            set { this.pageWidget = value; }
        }

        private PdfPageBase FindPage()
        {
            PdfDictionary pageDictionary = this.crossTable.ResolveObject(this.Dictionary["P"]) as PdfDictionary;
            PdfDocumentBase document = this.crossTable.Document;
            if (pageDictionary == null || document == null)
            {
                return null;
            }
            for (int i = 0; i < document.Pages.Count; i++)
            {
                PdfPageBase page = document.Pages[i];
                if (object.ReferenceEquals(page.Dictionary, pageDictionary))
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// An entry of the annotation dictionary; inheritable entries are looked up through /Parent.
        /// </summary>
        internal static PdfObject GetLiteralDictionary(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            PdfDictionary current = dictionary;
            while (current != null)
            {
                if (current.ContainsKey(key))
                {
                    return crossTable.ResolveObject(current[key]);
                }
                current = inheritable && current.ContainsKey("Parent") ? crossTable.ResolveObject(current["Parent"]) as PdfDictionary : null;
            }
            return null;
        }

        internal static PdfObject ObtainNumber(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            return GetLiteralDictionary(dictionary, crossTable, key, inheritable);
        }

        internal static PdfObject Dereference(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            return GetLiteralDictionary(dictionary, crossTable, key, inheritable);
        }

        internal static PdfObject GetProperty(PdfDictionary dictionary, PdfCrossTable crossTable, string key, bool inheritable)
        {
            return GetLiteralDictionary(dictionary, crossTable, key, inheritable);
        }

        /// <summary>The widget dictionary of an annotation: its first kid, or the dictionary itself.</summary>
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

        /// <summary>
        /// The /Rect of the annotation (or of its widget) as read: x and y of the lower-left corner in PDF space, width
        /// and height (PdfStyledAnnotationWidget.Bounds turns it to the page's top-left origin).
        /// </summary>
        internal static RectangleF GetBounds(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            PdfArray rect = crossTable.ResolveObject(dictionary["Rect"]) as PdfArray;
            if (rect == null)
            {
                rect = crossTable.ResolveObject(GetWidgetDictionary(dictionary, crossTable)["Rect"]) as PdfArray;
            }
            if (rect == null || rect.Count < 4)
            {
                return RectangleF.Empty;
            }
            float x1 = Number(crossTable, rect.GetElement(0));
            float y1 = Number(crossTable, rect.GetElement(1));
            float x2 = Number(crossTable, rect.GetElement(2));
            float y2 = Number(crossTable, rect.GetElement(3));
            return new RectangleF(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Abs(x2 - x1), System.Math.Abs(y2 - y1));
        }

        private static float Number(PdfCrossTable crossTable, PdfObject value)
        {
            PdfNumber number = crossTable.ResolveObject(value) as PdfNumber;
            return number == null ? 0f : number.FloatValue();
        }
    }
}
