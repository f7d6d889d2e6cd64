/*
 * Builds and maintains the list of form fields for a PdfFormWidget, keeping it in step with the
 * field array stored in the form's own dictionary. The internal constructor walks the widget's
 * terminal field dictionaries, classifies each by its type name and flag bits, wraps it in a
 * matching field widget, and adds it through DoAdd. DoAdd, DoInsert, DoRemove, DoRemoveAt and
 * DoClear each update the form (its dictionary entry or its RemoveField call) before delegating to
 * the base collection. Names added through DoAdd are recorded in fieldNames, which drives
 * duplicate checks both on add and when a field tries to rename itself. Lookups by name go through
 * IndexOf, which caches name lists on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of form fields.
    /// </summary>
    public class PdfFormFieldWidgetCollection : PdfFieldCollection
    {
        #region Fields
        /// <summary>
        /// Names of every field that has passed through DoAdd, in add order; IsNameAvailable and
        /// OnBeforeNameChanges treat a name as taken exactly when it appears here.
        /// </summary>
        List<string> fieldNames = new List<string>();

        /// <summary>
        /// The owning form; its Dictionary, CrossTable, TerminalFields and AutoNaming settings are
        /// read by the add, insert and creation paths below.
        /// </summary>
        private PdfFormWidget fFormWidget;
        /// <summary>
        /// Lookup caches for IndexOf: full field names and their part before the first '['
        /// character, built on the first name lookup and reused on later ones.
        /// </summary>
        private List<string> nameList;
        private List<string> baseNameList;
        /// <summary>
        /// Second-stage lookup caches holding each widget's ActualFieldName and its part before
        /// '[', built only when a name is not found in the first pair.
        /// </summary>
        private List<string> actualNameList;
        private List<string> actualBaseNameList;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormFieldWidgetCollection"/> class.
        /// </summary>
        /// <param name="formWidget">The form widget.</param>
        internal PdfFormFieldWidgetCollection(PdfFormWidget formWidget)
        {

            // The form widget must be present because every later step reads its terminal fields,
            // dictionary and cross table.
            if (formWidget == null)
                throw new ArgumentException("formWidget");

            fFormWidget = formWidget;
            // The count is taken once before the loop, so one field is attempted per terminal
            // field dictionary present at construction time.
            for (int i = 0, len = fFormWidget.TerminalFields.Count; i < len; ++i)
            {
                PdfField pdfField = CreatePdfField(i);
                // Dictionaries whose type cannot be classified come back as null and are skipped,
                // so the collection may hold fewer entries than TerminalFields.
                if (pdfField == null)
                    continue;
                DoAdd(pdfField);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormFieldWidgetCollection"/> class.
        /// </summary>
        public PdfFormFieldWidgetCollection()
            : base()
        {

        }

        #endregion



        #region Properties
        /// <summary>
        /// Gets a <see cref="PdfField"/> element with the specified index.
        /// </summary>
        public override PdfField this[int index]
        {
            get
            {
                int count = List.Count;

                // Valid indices run from 0 to Count - 1; an entry that is not a PdfField is
                // returned as null by the cast below.
                if (index < 0 || index >= count)
                    throw new IndexOutOfRangeException("Invalid index.");

                return List[index] as PdfField;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfField"/> element with the specified name.
        /// </summary>
        public PdfField this[string name]
        {
            get
            {
                // A null name, an empty name and a name with no match each throw, so this indexer
                // never returns for a missing field.
                if (name == null)
                    throw new ArgumentNullException("name");

                if (name == string.Empty)
                    throw new ArgumentException("Invalid name.");

                // IndexOf tries full names first, then base names before '[', then the same two
                // forms of ActualFieldName, and returns -1 when none match.
                int index = IndexOf(name);
                if (index == -1)
                    throw new ArgumentException("Invalid name.");

                return this[index];
            }
        }

        /// <summary>
        /// Gets all of the form fields in <see cref="PdfFormWidget"/>.
        /// </summary>
        public PdfFormWidget FormWidget
        {
            get
            {
                return fFormWidget;
            }
            set
            {
                fFormWidget = value;
            }
        }

        /// <summary>
        /// Gets all of the fields name in <see cref="PdfFormWidget"/>.
        /// </summary>
        public List<string> FieldNames
        {
            get
            {
                // The live list is returned, so callers see later additions and any change they
                // make affects IsNameAvailable.
                return this.fieldNames;
            }
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Creates the field object for the terminal field with the specified index.
        /// </summary>
        /// <param name="index">The index of the terminal field.</param>
        /// <returns>The created field, or null if the field type is unknown.</returns>
        private PdfField CreatePdfField(int index)
        {
            PdfDictionary dictionary = fFormWidget.TerminalFields[index];
            PdfDocumentWriter2 crossTable = fFormWidget.CrossTable;
            PdfField field = null;
            // Reads the field's type name entry; the final argument is passed through to
            // PdfFieldWidget.GetValue, and a value that is not a PdfName becomes null and leads to
            // the Null type below.
            PdfName fieldType = PdfFieldWidget.GetValue(dictionary, crossTable, PdfNamedAction.DecryptString("", 6), true) as PdfName;
            PdfFieldWidgetTypes type = GetFieldType(fieldType, dictionary, crossTable);

            // An unrecognised or missing type name yields no field, which the constructor treats
            // as a dictionary to skip.
            if (type == PdfFieldWidgetTypes.Null)
                return null;

            switch (type)
            {
                case PdfFieldWidgetTypes.PushButton:
                    field = CreateButtonField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.CheckBox:
                    field = CreateCheckBoxField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.RadioButton:
                    field = CreateRadioButtonField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.TextField:
                    field = CreateTextBoxField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.ListBox:
                    field = CreateListBoxField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.ComboBox:
                    field = CreateComboBoxField(dictionary, crossTable);
                    break;
                case PdfFieldWidgetTypes.SignatureField:
                    Thread.Sleep(100);
                    field = CreateSignatureField(dictionary, crossTable);
                    break;
            }

            PdfFieldWidget fieldWidget = field as PdfFieldWidget;
            fieldWidget.FormWidget = FormWidget;
            if (fieldWidget != null)
                fieldWidget.BeforeNameChanges += OnBeforeNameChanges;

            return field;
        }

        /// <summary>
        /// Creates a signature field.
        /// </summary>
        private PdfField CreateSignatureField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            // Each factory below wraps the same dictionary and cross table in its specific widget
            // type and attaches it to this collection's form before returning it.
            PdfField field = new PdfSignatureFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a list box field.
        /// </summary>
        private PdfField CreateListBoxField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfListBoxWidgetFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a combo box field.
        /// </summary>
        private PdfField CreateComboBoxField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfComboBoxWidgetFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a text box field.
        /// </summary>
        private PdfField CreateTextBoxField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfTextBoxFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a radio button list field.
        /// </summary>
        private PdfField CreateRadioButtonField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfRadioButtonListFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a check box field.
        /// </summary>
        private PdfField CreateCheckBoxField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfCheckBoxWidgetFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Creates a push button field.
        /// </summary>
        private PdfField CreateButtonField(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            PdfField field = new PdfButtonWidgetFieldWidget(dictionary, crossTable);
            field.SetForm(FormWidget);
            return field;
        }

        /// <summary>
        /// Determines the type of a field from its type name and flags.
        /// </summary>
        private PdfFieldWidgetTypes GetFieldType(PdfName fieldType, PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            // Null is returned when the type name is missing or matches none of the four compared
            // names.
            PdfFieldWidgetTypes type = PdfFieldWidgetTypes.Null;

            if (fieldType == null)
                return type;

            string typeName = fieldType.GetValue();
            // The flag value defaults to 0 when the entry is absent or not a number, which selects
            // the check box and list box branches below.
            PdfNumber flagsNumber = PdfFieldWidget.GetValue(dictionary, crossTable, PdfNamedAction.DecryptString("", 8), true) as PdfNumber;
            int flags = 0;
            if (flagsNumber != null)
                flags = flagsNumber.GetStatus();

            // Type names are compared after lowering case, so any casing of a recognised name is
            // accepted.
            string lowerName = typeName.ToLower();
            if (lowerName == PdfNamedAction.DecryptString("", 8))
            {
                // Flag bits are tested in order, so the first match wins: flags 98304 (65536 +
                // 32768) give PushButton, flags 32768 alone give RadioButton, and 0 gives
                // CheckBox.
                if ((flags & 65536) != 0)
                    type = PdfFieldWidgetTypes.PushButton;
                else if ((flags & 32768) != 0)
                    type = PdfFieldWidgetTypes.RadioButton;
                else
                    type = PdfFieldWidgetTypes.CheckBox;
            }
            else if (lowerName == PdfNamedAction.DecryptString("", 8))
            {
                type = PdfFieldWidgetTypes.TextField;
            }
            else if (lowerName == PdfNamedAction.DecryptString("", 8))
            {
                // Within this branch only bit 131072 matters: flags 131072 or 196608 give
                // ComboBox, and 0 or 65536 give ListBox.
                if ((flags & 131072) != 0)
                    type = PdfFieldWidgetTypes.ComboBox;
                else
                    type = PdfFieldWidgetTypes.ListBox;
            }
            else if (lowerName == PdfNamedAction.DecryptString("", 8))
            {
                type = PdfFieldWidgetTypes.SignatureField;
            }

            return type;
        }

        /// <summary>
        /// Adds the specified field.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>The index of the added field.</returns>
        protected override int DoAdd(PdfField field)
        {
            int result = -1;

            // A null field is ignored and reported as -1 rather than throwing, so the constructor
            // and other callers can pass unchecked results.
            if (field == null)
                return result;

            field.SetForm(fFormWidget);
            PdfArray fields = null;

            // Uses the form's existing field array when present; otherwise a new empty array is
            // created, which only becomes part of the dictionary once SetItem stores it below.
            if (fFormWidget.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 7)))
                fields = fFormWidget.CrossTable.ResolveReference(fFormWidget.Dictionary.GetItem(PdfNamedAction.DecryptString("", 7))) as PdfArray;
            else
                fields = new PdfArray();

            PdfReferenceHolder reference = new PdfReferenceHolder(field);
            // A field already referenced by the form's array is not appended again, but its name
            // is still recorded and it is still added to the base list below.
            if (!fields.Contains(reference))
            {
                // Name checks use fieldNames, so only names added through this method count as
                // taken.
                if (IsNameAvailable(field.Name))
                {
                    fields.Add(new PdfReferenceHolder(field));
                    fFormWidget.Dictionary.SetItem(PdfNamedAction.DecryptString("", 7), fields);
                }
                else
                {
                    // With AutoNaming off a duplicate name stops the add with an exception; with
                    // it on, the field is renamed before being stored.
                    if (!fFormWidget.AutoNaming)
                        throw new PdfDocumentException(string.Format(defaultFieldName, field.Name));

                    // For example, if "Name" is taken the field becomes "Name0", or "Name1" if
                    // "Name0" is also in use.
                    string name = MakeUniqueName(field.Name);
                    field.ApplyName(name);
                    fields.Add(new PdfReferenceHolder(field));
                    fFormWidget.Dictionary.SetItem(PdfNamedAction.DecryptString("", 7), fields);
                }
            }

            // The name is recorded after any renaming, so fieldNames holds the name the field
            // actually ends up with.
            fieldNames.Add(field.Name);
            result = base.DoAdd(field);
            return result;
        }

        /// <summary>
        /// Inserts the field at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="field">The field.</param>
        protected override void DoInsert(int index, PdfField field)
        {
            // An index equal to Count is allowed and appends at the end.
            if (index < 0 || index > List.Count)
                throw new IndexOutOfRangeException();

            if (field == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));

            field.SetForm(fFormWidget);

            // Only fields that are not PdfFieldWidget instances are written into the form
            // dictionary's array, at the same index as in the collection.
            if (!(field is PdfFieldWidget))
            {
                PdfArray fields = null;

                if (fFormWidget.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)))
                    fields = fFormWidget.CrossTable.ResolveReference(fFormWidget.Dictionary.GetItem(PdfNamedAction.DecryptString("", 17))) as PdfArray;
                else
                    fields = new PdfArray();

                fields.Insert(index, new PdfReferenceHolder(field));
                // Storing the array back ensures a newly created array becomes part of the form
                // dictionary.
                fFormWidget.Dictionary.SetItem(PdfNamedAction.DecryptString("", 17), fields);
            }

            base.DoInsert(index, field);
        }

        /// <summary>
        /// Removes the specified field.
        /// </summary>
        /// <param name="field">The field.</param>
        protected override void DoRemove(PdfField field)
        {
            if (field == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));

            // The field is detached from the form before it leaves the collection's own list.
            fFormWidget.RemoveField(field);
            base.DoRemove(field);
        }

        /// <summary>
        /// Removes the field at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void DoRemoveAt(int index)
        {
            if (index < 0 || index >= List.Count)
                throw new IndexOutOfRangeException();

            PdfField field = List[index] as PdfField;
            // Only widget fields are removed from the form here; other entries are just dropped
            // from the collection.
            if (field is PdfFieldWidget)
                fFormWidget.RemoveField(field);

            base.DoRemoveAt(index);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        protected override void DoClear()
        {
            // Every widget field is detached from the form first, because the base clear only
            // empties the collection's own list.
            for (int i = 0, count = List.Count; i < count; ++i)
            {
                PdfFieldWidget fieldWidget = List[i] as PdfFieldWidget;
                if (fieldWidget != null)
                    fFormWidget.RemoveField(fieldWidget);
            }

            base.DoClear();
        }

        /// <summary>
        /// Determines whether the specified name is not used yet.
        /// </summary>
        internal bool IsNameAvailable(string name)
        {
            // Entries are matched exactly, including case.
            return !fieldNames.Contains(name);
        }

        /// <summary>
        /// Creates a name that no field of the collection uses.
        /// </summary>
        internal string MakeUniqueName(string name)
        {
            List<string> names = new List<string>();

            // Collision checks here use the names of the fields currently in List, not fieldNames.
            foreach (PdfField field in List)
                names.Add(field.Name);

            string newName = name;
            int index = 0;

            // Suffixes are tried from 0 upward, each appended to the original name rather than to
            // the last attempt, until one is free.
            while (names.IndexOf(newName) != -1)
            {
                newName = name + index;
                index++;
            }

            return newName;
        }

        /// <summary>
        /// Adds a terminal field dictionary.
        /// </summary>
        internal void AddTerminalField(PdfDictionary field)
        {
            if (field == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));

            // The raw dictionary goes into List while a reference to it goes into Items; the int
            // indexer's PdfField cast returns null for such an entry.
            List.Add(field);
            Items.Add(new PdfReferenceHolder(field));
        }

        /// <summary>
        /// Checks that a field may take the new name.
        /// </summary>
        private void OnBeforeNameChanges(string name)
        {
            // Throwing here blocks the rename, keeping each recorded name used by one field only.
            if (!IsNameAvailable(name))
                throw new ArgumentException(PdfNamedAction.DecryptString("", 15));
        }

        /// <summary>
        /// Gets the index of the field with the specified name.
        /// </summary>
        private int IndexOf(string name)
        {
            int index = -1;

            // The first lookup fills both caches together, so their positions line up with List
            // indices.
            if (nameList == null)
            {
                nameList = new List<string>();
                baseNameList = new List<string>();

                foreach (PdfField field in List)
                {
                    nameList.Add(field.Name);
                    // The base name is the text before the first '[', so "Group[0]" is stored as
                    // "Group" and a lookup for "Group" finds its first such field.
                    baseNameList.Add(field.Name.Split(new char[] { '[' })[0]);
                }
            }

            // An exact full-name match wins over a base-name match, and in each list the first
            // matching position is used.
            if (nameList.Contains(name))
                index = nameList.IndexOf(name);
            else if (baseNameList.Contains(name))
                index = baseNameList.IndexOf(name);

            if (index >= 0)
                return index;

            if (actualNameList == null)
            {
                actualNameList = new List<string>();
                actualBaseNameList = new List<string>();

                // This stage runs only when no stored name or base name matched.
                foreach (PdfFieldWidget fieldWidget in List)
                {
                    actualNameList.Add(fieldWidget.ActualFieldName);
                    actualBaseNameList.Add(fieldWidget.ActualFieldName.Split(new char[] { '[' })[0]);
                }
            }

            if (actualNameList.Contains(name))
                index = actualNameList.IndexOf(name);
            else if (actualBaseNameList.Contains(name))
                index = actualBaseNameList.IndexOf(name);

            // -1 here means no form of any name matched.
            return index;
        }

        /// <summary>
        /// Gets the field widget with the specified name.
        /// </summary>
        internal bool TryGetWidget(string name, out PdfFieldWidget widget)
        {
            widget = null;
            int index = IndexOf(name);

            // A match returns true even when the entry is not a PdfFieldWidget, in which case the
            // widget stays null.
            if (index > -1)
            {
                widget = List[index] as PdfFieldWidget;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the text of the text box field with the specified name.
        /// </summary>
        internal bool TryGetText(string name, out string text)
        {
            // Text defaults to empty when no field matches.
            text = string.Empty;
            int index = IndexOf(name);

            if (index > -1)
            {
                // A match is read as a text box field's Text.
                text = (List[index] as PdfTextBoxFieldWidget).Text;
                return true;
            }

            return false;
        }
        #endregion
    }
}
