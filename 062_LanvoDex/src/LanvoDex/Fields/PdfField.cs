namespace LanvoDex.Fields
{
    /// <summary>
    /// Base of the form fields: the field dictionary, its name (/T), its field flags (/Ff), the page and
    /// the form it belongs to. Written from its callers (the field collections, the loaded form, the
    /// signature, XFAForm, the document id generator); each field kind draws its own appearance.
    /// </summary>
    public abstract class PdfField : IPdfWrapper
    {
        // Field flag bit 1 (/Ff): the field is read only.
        private const int ReadOnlyFlag = 1;

        private PdfDictionary dictionary = new PdfDictionary();
        private PdfPageBase page;
        private PdfForm form;
        private bool flatten;

        protected PdfField()
        {
        }

        protected PdfField(PdfPageBase page, string name)
        {
            this.page = page;
            if (name != null)
            {
                ApplyName(name);
            }
        }

        /// <summary>The partial name of the field (/T).</summary>
        public virtual string Name
        {
            get
            {
                PdfString name = dictionary.GetItem("T") as PdfString;
                return name == null ? null : name.Value;
            }
        }

        public virtual PdfPageBase Page
        {
            get { return page; }
            internal set { page = value; }
        }

        public PdfForm Form
        {
            get { return form; }
        }

        /// <summary>Whether the field is read only (field flag 1 of /Ff).</summary>
        public virtual bool ReadOnly
        {
            get { return (dictionary.GetInt("Ff") & ReadOnlyFlag) != 0; }
            set
            {
                int flags = dictionary.GetInt("Ff");
                flags = value ? flags | ReadOnlyFlag : flags & ~ReadOnlyFlag;
                dictionary.SetNumber("Ff", flags);
            }
        }

        /// <summary>Whether the field is drawn into the page content and removed from the form on save.</summary>
        public virtual bool Flatten
        {
            get { return flatten; }
            set { flatten = value; }
        }

        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
            set { dictionary = value; }
        }

        internal void SetForm(PdfForm form)
        {
            this.form = form;
        }

        /// <summary>Sets the partial name of the field (/T).</summary>
        internal void ApplyName(string name)
        {
            OnNameChanging(name);
            dictionary.SetString("T", name);
        }

        /// <summary>
        /// The fully qualified name the field knows for itself (XFAForm keys its field table by it); "" when it knows
        /// none, and the form walk then keys the field by the partial names it collected on the way down.
        /// </summary>
        internal virtual string ake()
        {
            return "";
        }

        /// <summary>Called before the name changes; a loaded field lets its form refuse a name in use.</summary>
        protected virtual void OnNameChanging(string name)
        {
        }

        /// <summary>Draws the field's appearance into the page content (flattening).</summary>
        internal abstract void Draw();

        /// <summary>
        /// Writes the field's pending entries before the document is saved. Name and flags are written when
        /// they are set, so the base has none; the field kinds with appearance state override it.
        /// </summary>
        internal virtual void Save()
        {
        }

        PdfObject IPdfWrapper.Element
        {
            get { return dictionary; }
        }
    }
}
