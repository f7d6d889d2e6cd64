/*
 * Builds and maintains the typed field widgets of a PDF form and keeps the form's "Fields" array
 * in step with them. The constructor walks the form's terminal field dictionaries and picks a
 * widget class for each from its type name and numeric flags. It then adds each one through DoAdd,
 * which checks names against fieldNames and renames or rejects duplicates. Lookups by name go
 * through IndexOfField, whose name caches are built from the list on first use. The export-value
 * queries scan the form's raw field items and their appearance dictionaries, then map the names
 * they find back to widgets.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Exceptions;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    /// <summary>
    /// A field collection bound to one PdfFormWidget; most overrides call into that form, so the
    /// parameterless constructor leaves it without one and the form must be set through FormWidget
    /// before adding or removing.
    /// </summary>
    public class PdfFormFieldWidgetCollection : PdfFieldCollection
    {
        /// <summary>
        /// Owning form; supplies the cross table, the form dictionary holding "Fields", the
        /// AutoNaming switch and RemoveField.
        /// </summary>
        private PdfFormWidget form = null;
        /// <summary>
        /// Full field names in list order, filled on the first IndexOfField call.
        /// </summary>
        private List<String> nameCache;
        /// <summary>
        /// The part of each full name before the first '[', kept at the same positions as
        /// nameCache.
        /// </summary>
        private List<String> shortNameCache;
        /// <summary>
        /// ActualFieldName of each widget, filled only when a lookup misses both nameCache and
        /// shortNameCache.
        /// </summary>
        private List<string> actualNameCache = null;
        private List<string> actualShortNameCache = null;

        /// <summary>
        /// Positional access; rejects indexes outside 0 to Count-1 itself rather than relying on
        /// the list.
        /// </summary>
        public override PdfField this[int index]
        {
            get
            {
                int tempCount = List.Count;
                if (index < 0 || index >= tempCount)
                {
                    throw new IndexOutOfRangeException("索引超出范围");
                }
                return List[index] as PdfField;
            }
        }

        /// <summary>
        /// Name lookup that fails loudly: null gives ArgumentNullException, an empty string or a
        /// name IndexOfField cannot match gives ArgumentException.
        /// </summary>
        public PdfField this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException( "");
                }
                if (name == string.Empty)
                {
                    throw new ArgumentException( "");
                }
                else
                {
                    int i = IndexOfField(name);
                    if (i == -1)
                        throw new ArgumentException("");

                    return this[i];
                    
                }

            }
        }

        public PdfFormWidget FormWidget
        {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Names recorded by DoAdd; IsNewFieldName and the rename check test against this list, not
        /// against the live list contents.
        /// </summary>
        private List<String> fieldNames = new List<string>();

        public List<String> FieldNames
        {
            get { return fieldNames; }
        }

        /// <summary>
        /// The form must not be null; each terminal field becomes a widget in order, and
        /// dictionaries whose type is not recognised are skipped.
        /// </summary>
        internal PdfFormFieldWidgetCollection(PdfFormWidget form)
        {
            if (form == null)
            {
                throw new ArgumentException("");
            }
            else
            {
                this.form = form;

                // Adding through DoAdd means duplicate terminal names are auto-renamed or raise
                // PdfDocumentException, depending on form.AutoNaming.
                for (int i = 0, count = this.form.TerminalFields.Count; i < count; i++)
                {
                    PdfField pdfField = CreateWidgetAt(i);
                    if (null != pdfField)
                    {
                        DoAdd(pdfField);
                    }
                }
            }

        }

        /// <summary>
        /// Internal entry point that applies the same name checks and "Fields" bookkeeping as
        /// DoAdd.
        /// </summary>
        internal void AppendField(PdfField item)
        {
            DoAdd(item);
        }

        public PdfFormFieldWidgetCollection()
        {
        }

        /// <summary>
        /// Creates the widget for the terminal field dictionary at this position in
        /// form.TerminalFields.
        /// </summary>
        private PdfField CreateWidgetAt(int index)
        {
            PdfDictionary acroFieldDictionary = form.TerminalFields[index];

            return CreateWidget(acroFieldDictionary);
        }
        /// <summary>
        /// Returns null when the type cannot be determined; otherwise the matching widget class is
        /// built over the same dictionary and cross table.
        /// </summary>
        internal PdfField CreateWidget(PdfDictionary formFieldDictionary)
        {
            PdfCrossTable crossTable = form.CrossTable;
            PdfField field = null;
            PdfString fieldTypeName
                = PdfFieldWidget.GetValue(formFieldDictionary, crossTable, "Subtype", true) as PdfString;
            // The type name comes from the "Subtype" entry looked up with GetValue;
            // GetFieldWidgetType combines it with the dictionary's numeric flags.
            PdfFieldWidgetTypes pdfFieldWidgetTypes = GetFieldWidgetType(fieldTypeName, formFieldDictionary, crossTable);
            if (pdfFieldWidgetTypes == PdfFieldWidgetTypes.Null)
            {
                return null;
            }
            switch (pdfFieldWidgetTypes)
            {
                case PdfFieldWidgetTypes.PushButton:
                    field = CreateButton(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.CheckBox:
                    field = CreateCheckBox(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.RadioButton:
                    field = CreateRadioButtonList(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.TextField:
                     field = CreateTextBox(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.ListBox:
                    field = CreateListBox(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.ComboBox:
                    field = CreateComboBox(formFieldDictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.SignatureField:
                    System.Threading.Thread.Sleep(100);
                    field = CreateSignatureField(formFieldDictionary, crossTable);
                    break;
            }

            // The created widget gets this collection's form widget and subscribes CheckFieldName
            // to BeforeNameChanges, so a later rename to a name already in fieldNames raises
            // ArgumentException.
            PdfFieldWidget widgetField = field as PdfFieldWidget;
            
            widgetField.FormWidget = FormWidget;
            if (widgetField != null)
            {
                widgetField.BeforeNameChanges += CheckFieldName;
            }
            return field;
        }
        /// <summary>
        /// Each Create method wraps the dictionary in one widget class and binds it to the form;
        /// DoAdd binds it again when the widget is added.
        /// </summary>
        private PdfField CreateSignatureField(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field= new PdfSignatureFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateListBox(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfListBoxWidgetFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateComboBox(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfComboBoxWidgetFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateTextBox(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfTextBoxFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateRadioButtonList(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfRadioButtonListFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateCheckBox(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfCheckBoxWidgetFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        private PdfField CreateButton(PdfDictionary formFieldDictionary, PdfCrossTable crossTable)
        {
            PdfField field = new PdfButtonWidgetFieldWidget(formFieldDictionary, crossTable);
            field.SetForm(form);
            return field;
        }
        /// <summary>
        /// Maps a type name and flag bits to a widget kind; a missing name or an unknown type
        /// yields Null.
        /// </summary>
        private PdfFieldWidgetTypes GetFieldWidgetType(
            PdfString fieldTypeName,
            PdfDictionary acroFormField,
            PdfCrossTable crossTable)
        {
            PdfFieldWidgetTypes widgetType = PdfFieldWidgetTypes.Null;
            if (PdfString.AreSameName(fieldTypeName, null))
            {
                return widgetType;
            }
            // A missing or non-numeric flags entry leaves num at 0, which selects CheckBox for
            // "btn" and ListBox for "ch".
            String fieldType = fieldTypeName.EncodedValue();
            NumericPrimitive flags
                = PdfFieldWidget.GetValue(acroFormField, crossTable, "FT", true) as NumericPrimitive;
            int num = 0;
            if (flags != null)
            {
                num = flags.IntValue();
            }
            // Matching is case-insensitive, so "Btn" and "btn" are handled the same.
            switch (fieldType.ToLower())
            {
                case "btn":
                    // The 65536 bit is tested first, so a value with both 65536 and 32768 set,
                    // such as 98304, gives PushButton rather than RadioButton.
                    if ((num & 65536) != 0)
                    {
                        widgetType = PdfFieldWidgetTypes.PushButton;
                    }
                    else if ((num & 32768) != 0)
                    {
                        widgetType = PdfFieldWidgetTypes.RadioButton;
                    }
                    else
                    {
                        widgetType = PdfFieldWidgetTypes.CheckBox;
                    }
                    break;
                case "tx":
                    widgetType = PdfFieldWidgetTypes.TextField;
                    break;
                case "ch":
                    // The 131072 bit alone separates ComboBox from ListBox.
                    if ((num & 131072) != 0)
                    {
                        widgetType = PdfFieldWidgetTypes.ComboBox;
                    }
                    else
                    {
                        widgetType = PdfFieldWidgetTypes.ListBox;
                    }
                    break;
                case "sig":
                    widgetType = PdfFieldWidgetTypes.SignatureField;
                    break;
            }
            return widgetType;
        }


        /// <summary>
        /// Adds a field to the form's "Fields" array and to this list; a null field returns -1 and
        /// changes nothing.
        /// </summary>
        protected override int DoAdd(PdfField field)
        {
            if (field == null)
            {
                return -1;
            }
            field.SetForm(form);
            PdfArray afArray = null;
            // When the form dictionary has no "Fields" entry a new array is started and stored
            // through SetOrRemove below.
            if (form.Dictionary.HasName("Fields"))
            {
                afArray = form.CrossTable.ResolveReference(form.Dictionary.GetValue("Fields")) as PdfArray;
            }
            else
            {
                afArray = new PdfArray();
            }
            PdfReferenceHolder reference = new PdfReferenceHolder((IPdfWrapper)field);
            // A field already referenced in "Fields" skips the name check and is only added to the
            // list.
            if (!afArray.Contains(reference))
            {
                // A new name is appended as-is and the array is written back to the form
                // dictionary.
                if (IsNewFieldName(field.Name))
                {
                    afArray.Add(new PdfReferenceHolder((IPdfWrapper)field));
                    form.Dictionary.SetOrRemove("Fields", afArray);
                }
                else if (form.AutoNaming)
                {
                    // With AutoNaming on, a duplicate gets a suffixed name before it is
                    // referenced, so fieldNames records the renamed value.
                    string tempFieldName = MakeUniqueName(field.Name);
                    field.ApplyName(tempFieldName);

                    afArray.Add(new PdfReferenceHolder((IPdfWrapper)field));
                    form.Dictionary.SetOrRemove("Fields", afArray);
                }
                else
                {
                    // With AutoNaming off, a duplicate name aborts the add before either the array
                    // or the list is changed.
                    throw new PdfDocumentException
                        (String.Format("duplicate field name '{0}' in FormWidget", field.Name));
                }
            }

            // The name is recorded even when the field was already in "Fields", and base.DoAdd
            // supplies the returned index.
            fieldNames.Add(field.Name);
            int index = base.DoAdd(field);
            return index;
        }

        /// <summary>
        /// Inserting at Count appends. Only fields that are not PdfFieldWidget get a "Fields" entry
        /// at the same index. No name check is applied here.
        /// </summary>
        protected override void DoInsert(int index, PdfField field)
        {

            if (index < 0 || index > List.Count)
                throw new IndexOutOfRangeException();

            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            field.SetForm(form);

            if (!(field is PdfFieldWidget))
            {
                PdfArray arry = null;
                if (form.Dictionary.HasName("Fields"))
                {
                    arry = form.CrossTable.ResolveReference(form.Dictionary.GetValue("Fields")) as PdfArray;
                }
                else
                {
                    arry = new PdfArray();
                }
                arry.Insert(index, new PdfReferenceHolder((IPdfWrapper)field));
                form.Dictionary.SetOrRemove("Fields", arry);
            }
            base.DoInsert(index, field);
        }
        /// <summary>
        /// Any field is removed from the form before it leaves the list.
        /// </summary>
        protected override void DoRemove(PdfField field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            form.RemoveField(field);

            base.DoRemove(field);
        }

        /// <summary>
        /// Unlike DoRemove, only PdfFieldWidget items are removed from the form; other items leave
        /// the list alone.
        /// </summary>
        protected override void DoRemoveAt(int index)
        {
            if (index < 0 || index >= List.Count)
                throw new IndexOutOfRangeException();
            var item = List[index] as PdfField;
            if (item is PdfFieldWidget)
            {
                form.RemoveField(item);
            }
            base.DoRemoveAt(index);
        }

        /// <summary>
        /// Removes every widget from the form before the list is emptied; non-widget items are
        /// skipped.
        /// </summary>
        protected override void DoClear()
        {
            for (int i = 0, count = List.Count; i < count; i++)
            {
                PdfFieldWidget widget = List[i] as PdfFieldWidget;
                if (null == widget)
                {
                    continue;
                }
                form.RemoveField(widget);
            }
            base.DoClear();
        }
        /// <summary>
        /// Case-sensitive check against fieldNames.
        /// </summary>
        internal bool IsNewFieldName(string name)
        {
            return !fieldNames.Contains(name);
        }

        /// <summary>
        /// Appends 0, 1, 2 and so on to the base name until the result matches no current list
        /// name. For "Text1" with "Text1" and "Text10" present, it tries "Text10", then returns
        /// "Text11".
        /// </summary>
        internal string MakeUniqueName(string name)
        {
            // The candidates are checked against the names of the current list items, not against
            // fieldNames.
            List<String> cacheList = new List<string>();
            foreach (PdfField field in this.List)
            {
                cacheList.Add(field.Name);
            }
            string tempName = name;
            int i = 0;

            while (true)
            {
                if (cacheList.IndexOf(tempName) != -1)
                {
                    tempName = name + i;
                    i++;
                    continue;
                }
                else
                {
                    return tempName;
                }
            }
        }

        /// <summary>
        /// Adds a raw dictionary to the list and a reference to it in Items directly, without a
        /// name check and without recording it in fieldNames.
        /// </summary>
        internal void AddTerminalField(PdfDictionary formFieldDictionary)
        {
            if (formFieldDictionary == null)
            {
                throw new ArgumentNullException("");
            }
            List.Add(formFieldDictionary);
            Items.Add(new PdfReferenceHolder((IPdfPrimitive)formFieldDictionary));
        }

        /// <summary>
        /// Handler for BeforeNameChanges; throwing here stops the rename.
        /// </summary>
        private void CheckFieldName(string name)
        {
            if (!IsNewFieldName(name))
            {
                throw new ArgumentException("");
            }
        }
        /// <summary>
        /// Finds a list position by name in four passes: full names, then names cut at the first
        /// '[', then widget ActualFieldName, then that name cut at '['. The first matching index
        /// wins, and -1 means none matched.
        /// </summary>
        private int IndexOfField(string name)
        {
            int index = -1;
            if (nameCache == null)
            {
                nameCache = new List<string>();
                shortNameCache = new List<string>();
                foreach (PdfField field in this.List)
                {
                    nameCache.Add(field.Name);
                    // For "Group[0]" the short form is "Group", so asking for "Group" finds the
                    // first such entry.
                    shortNameCache.Add(field.Name.Split('[')[0]);
                }
            }
            // Full-name matches come before short-name ones, so an exact name always beats a
            // shortened one.
            if (nameCache.Contains(name))
            {
                index = nameCache.IndexOf(name);
            }
            else if (shortNameCache.Contains(name))
            {
                index = shortNameCache.IndexOf(name);
            }
            if (index >= 0)
            {
                return index;
            }
            // Actual names are only collected when both name passes miss.
            if (actualNameCache == null)
            {
                actualNameCache = new List<string>();
                actualShortNameCache = new List<string>();
                foreach (PdfFieldWidget itemWidget in List)
                {
                    actualNameCache.Add(itemWidget.ActualFieldName);
                    actualShortNameCache.Add(itemWidget.ActualFieldName.Split('[')[0]);
                }
            }
            if (actualNameCache.Contains(name))
            {
                index = actualNameCache.IndexOf(name);
            }
            else if (actualShortNameCache.Contains(name))
            {
                index = actualShortNameCache.IndexOf(name);
            }
            return index;
        }

        /// <summary>
        /// Returns true with the item cast to PdfFieldWidget when IndexOfField finds the name;
        /// widget is null otherwise.
        /// </summary>
        internal bool TryGetWidget(string name, out PdfFieldWidget widget)
        {
            widget = null;
            int index = IndexOfField(name);
            if (index > -1)
            {
                widget = List[index] as PdfFieldWidget;
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a match, value is the Text of the item taken as a text box; otherwise value stays
        /// empty and the result is false.
        /// </summary>
        internal bool TryGetTextValue(string name, out string value)
        {
            value = string.Empty;
            int index = IndexOfField(name);
            if (index > -1)
            {
                value = (List[index] as PdfTextBoxFieldWidget).Text;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects, in the order of the form's raw field items, the names of fields whose normal
        /// appearance offers this export value. Entries may be direct dictionaries or references,
        /// and fields yielding an empty name are left out.
        /// </summary>
        public List<string> GetFieldNameByExportValue(string exportValue)
        {
            List<string> names = new List<string>();

            PdfArray items = form.FieldsWidget.Items;
            foreach (IPdfPrimitive item in items)
            {
                PdfDictionary field = null;
                if (item is PdfDictionary)
                {
                    field = item as PdfDictionary;
                }
                else if (item is PdfReferenceHolder)
                {
                    field = (item as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                String fname = FindNameByExportValue(field, exportValue);
                if (String.IsNullOrEmpty(fname))
                    continue;
                names.Add(fname);
            }
            return names;
        }

        /// <summary>
        /// An empty string means no match. The returned name is the text of the field's "Rect"
        /// entry, or empty when it has none.
        /// </summary>
        private String FindNameByExportValue(PdfDictionary field, string exportValue)
        {
            if (field == null)
                return String.Empty;
            String name = String.Empty;
            if (field.HasName("Rect"))
            {
                name = (field.GetValue("Rect") as global::PdfString).ReadText();
            }
            // A field with its own appearance is judged on that alone and its kids are not
            // examined.
            if (field.HasName("AP"))
            {
                PdfDictionary appearance = null;
                if (field.GetValue("AP") is PdfDictionary)
                {
                    appearance = field.GetValue("AP") as PdfDictionary;
                }
                else if (field.GetValue("AP") is PdfReferenceHolder)
                {
                    appearance = (field.GetValue("AP") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                if (HasExportValue(appearance, exportValue))
                {
                    return name;
                }
                return String.Empty;
            }
            // Without an appearance, each kid that has one is checked, and the first kid offering
            // the value returns the field's name.
            if (!field.HasName("Kids"))
                return String.Empty;
            PdfArray kids = null;
            if (field.GetValue("Kids") is PdfArray)
            {
                kids = field.GetValue("Kids") as PdfArray;
            }
            if (kids == null)
                return String.Empty;
            foreach (IPdfPrimitive item in kids)
            {
                PdfDictionary kid = null;
                if (item is PdfDictionary)
                {
                    kid = item as PdfDictionary;
                }
                else if (item is PdfReferenceHolder)
                {
                    kid = (item as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                if (kid == null || !kid.HasName("AP"))
                    continue;
                PdfDictionary appearance = null;
                if (kid.GetValue("AP") is PdfDictionary)
                {
                    appearance = kid.GetValue("AP") as PdfDictionary;
                }
                else if (kid.GetValue("AP") is PdfReferenceHolder)
                {
                    appearance = (kid.GetValue("AP") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                if (HasExportValue(appearance, exportValue))
                {
                    return name;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Looks for the export value among the keys of the normal ("N") appearance dictionary,
        /// which may be inline or referenced; absent or empty dictionaries give false.
        /// </summary>
        private bool HasExportValue(PdfDictionary appearance, string exportValue)
        {
            if (appearance == null || appearance.ItemCount() <= 0)
                return false;
            if (!appearance.HasName("N"))
                return false;
            PdfDictionary normal = null;
            if (appearance.GetValue("N") is PdfDictionary)
            {
                normal = appearance.GetValue("N") as PdfDictionary;
            }
            else if (appearance.GetValue("N") is PdfReferenceHolder)
            {
                normal = (appearance.GetValue("N") as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            if (normal == null || normal.ItemCount() <= 0)
                return false;
            // "Off" is never a match, so asking for "Off" returns false; other keys must equal the
            // export value exactly.
            foreach (PdfString item in normal.GetKeys())
            {
                if ("Off".Equals(item.EncodedValue()))
                {
                    continue;
                }
                if (!exportValue.Equals(item.EncodedValue()))
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the names from GetFieldNameByExportValue back into fields; names IndexOfField
        /// cannot match are dropped.
        /// </summary>
        public List<PdfField> GetFieldsByExportValue(string exportValue)
        {
            List<PdfField> list = new List<PdfField>();
            List<string> names = GetFieldNameByExportValue(exportValue);
            int index = 0;
            foreach (var item in names)
            {
                // The index found in this collection is used to read from FormWidget.FieldsWidget.
                index = IndexOfField(item);
                if (index >= 0)
                    list.Add(FormWidget.FieldsWidget[index]);
            }
            return list;
        }
    }
}
