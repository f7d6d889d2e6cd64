/*
 * Wraps a form dictionary loaded from an existing document so its fields can be read, filled,
 * exported and removed. Construction chains to the cross-table constructor, which hooks
 * Dictionary_BeginSave onto the catalog. Initialize then walks the Fields tree into a list of
 * terminal field dictionaries and reads NeedAppearances, SigFlags and DR. FieldsWidget builds the
 * field collection on first use. The FDF and XFDF importers and the FDF, XFDF and XML exporters
 * look fields up in that collection by name or index. Before saving, Dictionary_BeginSave flattens
 * or saves each field and writes NeedAppearances back. XFA values are edited by rewriting a node
 * of the XML held in the stream under the DS key of m_widgetAnnot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using LanvoDex.Fields;
using LanvoDex.Security;
using System.IO;
namespace LanvoDex.Widget
{
    public class PdfFormWidget : PdfForm
    {
        #region Properties

        /// <summary>
        /// Stays null until FieldsWidget is first read. Dictionary_BeginSave reads this field
        /// directly only after its loop has gone through FieldsWidget, so the collection exists by
        /// then.
        /// </summary>
        private PdfFormFieldWidgetCollection _fieldsWidget;

        /// <summary>
        /// Used throughout to resolve indirect entries through WriteObject and GetReference, and to
        /// reach the owning document.
        /// </summary>
        private PdfCrossTable m_crossTable;

        /// <summary>
        /// Set to true by the SignatureFlags, NeedAppearances and Resources setters. Initialize
        /// assigns Resources when the form has a DR entry, so loading such a form already leaves
        /// this flag true.
        /// </summary>
        private bool m_isModified;

        /// <summary>
        /// to detemine whether the form is a XFA Form
        /// </summary>
        private bool m_isXFAForm;

        /// <summary>
        /// Assigned only in Initialize, and only when the form dictionary has an XFA entry;
        /// otherwise it stays null, and IsDynamicForm and Dictionary_BeginSave treat the form as
        /// having no XFA part.
        /// </summary>
        internal XFAForm xfaForm;

        /// <summary>
        /// Written under the Ff key of the form dictionary after a successful XFA update in
        /// SetFieldValueForXFAForm.
        /// </summary>
        private IEnabledState m_xfaValue;

        /// <summary>
        /// gets fieldswidget
        /// </summary>
        public PdfFormFieldWidgetCollection FieldsWidget
        {
            get
            {
                // Built once. Later reads return the same collection, so fields removed in
                // Dictionary_BeginSave stay removed for the rest of the object's life.
                if (_fieldsWidget == null)
                {
                    _fieldsWidget = new PdfFormFieldWidgetCollection(this);
                    // Names and items are paired by position: the name at index i is taken to
                    // belong to the field at index i.
                    List<string> signatureNames = _fieldsWidget.FieldNames;
                    for (int i = 0; i < signatureNames.Count; i++)
                    {
                        PdfSignatureFieldWidget signature = _fieldsWidget[i] as PdfSignatureFieldWidget;
                        if (signature != null)
                        {
                            PdfSignature s = signature.Signature;
                            // A signature widget with no signature object is skipped; it keeps its
                            // place in the collection but gets no name or document link.
                            if (s == null)
                            {
                                continue;
                            }
                            s.SignatureName = signatureNames[i];
                            // Links the signature to the document that owns this form's cross
                            // table.
                            s.PdfDocBase = CrossTable.GetDocument();
                        }
                    }
                }
                return _fieldsWidget;
            }
        }

        /// <summary>
        /// gets or sets whether all fields of the form are read only.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                // Reading FieldsWidget here builds the collection if needed, so the flag reaches
                // every field, not only those already loaded.
                foreach (PdfField obj in this.FieldsWidget)
                {
                    obj.ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the document interpreter should display form fields and their appearance streams.
        /// </summary>
        internal override SignatureFlags SignatureFlags
        {
            get
            {
                return base.SignatureFlags;
            }
            set
            {
                base.SignatureFlags = value;
                IsModified = true;
                // Stored as the plain integer value of the flags enum, so combined flags are
                // written as the sum of their bits.
                Dictionary.SetInteger("SigFlags", (int) value);
            }
        }

        /// <summary>
        /// If the docuemnt is a XFA dynamic form ,this object will get the belongs value.
        /// </summary>
        public XFAForm XFAForm
        {
            get
            {
                return xfaForm;
            }
        }

        /// <summary>
        /// Indicates whether to document is a XFA  form.
        /// </summary>
        public bool IsDynamicForm
        {
            get
            {
                // All three conditions must hold: an XFA form object, its XML data package, and an
                // empty AcroForm Fields collection. A document that carries both XFA data and
                // AcroForm fields is not reported as dynamic.
                if (xfaForm != null && xfaForm.XmlDataPackage != null && this.Fields.Count == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// gets or sets whether acrobat need build field apperance when document is opened.
        /// </summary>
        public override bool NeedAppearances
        {
            get
            {
                return base.NeedAppearances;
            }
            set
            {
                base.NeedAppearances = value;
                // Marks the form changed; the value itself reaches the dictionary in
                // Dictionary_BeginSave, and only when SetAppearanceDictionary is true.
                IsModified = true;
            }
        }

        /// <summary>
        /// A dictionary that contains resources(graphics,image.Font,encoding)
        /// </summary>
        internal override PdfResources Resources
        {
            get
            {
                return base.Resources;
            }
            set
            {
                base.Resources = value;
                IsModified = true;
                // Unlike NeedAppearances, the resources are written to the DR entry at once.
                Dictionary.PutEntry("DR", value);
            }
        }

        /// <summary>
        /// Indicates whether to widget field is Modified,Result from import table
        /// </summary>
        internal bool IsModified { get { return m_isModified; } set { m_isModified = value; } }

        /// <summary>
        /// gets the cross table of the document.
        /// </summary>
        internal PdfCrossTable CrossTable { get { return m_crossTable; } }

        /// <summary>
        /// get a list contains all  terminated fields.
        /// </summary>
        internal List<PdfObjectDictionary> TerminalFields { get { return m_lstTerminalFields; } set { m_lstTerminalFields = value; } }
        /// <summary>
        /// gets or sets whether document is a XFAForm.
        /// </summary>
        internal bool IsXFAForm { get { return m_isXFAForm; } set { m_isXFAForm = value; } }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// PdfFormWidget constructor.
        /// </summary>
        /// <param name="acroFild">Pdf form dictionary</param>
        /// <param name="crossTable">Pdf crosstable</param>
        internal PdfFormWidget(PdfObjectDictionary acroFild, PdfCrossTable crossTable)
            : this(crossTable)
        {
            // The chained constructor runs first and registers the save handler; only then is the
            // form dictionary read.
            Initialize(acroFild, crossTable);
        }

        /// <summary>
        /// m_lstTermainFields will only be created once otherwise may cause  the result error
        /// </summary>
        private List<PdfObjectDictionary> m_lstTerminalFields = new List<PdfObjectDictionary>();

        /// <summary>
        /// m_widgetAnnot will only be created once otherwise may cause  the result error
        /// </summary>
        private PdfObjectDictionary m_widgetAnnot = new PdfObjectDictionary();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormWidget"/> class.
        /// </summary>
        internal PdfFormWidget(PdfCrossTable crossTable)
        {
            // Stored before anything else, because CrossTable reads this field on the next two
            // lines.
            m_crossTable = crossTable;

            // Registers Dictionary_BeginSave on the catalog so pending field state is applied when
            // the catalog is processed, and marks the catalog dirty.
            CrossTable.GetDocument().Catalog.AddChanging(new ChangeHandler(Dictionary_BeginSave));
            CrossTable.GetDocument().Catalog.MarkDirty();
        }

        /// <summary>
        /// Builds the path of the data node that belongs to a field.
        /// </summary>
        /// <returns></returns>
        private string GetAnnotationWidget(PdfField field)
        {
            // Converts a dotted field name into a slash path with one-based indices. For example,
            // form1[0].page[2].name gives form1[1]/page[3]/name.
            string name = String.Empty;
            string[] childName = field.Name.Split('.');

            foreach (string n in childName)
            {
                // Only the first bracket pair of a segment is used, and any text after the closing
                // bracket is dropped. int.Parse throws when the brackets hold something that is
                // not a number.
                if (n.IndexOf("[") >= 0 && n.IndexOf("]") >= 0)
                {
                    int start = n.IndexOf("[");
                    int end = n.IndexOf("]");
                    int index = int.Parse(n.Substring(start + 1, end - start - 1));
                    index++;
                    name = name + n.Substring(0, start) + "[" + index + "]/";
                    continue;
                }
                name = name + n + "/";
            }
            // Removes the separator added after the last segment, so the path never ends with a
            // slash.
            name = name.TrimEnd('/');

            return name;
        }

        /// <summary>
        /// Sets the value form.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="value">The value.</param>
        public bool SetFieldValueForXFAForm(PdfField field, string value)
        {
            bool flag = false;
            // The DS entry is read from m_widgetAnnot, not from the form dictionary. When that
            // entry is absent or is not a reference, nothing is changed and false is returned.
            IndirectObjectEntry reference = m_widgetAnnot.GetValue("DS") as IndirectObjectEntry;
            if (reference != null)
            {
                PdfStream stream = reference.GetOrCreateObject() as PdfStream;
                stream.WriteReferencedObjects();
                string xml = "";
                byte[] b = stream.Bytes;
                // Each byte becomes one char with the same code, so only single-byte text comes
                // through unchanged.
                for (int i = 0; i < b.Length; i++)
                {
                    xml += (char)b[i];
                }
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while the XML is
                // parsed.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                string s = GetAnnotationWidget(field);
                // The path is evaluated from the document node, so its first segment must match
                // the root element name.
                XmlNode resultXmlNode = xmlDoc.SelectSingleNode(s);
                if (resultXmlNode != null)
                {
                    // RemoveAll also drops the node's attributes, not just its children, before
                    // the new value is added as its only text.
                    resultXmlNode.RemoveAll();
                    resultXmlNode.AppendChild(xmlDoc.CreateTextNode(value));
                    // Encoding.ASCII writes a question mark for every character above 127, so
                    // non-ASCII values and existing non-ASCII text in the XML do not survive the
                    // rewrite.
                    stream.Bytes = System.Text.Encoding.ASCII.GetBytes(xmlDoc.InnerXml);
                    flag = true;
                }
            }
            // Ff is written only after a successful update, and only when the dictionary has no
            // AcroForm key.
            if (flag && !Dictionary.ContainsName("AcroForm"))
            {
                Dictionary.SetItem("Ff", m_xfaValue);
            }
            return flag;
        }

        /// <summary>
        /// Collects the named entries of the form array into the widget annotation dictionary.
        /// </summary>
        private void SetAnnotationMaxNumber()
        {
            // Reads the Fields array as alternating key and value items. For example, [(a) x (b)
            // y] stores x under a and y under b in m_widgetAnnot.
            PdfArray2 AcroFormFields = Dictionary.GetValue("Fields") as PdfArray2;
            if (AcroFormFields == null)
            {
                return;
            }
            string GetValueFromEntryKey = string.Empty;
            for (int i = 0; i < AcroFormFields.ItemCount(); )
            {
                // Every even-position item must be a PdfString, or the cast yields null and
                // GetText throws.
                GetValueFromEntryKey = (AcroFormFields.GetItem(i) as PdfString).GetText();
                i++;
                m_widgetAnnot.SetItem(GetValueFromEntryKey, AcroFormFields.GetItem(i));
                i++;
            }
        }

        /// <summary>
        /// Reads the form dictionary.
        /// </summary>
        /// <param name="acroFild">The form dictionary.</param>
        /// <param name="crossTable">The cross table.</param>
        private void Initialize(PdfObjectDictionary acroFild, PdfCrossTable crossTable)
        {
            // Both arguments are checked before the dictionary is touched; the order of the reads
            // below matters, because the tree walk and the DR handling use Dictionary.
            if (acroFild == null)
            {
                throw new ArgumentNullException("acroFild");
            }
            if (crossTable == null)
            {
                throw new ArgumentNullException("crossTable");
            }
            Dictionary = acroFild;
            if (Dictionary.ContainsName("XFA"))
            {
                // Presence of the XFA key is enough; its content is handed to XFAForm unexamined.
                m_isXFAForm = true;
                xfaForm = new XFAForm(m_crossTable.GetDocument() as EditablePdfDocument, Dictionary);
            }
            // Fills m_lstTerminalFields before any entry below is read.
            BuildTreeTransverseTree();
            if (Dictionary.ContainsName("NeedAppearances"))
            {
                PdfBoolean needAppearances = m_crossTable.WriteObject(Dictionary.GetValue("NeedAppearances")) as PdfBoolean;
                base.NeedAppearances = needAppearances.Value;
                // SetAppearanceDictionary is true only when the form already had a NeedAppearances
                // entry, so Dictionary_BeginSave only rewrites that entry and never adds it.
                SetAppearanceDictionary = true;
            }
            else
            {
                // When no field in Fields carries an AP entry, NeedAppearances is forced to false.
                // If any field has AP, the base default is kept.
                if (Dictionary.ContainsName("Fields") && Dictionary.GetValue("Fields") is PdfArray2
                    && !HasItemWithEntry(Dictionary.GetValue("Fields") as PdfArray2))
                {
                    base.NeedAppearances = false;
                }
                SetAppearanceDictionary = false;
            }
            if (Dictionary.ContainsName("SigFlags"))
            {
                PdfNumber flags = m_crossTable.WriteObject(Dictionary.GetValue("SigFlags")) as PdfNumber;
                // The stored integer is cast straight to the enum, so bits the enum does not name
                // are kept as they are.
                base.SignatureFlags = (SignatureFlags)flags.IntValue;
            }
            if (Dictionary.ContainsName("DR"))
            {
                PdfObjectDictionary resourcesDic = m_crossTable.WriteObject(Dictionary.GetValue("DR")) as PdfObjectDictionary;
                PdfResources resources = new PdfResources(resourcesDic);
                // Goes through the overriding setter, which also marks the form modified and
                // writes DR back.
                Resources = resources;
                base.Resources = resources;
            }
        }

        /// <summary>
        /// Determines whether any item of the array holds an appearance entry.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        private bool HasItemWithEntry(PdfArray2 items)
        {
            // Returns true at the first item that resolves to a dictionary with an AP entry. An
            // empty array returns false.
            PdfObjectDictionary resultDict = null;
            foreach (IEnabledState item in items)
            {
                if (item is PdfObjectDictionary)
                {
                    resultDict = item as PdfObjectDictionary;
                }
                else if (item is IndirectObjectEntry)
                {
                    resultDict = (item as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                if (resultDict != null && resultDict.ContainsName("AP"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the first kid of a field against the widget annotation type.
        /// </summary>
        /// <param name="fieldKids"></param>
        /// <returns>true when the kids are not widget annotations.</returns>
        private bool CheckIsWidgetFormAnnotation(PdfArray2 fieldKids)
        {
            // Returns true only when the first kid has a Subtype other than Widget, which means
            // the kids are further fields. An empty array, or a first kid without Subtype, gives
            // false. Later kids are not inspected.
            bool result = false;
            if (fieldKids.ItemCount() < 1)
            {
                return result;
            }
            PdfObjectDictionary resultDict = m_crossTable.WriteObject(fieldKids.GetItem(0)) as PdfObjectDictionary;
            if (resultDict.ContainsName("Subtype"))
            {
                PdfName subtype = m_crossTable.WriteObject(resultDict.GetValue("Subtype")) as PdfName;
                if (subtype.Encoded != "Widget")
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Build the field data result tree per fields by order of Acroform->fields.
        /// </summary>
        private void BuildTreeTransverseTree()
        {
            // Walks the field tree depth-first without recursion. The stack keeps, for each level
            // entered, the parent array and the index of the item whose Kids were followed.
            PdfArray2 fieldsArray = null;
            if (Dictionary.ContainsName("Fields"))
            {
                fieldsArray = m_crossTable.WriteObject(Dictionary.GetValue("Fields")) as PdfArray2;
            }
            int i = 0;
            Stack<FieldCursor> widgetAuxiliaryClassType = new Stack<FieldCursor>();
            // Runs until the top-level array is exhausted with an empty stack. A form without a
            // Fields array leaves fieldsArray null and collects nothing.
            while (fieldsArray != null)
            {
                if (i < fieldsArray.ItemCount())
                {
                    // Primitive items cannot be field dictionaries and are skipped, but they still
                    // advance the index.
                    if (!(fieldsArray.GetItem(i) is PrimitiveStateHolder))
                    {
                        PdfObjectDictionary resultDic = m_crossTable.WriteObject(fieldsArray.GetItem(i)) as PdfObjectDictionary;
                        PdfArray2 kids = null;
                        if (resultDic.ContainsName("Kids"))
                        {
                            kids = m_crossTable.WriteObject(resultDic.GetValue("Kids")) as PdfArray2;
                        }
                        if (kids != null)
                        {
                            // A node is descended into when it has no FT, or when its kids are
                            // fields rather than widget annotations. Otherwise the node is a
                            // terminal field and its Kids are its widgets.
                            bool hasFieldKids = !resultDic.ContainsName("FT") || CheckIsWidgetFormAnnotation(kids);
                            if (hasFieldKids)
                            {
                                FieldCursor widgetAuxiliaryClassInstance = new FieldCursor(fieldsArray, i);
                                widgetAuxiliaryClassType.Push(widgetAuxiliaryClassInstance);
                                // Set to -1 because the i++ below runs next, so scanning of the
                                // kids starts at 0.
                                i = -1;
                                fieldsArray = kids;
                            }
                            else
                            {
                                //terminal field
                                m_lstTerminalFields.Add(resultDic);
                            }
                        }
                        else if (resultDic != null && !m_lstTerminalFields.Contains(resultDic))
                        {
                            m_lstTerminalFields.Add(resultDic);
                        }
                    }
                    i++;
                }
                else
                {
                    // An empty stack means the top-level Fields array is finished.
                    if (widgetAuxiliaryClassType.Count == 0)
                    {
                        return;
                    }
                    FieldCursor widgetAuxiliaryClassInstance = widgetAuxiliaryClassType.Pop();
                    fieldsArray = widgetAuxiliaryClassInstance.GetNode();
                    // Resumes after the item whose kids were just finished. For example, with
                    // Fields [A, D] where A has Kids [B, C] and no FT, the walk lists B and C,
                    // pops, then continues with D at index 1.
                    i = widgetAuxiliaryClassInstance.GetIndex() + 1;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the name of the correct.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        internal override string GetCorrectName(string name)
        {
            // Returns the name unchanged when it is free. Otherwise it appends 0, 1, 2 and so on;
            // if Text and Text0 exist, Text1 is returned.
            string newName = name;
            int i = 0;

            ArrayList FieldNames = new ArrayList();
            // Names come from FieldsWidget, which builds the collection on first use.
            for (int j = 0; j < FieldsWidget.Count; j++)
            {
                FieldNames.Add(FieldsWidget[j].Name);
            }

            while (FieldNames.IndexOf(newName) != -1)
            {
                newName = name + i;
                ++i;
            }
            return newName;
        }

        /// <summary>
        /// Imports the data.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="dataFormat">The data format.</param>
        public void ImportData(string fileName,DataFormat dataFormat)
        {
            // The returned error array is discarded.
            ImportDataFromFile(fileName, dataFormat, false);
        }

        /// <summary>
        /// Imports the data.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="errorFlag">if set to <c>true</c> [continue import on error].</param>
        /// <returns></returns>
        public PdfFieldWidgetImportError[] ImportData(string fileName, DataFormat dataFormat, bool errorFlag)
        {
            PdfFieldWidgetImportError[] importErrors = ImportDataFromFile(fileName, dataFormat, errorFlag);
            return importErrors;
        }

        /// <summary>
        /// Imports the data.
        /// </summary>
        /// <param name="fileName">The path.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="errorFlag">if set to <c>true</c> [continue import on error].</param>
        /// <returns></returns>
        private PdfFieldWidgetImportError[] ImportDataFromFile(string fileName, DataFormat dataFormat,bool errorFlag)
        {
            FileStream stream = null;
            PdfFieldWidgetImportError[] importErrors = null;
            try
            {
                // Opened read-only with shared read access; the finally block closes the file even
                // when the import throws.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                importErrors = ImportData(stream, dataFormat, errorFlag);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return importErrors;
        }

        /// <summary>
        /// Imports the data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="errorFlag">if set to <c>true</c> [continue import on error].</param>
        /// <returns></returns>
        private PdfFieldWidgetImportError[] ImportData(Stream stream, DataFormat dataFormat, bool errorFlag)
        {
            // Xml goes to the XFDF importer and Fdf to the FDF importer. Any other value, XFdf
            // included, reads nothing and returns null.
            switch (dataFormat)
            {
                case DataFormat.Xml:
                    return ImportDataXFDF(stream,errorFlag);

                case DataFormat.Fdf:
                    return ImportDataFDF(stream, errorFlag);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Imports the Data from FDF File
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="continueImportOnError">if set to <c>true</c> [continue import on error].</param>
        /// <returns></returns>
        public PdfFieldWidgetImportError[] ImportDataFDF(Stream stream, bool continueImportOnError)
        {
            // Reading starts at position 0 whatever the stream's current position.
            PdfStreamReader reader = new PdfStreamReader(stream);
			reader.SetPosition(0L);
			string line = reader.ReadToken();
			// The first token must start with %FDF, or an exception is thrown before any field
			// changes.
			if (line.StartsWith("%FDF"))
            {
                // The two tokens after the header are read and discarded.
                line = reader.ReadToken();
                line = reader.ReadToken();

                // Collects name and value pairs first and applies them afterwards. Hashtable.Add
                // throws on a duplicate key, so a name that receives a second value ends the
                // import with an exception. Hashtable enumeration order is not defined, so fields
                // may be set in any order.
                Hashtable formData = new Hashtable();
                string name = "";
                // Stops at an endobj token or at a token equal to <</FDF, compared
                // case-insensitively.
                while (!(line.ToUpper() == "ENDOBJ" || line.ToUpper() == "<</FDF"))
                {
                    if (line == "<<")
                    {
                        name = reader.ReadToken();
						// A non-hex name loses its first character; a name made only of hex digits
						// is decoded to text instead.
						if(!OnlyHexInString(name))
                        name = name.Substring(1);
                        else
						{
							PdfString itemKey = new PdfString();
							byte[] nameBytes = itemKey.HexToBytes(name);
							name = PdfString.ByteToString(nameBytes);
						}
                        // The token right after the name is stored as read, without the
                        // first-character strip or hex decoding used for the other values.
                        formData.Add(name,reader.ReadToken());
                        line = reader.ReadToken();
                    }
                    else if(line != "]" && line !="")
                    {
                        // Opening brackets and dictionary openers are skipped, so the next real
                        // token is the value for the current name.
                        if (line == "[")
                            line = reader.ReadToken();
						if (line.ToUpper() == "<<")
                            line = reader.ReadToken();
						if (!OnlyHexInString(line))
                        {
                            // Guards Substring against empty tokens; a one-character token becomes
                            // empty.
                            if(line.Length > 0)
                                line = line.Substring(1);
                        }
                        else
						{
							PdfString itemValue = new PdfString();
							byte[] valueBytes = itemValue.HexToBytes(line);
							line = PdfString.ByteToString(valueBytes);
						}

                        // Stores the value under the last name read. Reaching this line before any
                        // name has been read uses the empty string as the key.
                        formData.Add(name, line);
                        line = reader.ReadToken();
                    }
					else
                        line = reader.ReadToken();
                }
                line = reader.ReadToken();
                DictionaryEntry currentEntry;
                PdfFieldWidget currentField = null;
                string currentName;
               foreach (DictionaryEntry currentEntry_loopVariable in formData)
                {
                    currentEntry = currentEntry_loopVariable;
                    // In this mode any failure while looking up or setting a field is ignored and
                    // the next entry is tried.
                    if (continueImportOnError)
                    {
                        try
                        {
                            currentName = currentEntry.Key.ToString();
                            // The cast throws when the named field is not a PdfFieldWidget; a null
                            // lookup result is skipped.
                            currentField = (PdfFieldWidget)FieldsWidget[currentName];
                            if (currentField != null)
                                currentField.SetValue(currentEntry.Value.ToString());
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        currentName = currentEntry.Key.ToString();
                        currentField = (PdfFieldWidget)FieldsWidget[currentName];
                        if (currentField != null)
                            currentField.SetValue(currentEntry.Value.ToString());
                    }
                }
                // No errors are ever returned from this importer; null is returned in both modes.
                return null;
            }
            else
            {
               // Thrown when the first token is not an FDF header.
               throw new Exception("Wystąpił błąd podczas odczytu pliku FDF !");
            }
        }

        /// <summary>
        /// Highlights the fields.
        /// </summary>
        /// <param name="highlight">The highlight.</param>
        public void HighlightFields(bool highlight)
        {
            // Builds a new dictionary on each call and stores it under MarkInfo in the catalog,
            // replacing any earlier entry.
            PdfObjectDictionary highlightDic = new PdfObjectDictionary();
            highlightDic.SetItem("H", new PdfName("I"));
            highlightDic.SetItem("W", new PdfName("2"));

            // The two calls differ only in the BG string; H and W are the same.
            if (highlight)
            {
                highlightDic.SetItem("BG", new PdfString("46 176 237"));
            }
            else
            {
                highlightDic.SetItem("BG", new PdfString("1 1 1"));
            }
            CrossTable.GetDocument().Catalog.SetItem("MarkInfo", highlightDic);
            // Marks the catalog dirty so the changed entry is part of the next save.
            CrossTable.GetDocument().Catalog.MarkDirty();
        }

        /// <summary>
        /// Determines whether the text consists of hexadecimal digits only.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        public bool OnlyHexInString(string test)
        {
            // True only when the whole string is one or more hex digits. For example, FEFF0041
            // matches, /Name does not, and an empty string does not. Plain values made only of
            // digits, such as 123, also match and are therefore decoded as hex by the FDF
            // importer.
            return System.Text.RegularExpressions.Regex.IsMatch(test, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// Imports the data XWFDF.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="continueImportOnError">if set to <c>true</c> [continue import on error].</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">xfdf</exception>
        private PdfFieldWidgetImportError[] ImportDataXFDF(Stream stream, bool continueImportOnError)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the XML is
            // parsed.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            // The root's local name must be xfdf in any letter case. Prefixes and namespaces are
            // ignored by this check, and ExportXfdfLoop relies on it to stop climbing.
            if (xmlDoc.DocumentElement.LocalName.ToUpper() != "xfdf".ToUpper())
            {
                throw new ArgumentException("xfdf");
            }
            ArrayList importErrors = new ArrayList();
            ExportXfdfLoop(xmlDoc.DocumentElement.ChildNodes, continueImportOnError, importErrors);
            if (importErrors.Count != 0)
            {
                // Errors are collected only when continueImportOnError is true; an import with no
                // errors returns null, not an empty array.
                return (PdfFieldWidgetImportError[])importErrors.ToArray(typeof(PdfFieldWidgetImportError));
            }
            return null;
        }

        /// <summary>
        /// Imports the values of the text nodes of the list and their descendants.
        /// </summary>
        /// <param name="xnlList">The XNL list.</param>
        /// <param name="continueImportOnError">if set to <c>true</c> [continue import on error].</param>
        /// <param name="importErrors">The import errors.</param>
        private void ExportXfdfLoop(XmlNodeList xnlList, bool continueImportOnError, ArrayList importErrors)
        {
            // Visits every node of the list and recurses into each node's children, so text at any
            // depth is imported.
            for (int i = 0; i < xnlList.Count; i++)
            {
                // Only text nodes carry values. Whitespace-only text is not loaded as XmlText by
                // default, so indentation is not imported.
                XmlText textNode = xnlList[i] as XmlText;
                if (textNode != null)
                {
                    string value = textNode.Data;
                    XmlNode parentNode = textNode.ParentNode;
                    string name = "";
                    // Builds a dotted name from the element names between the text and the xfdf
                    // root. For example, the text Ann in
                    // <xfdf><person><name>Ann</name></person></xfdf> sets the field person.name.
                    while (parentNode.LocalName.ToUpper() != "xfdf".ToUpper())
                    {
                        if (name.Length > 0)
                        {
                            name = "." + name;
                        }
                        name = parentNode.LocalName + name;
                        parentNode = parentNode.ParentNode;
                    }
                    PdfFieldWidget resultWidget = null;
                    try
                    {
                        // A name with no field yields null and is skipped silently. The cast
                        // throws when the field is not a PdfFieldWidget.
                        resultWidget = (PdfFieldWidget)FieldsWidget[name];
                        if (resultWidget != null)
                        {
                            resultWidget.SetValue(value);
                        }
                    }
                    catch (Exception e)
                    {
                        // When continuing is off, the original exception propagates and later
                        // nodes are not imported.
                        if (!continueImportOnError)
                        {
                            throw;
                        }
                        // resultWidget is null here when the lookup or cast itself failed.
                        PdfFieldWidgetImportError error = new PdfFieldWidgetImportError(resultWidget, e);
                        importErrors.Add(error);
                    }
                }
                if (xnlList[i].ChildNodes == null)
                {
                    continue;
                }
                ExportXfdfLoop(xnlList[i].ChildNodes, continueImportOnError, importErrors);
            }
        }

        /// <summary>
        /// Imports the data XFDF.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void ImportDataXFDF(string fileName)
        {
            // Reads a layout where each field element names its field in an attribute called field
            // and holds the value as inner text.
            FileStream stream = new FileStream(fileName, FileMode.Open);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            // Both lists come from the same query, so index t refers to the same element in each.
            XmlNodeList fieldsNode = xmlDoc.GetElementsByTagName("field");
            XmlNodeList fieldNode = xmlDoc.GetElementsByTagName("field");
            string[] fieldName = new string[fieldsNode.Count];
            string[] fieldValue = new string[fieldNode.Count];
            PdfFieldWidget field = null;
            for (int t = 0; t < fieldsNode.Count; t++)
            {
                fieldName[t] = fieldsNode[t].Attributes["field"].Value;
                // There is no null check or error collection here; an unknown name, a missing
                // attribute or a failed SetValue ends the import with an exception.
                field = (PdfFieldWidget)FieldsWidget[fieldName[t]];
                fieldValue[t] = fieldNode[t].InnerText;
                field.SetValue(fieldValue[t]);
            }
            // Disposal is reached only when every field was set without error.
            stream.Dispose();
        }

        /// <summary>
        /// Exports the data.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="formName">Name of the form.</param>
        public void ExportData(string fileName,DataFormat dataFormat, string formName)
        {
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file; FileShare.None keeps other readers
                // out until the finally block closes it.
                stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                ExportData(stream, dataFormat, formName);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Exports the data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="formName">Name of the form.</param>
        public void ExportData(Stream stream, DataFormat dataFormat, string formName)
        {
            // XFdf writes field values with the form name; Xml ignores formName and lets each
            // widget write its own XML. Any other format writes nothing.
            switch (dataFormat)
            {
                case DataFormat.Fdf:
                    ExportDataFDF(stream, formName);
                    break;
                case DataFormat.XFdf:
                    ExportDataXFDF(stream, formName);
                    break;
                case DataFormat.Xml:
                    ExportDataXFDF(stream);
                    break;
            }
        }

        /// <summary>
        /// Exports the data FDF.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formName">Name of the form.</param>
        private void ExportDataFDF(Stream stream, string formName)
        {
            PdfFieldWidget widget;

            // Writes the FDF header first; field objects follow, then the root object, its
            // referring object and the trailer.
            PdfString xml = new PdfString("%FDF-1.2\r\n");
            xml.SetEncoding(PdfString.ForceEncoding.ASCII);
            byte[] data = Encoding.GetEncoding("windows-1252").GetBytes(xml.GetText());
            stream.Write(data, 0, data.Length);

            // Passed by reference so each WriteFdfObject call can move it on. The value left after
            // the loop becomes the number of the FDF root object.
            int objectNumner = 1;
            int i = 0;
            while (i != FieldsWidget.Count)
            {
                widget = (PdfFieldWidget)FieldsWidget[i];
                if (widget.Export)
                {
                    // Only widgets with Export set are written.
                    widget.WriteFdfObject(stream, ref objectNumner);
                }
                i++;
            }

            StringBuilder sb = new StringBuilder();
            PdfString name = new PdfString(formName);
            name.SetEncoding(PdfString.ForceEncoding.ASCII);
            data = Encoding.GetEncoding("windows-1252").GetBytes(name.GetText());
            // The form name goes into F as hex of its Windows-1252 bytes, so any character in that
            // code page is kept.
            sb.AppendFormat("{0} 0 obj<</FDF<</F<{1}>/Fields[", objectNumner, PdfString.BytesToHex(data));

            int j = 0;
            while (j != FieldsWidget.Count)
            {
                widget = (PdfFieldWidget)FieldsWidget[j];
                // Widgets with ObjectID 0 are left out of the Fields array.
                if (widget.Export && widget.ObjectID != 0)
                {
                    sb.AppendFormat("{0} 0 R ", widget.ObjectID);
                }
                j++;
            }
            sb.Append("]>>>>\r\nendobj\r\n");
            // A second object refers to the root. For example, if the fields leave objectNumner at
            // 4, objects 4 and 5 are written and the trailer points to 4.
            sb.AppendFormat("{0} 0 obj<</Root {1} 0 R>>\r\nendobj\r\n", objectNumner + 1, objectNumner);
            sb.AppendFormat("trailer\r\n<</Root {0} 0 R>>\r\n%%EOF\r\n", objectNumner);

            PdfString body = new PdfString(sb.ToString());
            body.SetEncoding(PdfString.ForceEncoding.ASCII);
            // The whole body is encoded as Windows-1252 in one block and flushed, but the stream
            // is left open for the caller.
            data = Encoding.GetEncoding("windows-1252").GetBytes(body.GetText());
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Exports the data XWFDF.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formName">Name of the form.</param>
        private void ExportDataXFDF(Stream stream, string formName)
        {
            PdfFieldWidget widget;
            PdfName fieldType;
            PdfString stringValue;
            PdfName nameValue;
            PdfArray2 arrayValue;
            PdfObjectDictionary fieldDic;
            string typeName;

            XFdfDocument xfdfDocument = new XFdfDocument(formName);
            int i = 0;
            while (i != FieldsWidget.Count)
            {
                widget = (PdfFieldWidget)FieldsWidget[i];
                if (!widget.Export)
                {
                    i++;
                    continue;
                }
                // The type is read from the widget dictionary through GetFieldValue with its last
                // argument true. Only Tx, Ch and Btn produce entries; other types, and fields
                // whose value is missing or of an unexpected kind, are left out.
                fieldType = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "FT", true) as PdfName;
                typeName = fieldType.Encoded;
                if (typeName != null)
                {
                    if (typeName == "Tx")
                    {
                        stringValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfString;
                        if (stringValue != null)
                            xfdfDocument.AddEntry(widget.Name, stringValue.GetText());
                    }
                    else if (typeName == "Ch")
                    {
                        // List boxes may hold several selections as an array; when V is a single
                        // string it is written as text instead.
                        if (widget.GetType().Name == "PdfListBoxWidget")
                        {
                            arrayValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfArray2;
                            if (arrayValue != null)
                            {
                                xfdfDocument.AddEntry(widget.Name, arrayValue);
                            }
                            else
                            {
                                stringValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfString;
                                if (stringValue != null)
                                    xfdfDocument.AddEntry(widget.Name, stringValue.GetText());
                            }
                        }
                        else
                        {
                            // Other choice fields are tried as a name first, then as a string.
                            nameValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfName;
                            if (PdfName.NotEqual(nameValue, null))
                            {
                                xfdfDocument.AddEntry(widget.Name, nameValue.Encoded);
                            }
                            else
                            {
                                stringValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfString;
                                if (stringValue != null)
                                    xfdfDocument.AddEntry(widget.Name, stringValue.GetText());
                            }
                        }
                    }
                    else if (typeName == "Btn")
                    {
                        // A button without a name value falls back to the AS entry of the
                        // dictionary returned by GetTrueField, if that entry is a name.
                        nameValue = PdfFieldWidget.GetFieldValue(widget.Dictionary, widget.CrossTable, "V", true) as PdfName;
                        if (PdfName.NotEqual(nameValue, null))
                        {
                            xfdfDocument.AddEntry(widget.Name, nameValue.Encoded);
                        }
                        else
                        {
                            fieldDic = widget.GetTrueField(widget.Dictionary, widget.CrossTable);
                            if (PdfName.NotEqual(fieldDic.GetValue("AS") as PdfName, null))
                            {
                                xfdfDocument.AddEntry(widget.Name, (fieldDic.GetValue("AS") as PdfName).Encoded);
                            }
                        }
                    }
                }
                i++;
            }
            // Nothing is written to the stream until every field has been added.
            xfdfDocument.Save(stream);
        }

        /// <summary>
        /// Exports the data as XML.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void ExportDataXFDF(Stream stream)
        {
            PdfFieldWidget widget;
			// new UTF8Encoding() writes no byte order mark. The writer is flushed but not closed,
			// so the stream stays open.
			XmlTextWriter xmlWriter = new XmlTextWriter(stream , new UTF8Encoding());
			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.WriteStartDocument();
			// Uses an empty namespace, so the root element is plain xfdf, the name the XFDF
			// importer checks for.
			xmlWriter.WriteStartElement("xfdf" , "");
			int i = 0;
			while (i != FieldsWidget.Count)
			{
				widget = (PdfFieldWidget)FieldsWidget[i];
				if (!widget.Export)
				{
					i++;
					continue;
				}
				// Each exportable widget writes its own element or elements at this point.
				widget.GetFieldXml(xmlWriter);
				i++;
			}
			xmlWriter.WriteEndElement();
			xmlWriter.Flush();
		}

		/// <summary>
		/// Checks that a field name begins with a letter or a digit.
		/// </summary>
		/// <param name="name"></param>
		internal void ValidateFieldName(string name)
		{
			// Names starting with - or = get their own messages. A null or empty name throws
			// before any message is built, when StartsWith or name[0] is evaluated.
			if (name.StartsWith("-"))
			{
				throw new Exception("a name can not begin with a numeber,and a character or \"fullstop\"");
			}
			if (name.StartsWith("="))
			{
				throw new Exception("a name can not begin with a \"=\"");
			}
			// Only a first character that is a letter or digit passes; for example, staff.ID
			// passes while .ID and _ID throw.
			if (char.IsLetter(name[0]) || char.IsNumber(name[0]))
			{
				return;
			}
			throw new Exception("a name can not begin with a character or fullstop,and it represents the name is hierarchical in formal ,exmaple:staff.ID.Number");
		}

        /// <summary>
        /// Applies the form state before the document is saved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ars">The event data.</param>
        internal override void Dictionary_BeginSave(object sender, PayloadEventArgs ars)
        {
            int i = 0;
            // Any signature flag forces NeedAppearances off. The entry is rewritten only when it
            // already exists, so no new key is added here.
            if (base.SignatureFlags != SignatureFlags.None)
            {
                NeedAppearances = false;
                if (Dictionary.ContainsName("NeedAppearances"))
                {
                    Dictionary.SetBoolean("NeedAppearances", NeedAppearances);
                }
            }
            // The count is read again on every pass, because flattening removes fields from the
            // collection during the loop.
            while (i < FieldsWidget.Count)
            {
                PdfFieldWidget widget = FieldsWidget[i] as PdfFieldWidget;
                // Widgets with DisableAutoFormat lose their AA dictionary and are saved right
                // away.
                if (widget != null && widget.DisableAutoFormat && widget.Dictionary.ContainsName("AA"))
                {
                    widget.Dictionary.RemoveName("AA");
                    widget.BeginSave();
                }
                if (widget != null)
                {
                    if (widget.Flatten)
                    {
                        widget.Draw();
                        // Draws before removing, then steps i back so the item that moved into
                        // this slot is not skipped. For example, removing index 2 of 5 leaves i at
                        // 1, and the i++ brings it back to 2, now the former third item.
                        FieldsWidget.Remove(widget);
                        i--;
                    }
                    else if (widget.Changed)
                    {
                        widget.BeginSave();
                    }
                }
                else
                {
                    PdfField field = FieldsWidget[i];
                    if (field.Flatten)
                    {
                        // Plain fields are removed before they are drawn, the reverse of the
                        // widget order above.
                        FieldsWidget.Remove(field);
                        field.Draw();
                        i--;
                    }
                    else
                    {
                        // Every non-flattened plain field is saved, changed or not.
                        field.Save();
                    }
                }
                i++;
            }
            // A form whose AcroForm fields are all gone but whose XFA part has fields ends here
            // without writing NeedAppearances.
            if (_fieldsWidget.Count == 0 && XFAForm != null && XFAForm.Fields.Count > 0)
            {
                return;
            }
            // SetAppearanceDictionary decides whether NeedAppearances is written. Initialize sets
            // it true only when the entry was present at load.
            if (SetAppearanceDictionary)
            {
                Dictionary.SetBoolean("NeedAppearances", NeedAppearances);
            }
        }

        /// <summary>
        /// Updates the form entries that refer to the field.
        /// </summary>
        /// <param name="field">The field.</param>
        internal void RemoveField(PdfField field)
        {
            if (Dictionary.ContainsName("Fields"))
            {
                // Resolves Fields, drops the field's reference, marks the array modified and puts
                // it back so the change is saved.
                PdfArray2 fields = m_crossTable.WriteObject(Dictionary.GetValue("Fields")) as PdfArray2;
                IndirectObjectEntry reference = new IndirectObjectEntry(field.Dictionary);
                fields.Remove(reference);
                fields.MarkModified();
                Dictionary.PutEntry("Fields", fields);
            }
            // Page annotations and kids are cleaned up only for widget fields.
            // UpdateFieldReferences must run before ResetAppearanceState, because it reads the
            // Kids that the latter clears.
            if (field is PdfFieldWidget)
            {
                UpdateFieldReferences(field);
                ResetAppearanceState(field);
            }
        }

        /// <summary>
        /// Updates the page annotations that refer to the field or its kids.
        /// </summary>
        /// <param name="field">The field.</param>
        internal void UpdateFieldReferences(PdfField field)
        {
            PdfObjectDictionary fieldDic = field.Dictionary;
            // A field with Kids has its widgets in the page Annots arrays, so each kid reference
            // is removed from its page.
            if (fieldDic.ContainsName("Kids"))
            {
                PdfArray2 kids = CrossTable.WriteObject(fieldDic.GetValue("Kids")) as PdfArray2;
                int count = kids.ItemCount();
                for (int i = 0; i < count; i++)
                {
                    IndirectObjectEntry kidReference = kids.GetItem(i) as IndirectObjectEntry;
                    PdfObjectDictionary kidDic = CrossTable.WriteObject(kidReference) as PdfObjectDictionary;
                    IndirectReference pageReference = null;
                    // A kid's own P entry wins; otherwise the parent's P is used. A kid with
                    // neither is skipped.
                    if (kidDic.ContainsName("P"))
                    {
                        pageReference = CrossTable.GetReference(kidDic.GetValue("P"));
                    }
                    else if (fieldDic.ContainsName("P"))
                    {
                        pageReference = CrossTable.GetReference(fieldDic.GetValue("P"));
                    }
                    if (pageReference != null)
                    {
                        PdfObjectDictionary pageDic = CrossTable.WriteObject(pageReference) as PdfObjectDictionary;
                        if (pageDic.ContainsName("Annots"))
                        {
                            PdfArray2 annots = CrossTable.WriteObject(pageDic.GetValue("Annots")) as PdfArray2;
                            annots.Remove(kidReference);
                            annots.MarkModified();
                            pageDic.PutEntry("Annots", annots);
                        }
                    }
                }
                // Returns after the kids, so the parent itself is never removed from any page
                // here.
                return;
            }
            IndirectReference reference = null;
            // A field without Kids is its own widget annotation. Its page comes from P when
            // present, otherwise from field.Page.
            if (fieldDic.ContainsName("P"))
            {
                reference = CrossTable.GetReference(fieldDic.GetValue("P"));
            }
            else
            {
                reference = CrossTable.GetReference(field.Page.Dictionary);
            }
            PdfObjectDictionary page = CrossTable.WriteObject(reference) as PdfObjectDictionary;
            if (page.ContainsName("Annots"))
            {
                PdfArray2 pageAnnots = CrossTable.WriteObject(page.GetValue("Annots")) as PdfArray2;
                // The reference is removed from the page's Annots, the array is marked modified,
                // and it is put back so the change is saved.
                pageAnnots.Remove(new IndirectObjectEntry(fieldDic));
                pageAnnots.MarkModified();
                page.PutEntry("Annots", pageAnnots);
            }
        }

        /// <summary>
        /// Clears the kids of the field.
        /// </summary>
        /// <param name="field">The field.</param>
        internal void ResetAppearanceState(PdfField field)
        {
            PdfObjectDictionary fieldDic = field.Dictionary;
            // Empties the Kids array in place and writes it back, so the field keeps an empty Kids
            // entry rather than losing the key.
            if (fieldDic.ContainsName("Kids"))
            {
                PdfArray2 kids = m_crossTable.WriteObject(fieldDic.GetValue("Kids")) as PdfArray2;
                kids.Clear();
                fieldDic.PutEntry("Kids", kids);
            }
        }

		#endregion Methods

        /// <summary>
        /// Position in the field tree while it is walked.
        /// </summary>
        private class FieldCursor
        {
            /// <summary>
            /// Index of the item in m_node whose Kids were entered. The walk resumes at this index
            /// plus one after those kids are finished.
            /// </summary>
            private int m_index;

            private PdfArray2 m_node;

            internal PdfArray2 GetNode()
            {
                return m_node;
            }

            internal void SetNode(PdfArray2 node)
            {
                m_node = node;
            }

            internal int GetIndex()
            {
                return m_index;
            }

            internal void SetIndex(int index)
            {
                m_index = index;
            }

            internal FieldCursor(PdfArray2 node, int index)
            {
                m_node = node;
                m_index = index;
            }
        }
	}
}
