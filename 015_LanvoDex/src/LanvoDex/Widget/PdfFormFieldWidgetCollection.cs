/*
 * Keeps the typed form fields of a loaded PDF form widget in a list and mirrors each addition, and
 * each insertion of a widget, into an array stored in the form widget's dictionary. Construction
 * walks the widget's terminal field dictionaries, reads each one's FT and Ff entries to pick a
 * widget class, builds it and adds it through DoAdd, which keeps names unique or renames when
 * AutoNaming is on. Removing or clearing first lets the form widget sync signature appearances.
 * Name lookups use caches of full and bracket-stripped names built on first use, and export-value
 * searches scan the form's field dictionaries and map matching names back to fields.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Fields;
using LanvoDex.General;
using LanvoDex.Xfa;

namespace LanvoDex.Widget
{
	/// <summary> 
	/// This class is used for represent the widget field collection.
	/// </summary>
	public class PdfFormFieldWidgetCollection : PdfFieldCollection
	{
		#region Fields
		/// <summary>
		/// Owning form widget; DoAdd, DoInsert, CreateField and the removal methods all dereference
		/// it, so it must be set before any of them run.
		/// </summary>
		private PdfFormWidget formWidget;
		/// <summary>
		/// Full names of the listed fields, filled by the first IndexOfName call and reused by
		/// later lookups.
		/// </summary>
		private List<string> nameCache;
		/// <summary>
		/// Same order as nameCache but holding only the text before the first '[', so "Address[0]"
		/// is stored as "Address".
		/// </summary>
		private List<string> baseNameCache;
		/// <summary>
		/// Widget ActualFieldName values, filled only when a lookup misses both name caches.
		/// </summary>
		private List<string> widgetNameCache;
		private List<string> widgetBaseNameCache;
		/// <summary>
		/// Names recorded by DoAdd; IsNameUnique and the rename check in OnBeforeNameChanges test
		/// against this list.
		/// </summary>
		private List<string> fieldNames = new List<string>();
		#endregion

		#region Constructor
		internal PdfFormFieldWidgetCollection(PdfFormWidget formWidget)
		{
			if (formWidget == null)
			{
				throw new ArgumentException("formWidget");
			}
			this.formWidget = formWidget;
			// Each terminal field dictionary becomes a typed field; CreateField returns null when
			// the FT entry is missing or unrecognised, and such entries are skipped.
			for (int i = 0, count = this.formWidget.TerminalFields.Count; i < count; i++)
			{
				PdfField field = this.GetTerminalField(i);
				if (field == null)
				{
					continue;
				}
				// Going through DoAdd means duplicate names found while loading either throw or
				// are renamed, depending on AutoNaming.
				this.DoAdd(field);
			}
		}

		/// <summary>
		/// Leaves formWidget unset; the FormWidget setter must be assigned before fields are added.
		/// </summary>
		public PdfFormFieldWidgetCollection()
		{
		}

		internal void AddField(PdfField field)
		{
			this.DoAdd(field);
		}

		#endregion

		/// <summary> 
		/// Gets Field with specific index from <see cref="PdfFormFieldWidgetCollection"/>.
		/// </summary>
		public override PdfField this[int index]
		{
			get
			{
				if (index >= this.List.Count)
				{
					throw new IndexOutOfRangeException();
				}
				// The cast yields null when the stored item is not a PdfField, for example a raw
				// dictionary added through AddWidget.
				return (this.List[index]) as PdfField;
			}
		}

		/// <summary> 
		/// Gets Field with specific name from <see cref="PdfFormFieldWidgetCollection"/>.
		/// </summary>
		public PdfField this[string name]
		{
			get
			{
				int i;
				if (name == null)
				{
					throw new ArgumentNullException("name");
				}
				else
				{
					if (name == string.Empty)
					{
						throw new ArgumentException("name must be not empty");
					}
					// Resolution order is full name, base name, widget actual name, widget base
					// name, so "Address" matches "Address[0]" when no field is named exactly
					// "Address".
					i = this.IndexOfName(name);
				}
				if (i == -1)
				{
					throw new ArgumentException("name");
				}
				return this[i];
			}
		}

		/// <summary> 
		/// Gets or sets the PdfFormWidget.
		/// </summary>
		public PdfFormWidget FormWidget
		{
			get
			{
				return this.formWidget;
			}
			set
			{
				this.formWidget = value;
			}
		}

		/// <summary> 
		/// Gets the FieldNames that contains current <see cref="PdfFormFieldWidgetCollection"/>.
		/// </summary>
		public List<string> FieldNames
		{
			get
			{
				// Returns the internal list itself, so changes a caller makes to it change what
				// IsNameUnique reports.
				return this.fieldNames;
			}
		}

		#region Method
		private PdfField GetTerminalField(int index)
		{
			PdfObjectDictionary a = this.formWidget.TerminalFields[index];
			return this.CreateField(a);
		}

		internal PdfField CreateField(PdfObjectDictionary dictionary)
		{
			PdfFileWriter a = null;
			PdfField b = null;
			a = this.formWidget.CrossTable;
			b = null;
			// The FT entry gives the field's PDF type name; a non-name value ends up as null here
			// and is treated as an unknown type.
			PdfName c = PdfFieldWidget.atey(dictionary, a, "FT", true) as PdfName;
			PdfFieldWidgetTypes d = this.GetFieldType(c, dictionary, a);
			// Unknown or missing types return null, which the constructor uses to skip the entry.
			if (d == PdfFieldWidgetTypes.Null)
			{
				return null;
			}
			PdfFieldWidgetTypes type = d;
			switch (type)
			{
				case PdfFieldWidgetTypes.ListBox:
					b = this.CreateListBoxField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.ComboBox:
					b = this.CreateComboBoxField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.TextField:
					b = this.CreateTextBoxField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.RadioButton:
					b = this.CreateRadioButtonField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.CheckBox:
					b = this.CreateCheckBoxField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.PushButton:
					b = this.CreateButtonField(dictionary, a);
					break;
				case PdfFieldWidgetTypes.SignatureField:
					System.Threading.Thread.Sleep(100);
					b = this.CreateSignatureField(dictionary, a);
					break;
			}
			PdfFieldWidget fw = b as PdfFieldWidget;
			fw.FormWidget = this.FormWidget;
			if (fw != null)
			{
				// Subscribing lets OnBeforeNameChanges reject a rename to a name this collection
				// already recorded.
				fw.BeforeNameChanges += new PdfFieldWidget.oh(this.OnBeforeNameChanges);
			}
			return b;
		}

		private PdfField CreateSignatureField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfSignatureFieldWidget(dictionary, crossTable);
			// Each factory builds its own widget class and links it to the form widget before
			// returning; the seven factories differ only in that class.
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateListBoxField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfListBoxWidgetFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateComboBoxField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfComboBoxWidgetFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateTextBoxField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfTextBoxFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateRadioButtonField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfRadioButtonListFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateCheckBoxField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfCheckBoxWidgetFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfField CreateButtonField(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidget value = new PdfButtonWidgetFieldWidget(dictionary, crossTable);
			value.erg(this.FormWidget);
			return value;
		}

		private PdfFieldWidgetTypes GetFieldType(PdfName fieldType, PdfObjectDictionary dictionary, PdfFileWriter crossTable)
		{
			PdfFieldWidgetTypes value;
			// Without an FT name the type is Null and no field is created.
			if (!PdfName.Equal(fieldType, null))
			{
				string a = fieldType.Encoded();
				// The Ff flags refine the Btn and Ch types; a missing Ff counts as 0.
				global::PdfNumber b = PdfFieldWidget.atey(dictionary, crossTable, "Ff", true) as global::PdfNumber;
				int c = 0;
				if (b != null)
				{
					c = b.IntValue();
				}
				// Comparison is case-insensitive, so "Btn", "BTN" and "btn" all map the same way.
				string lower = a.ToLower();
				if (lower == "btn")
				{
					// Push button is tested before radio, so Ff = 65536 + 32768 gives PushButton,
					// Ff = 32768 alone gives RadioButton and Ff = 0 gives CheckBox.
					if ((65536 & c) != 0)
					{
						value = PdfFieldWidgetTypes.PushButton;
					}
					else
					{
						if ((32768 & c) != 0)
						{
							value = PdfFieldWidgetTypes.RadioButton;
						}
						else
						{
							value = PdfFieldWidgetTypes.CheckBox;
						}
					}
				}
				else
				{
					if (lower == "ch")
					{
						// For a choice field, Ff = 131072 gives ComboBox and any value without
						// that bit gives ListBox.
						if ((131072 & c) != 0)
						{
							value = PdfFieldWidgetTypes.ComboBox;
						}
						else
						{
							value = PdfFieldWidgetTypes.ListBox;
						}
					}
					else
					{
						if (lower == "tx")
						{
							value = PdfFieldWidgetTypes.TextField;
						}
						else
						{
							if (lower == "sig")
							{
								value = PdfFieldWidgetTypes.SignatureField;
							}
							else
							{
								value = PdfFieldWidgetTypes.Null;
							}
						}
					}
				}
			}
			else
			{
				value = PdfFieldWidgetTypes.Null;
			}
			return value;
		}

		protected override int DoAdd(PdfField field)
		{
			// A null field is ignored with -1 instead of throwing, which lets callers pass
			// CreateField results straight in.
			if (field == null)
			{
				return -1;
			}
			field.erg(this.formWidget);
			PdfArray2 a = null;
			// The array is taken from the form dictionary when present, otherwise started empty;
			// either way it is written back below once the field is appended.
			if (!this.formWidget.Dictionary.ContainsName(spr2078.e([30552])))
			{
				a = new PdfArray2();
			}
			else
			{
				a = this.formWidget.CrossTable.WriteObject(this.formWidget.Dictionary.izy(spr2078.e([30552]))) as PdfArray2;
			}
			IndirectObjectEntry item = new IndirectObjectEntry(field);
			// Uniqueness is checked only when the field is not already in the array, so a field
			// already present is neither renamed nor appended again.
			if (!a.Contains(item))
			{
				if (!this.IsNameUnique(field.Name))
				{
					if (!this.formWidget.AutoNaming)
					{
						throw new LanvoDex.Exceptions.PdfDocumentException(string.Format(euj, field.Name));
					}
					// MakeUniqueName picks the first free numbered variant, and ApplyName changes
					// the field's name before it is stored.
					string name = this.MakeUniqueName(field.Name);
					field.ApplyName(name);
				}
				a.Add(new IndirectObjectEntry(field));
				this.formWidget.Dictionary.PutEntry(spr2078.e([30552]), a);
			}
			// The name is recorded after any rename, so later uniqueness checks see the final
			// name.
			this.fieldNames.Add(field.Name);
			int value = base.DoAdd(field);
			return value;
		}

		protected override void DoInsert(int index, PdfField field)
		{
			// index == Count is accepted and appends at the end.
			if (index < 0 || index > this.List.Count)
			{
				throw new IndexOutOfRangeException();
			}
			if (field == null)
			{
				throw new ArgumentNullException(spr2078.e([30552]));
			}
			field.erg(this.formWidget);
			PdfArray2 a = null;
			if (!this.formWidget.Dictionary.ContainsName(spr2078.e([30552])))
			{
				a = new PdfArray2();
			}
			else
			{
				a = this.formWidget.CrossTable.WriteObject(this.formWidget.Dictionary.izy(spr2078.e([30552]))) as PdfArray2;
			}
			// Only PdfFieldWidget instances go into the dictionary array, at the same position as
			// in the list; unlike DoAdd, no renaming happens and fieldNames is not updated.
			if (field is PdfFieldWidget)
			{
				a.Insert(index, new IndirectObjectEntry(field));
				this.formWidget.Dictionary.PutEntry(spr2078.e([30552]), a);
			}
			base.DoInsert(index, field);
		}

		protected override void DoRemove(PdfField field)
		{
			if (field == null)
			{
				throw new ArgumentNullException(spr2078.e([30552]));
			}
			// The form widget is synced before the base removal, while the field is still in the
			// list.
			this.formWidget.SyncSignatureAppearance(field);
			base.DoRemove(field);
		}

		protected override void DoRemoveAt(int index)
		{
			if (index < 0 || index > this.List.Count)
			{
				throw new IndexOutOfRangeException();
			}
			PdfField value = this.List[index] as PdfField;
			// Only widgets get the signature sync here; other items are removed directly.
			if (value is PdfFieldWidget)
			{
				this.formWidget.SyncSignatureAppearance(value);
			}
			base.DoRemoveAt(index);
		}

		protected override void DoClear()
		{
			// Every widget is synced before the base clear empties the list.
			for (int i = 0, count = this.List.Count; i < count; i++)
			{
				PdfFieldWidget fw = this.List[i] as PdfFieldWidget;
				if (fw == null)
				{
					continue;
				}
				this.formWidget.SyncSignatureAppearance(fw);
			}
			base.DoClear();
		}

		internal bool IsNameUnique(string name)
		{
			return !this.fieldNames.Contains(name);
		}

		internal string MakeUniqueName(string name)
		{
			// Candidates are checked against the current list's names, not fieldNames.
			List<string> names = new List<string>();
			foreach (PdfField field in this.List)
			{
				names.Add(field.Name);
			}
			string value = name;
			int i = 0;
			// The suffix replaces rather than accumulates: with "Name" and "Name0" taken, "Name"
			// gives "Name0" and then "Name1", which is returned.
			while (names.IndexOf(value) != -1)
			{
				value = name + i;
				i++;
			}
			return value;
		}

		internal void AddWidget(PdfObjectDictionary widget)
		{
			if (widget == null)
			{
				throw new ArgumentNullException("pdfWidget");
			}
			// List and Items are kept in step, each receiving one entry per call.
			this.List.Add(widget);
			this.Items.Add(new IndirectObjectEntry(widget));
		}

		private void OnBeforeNameChanges(string name)
		{
			// Raised before the rename happens, so a clashing rename leaves the field's name
			// unchanged.
			if (!this.IsNameUnique(name))
			{
				throw new ArgumentException("Same field name");
			}
		}

		private int IndexOfName(string name)
		{
			// Both name caches are filled together in one pass so their indexes line up with List.
			if (this.nameCache == null)
			{
				this.nameCache = new List<string>();
				this.baseNameCache = new List<string>();
				foreach (PdfField field in this.List)
				{
					this.nameCache.Add(field.Name);
					this.baseNameCache.Add(field.Name.Split('[')[0]);
				}
			}
			if (this.nameCache.Contains(name))
			{
				// IndexOf returns the first match, so with duplicate base names the earliest field
				// wins.
				return this.nameCache.IndexOf(name);
			}
			else
			{
				if (this.baseNameCache.Contains(name))
				{
					return this.baseNameCache.IndexOf(name);
				}
				else
				{
					if (this.widgetNameCache == null)
					{
						this.widgetNameCache = new List<string>();
						this.widgetBaseNameCache = new List<string>();
						foreach (PdfFieldWidget fieldWidget in this.List)
						{
							this.widgetNameCache.Add(fieldWidget.ActualFieldName);
							this.widgetBaseNameCache.Add(fieldWidget.ActualFieldName.Split('[')[0]);
						}
					}
					if (this.widgetNameCache.Contains(name))
					{
						return this.widgetNameCache.IndexOf(name);
					}
					else
					{
						if (this.widgetBaseNameCache.Contains(name))
						{
							return this.widgetBaseNameCache.IndexOf(name);
						}
						else
						{
							return -1;
						}
					}
				}
			}
		}

		/// <summary>
		/// A positive result only means a name matched; widget is null when the matched item is not
		/// a PdfFieldWidget.
		/// </summary>
		internal bool TryGetWidget(string name, out PdfFieldWidget widget)
		{
			widget = null;
			int index = this.IndexOfName(name);
			if (index > -1)
			{
				widget = this.List[index] as PdfFieldWidget;
				return true;
			}
			return false;
		}

		internal bool TryGetText(string name, out string text)
		{
			text = string.Empty;
			int index = this.IndexOfName(name);
			if (index > -1)
			{
				// The matched item is read as a PdfTextBoxFieldWidget; names of other field kinds
				// are expected not to reach this call.
				text = (this.List[index] as PdfTextBoxFieldWidget).Text;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get FieldName by ExportValue
		/// </summary>
		/// <param name="exportValue"> The value wiil be set to the field</param>
		/// <returns></returns>
		public List<string> GetFieldNameByExportValue(string exportValue)
		{
			List<string> list = new List<string>();
			// Scans the form's field array rather than this collection's list; each entry may be a
			// direct dictionary or an indirect reference that is resolved first.
			PdfArray2 actMap = this.formWidget.FieldsWidget.Items;
			foreach (IEnabledState items in actMap)
			{
				PdfObjectDictionary apl = null;
				if (!(items is PdfObjectDictionary))
				{
					if (items is IndirectObjectEntry)
					{
						apl = (items as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
					}
				}
				else
				{
					apl = items as PdfObjectDictionary;
				}
				string fName = GetExportFieldName(apl, exportValue);
				// Entries that do not match give an empty string and are left out, so the result
				// holds only matching names in array order.
				if (!string.IsNullOrEmpty(fName))
					list.Add(fName);
			}
			return list;
		}

		private string GetExportFieldName(PdfObjectDictionary field, string exportValue)
		{
			string value = string.Empty;
			if (field == null)
			{
				return string.Empty;
			}
			// The text read here is the value returned on any match below, whether the match is on
			// the field itself or one of its kids.
			if (field.ContainsName(spr2078.e([30552])))
			{
				value = (field.izy(spr2078.e([30552])) as PdfString).GetText();
			}
			if (field.ContainsName(spr2078.e([30552])))
			{
				PdfObjectDictionary apl = null;
				if (field.izy(spr2078.e([30552])) is PdfObjectDictionary)
				{
					apl = field.izy(spr2078.e([30552])) as PdfObjectDictionary;
				}
				if (field.izy(spr2078.e([30552])) is IndirectObjectEntry)
				{
					apl = (field.izy(spr2078.e([30552])) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
				}
				// A field with its own entry is decided here and its kids are never examined.
				if (this.HasExportValue(apl, exportValue))
				{
					return value;
				}
				return string.Empty;
			}
			if (!field.ContainsName("Kids"))
			{
				return string.Empty;
			}
			PdfArray2 kids = field.izy("Kids") as PdfArray2;
			if (kids == null)
			{
				return string.Empty;
			}
			// Kids may be direct dictionaries or indirect references; those that resolve to
			// nothing or lack the entry are skipped, and the first kid that matches ends the
			// search.
			foreach (IEnabledState kid in kids)
			{
				PdfObjectDictionary dkid = null;
				if (!(kid is PdfObjectDictionary))
				{
					if (kid is IndirectObjectEntry)
					{
						dkid = (kid as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
					}
				}
				else
				{
					dkid = kid as PdfObjectDictionary;
				}
				if (dkid == null || !dkid.ContainsName(spr2078.e([30552])))
				{
					continue;
				}
				PdfObjectDictionary apl = null;
				if (dkid.izy(spr2078.e([30552])) is PdfObjectDictionary)
				{
					apl = dkid.izy(spr2078.e([30552])) as PdfObjectDictionary;
				}
				if (dkid.izy(spr2078.e([30552])) is IndirectObjectEntry)
				{
					apl = (dkid.izy(spr2078.e([30552])) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
				}
				if (this.HasExportValue(apl, exportValue))
				{
					return value;
				}
			}
			return string.Empty;
		}

		private bool HasExportValue(PdfObjectDictionary dictionary, string exportValue)
		{
			PdfObjectDictionary apl = null;
			if (dictionary == null)
			{
				return false;
			}
			// An empty dictionary cannot hold an export value, so it fails early.
			if (dictionary.GetCount() <= 0)
			{
				return false;
			}
			if (dictionary.ContainsName(spr2078.e([30552])))
			{
				if (dictionary.izy(spr2078.e([30552])) is PdfObjectDictionary)
				{
					apl = dictionary.izy(spr2078.e([30552])) as PdfObjectDictionary;
				}
				else
				{
					if (dictionary.izy(spr2078.e([30552])) is IndirectObjectEntry)
					{
						apl = (dictionary.izy(spr2078.e([30552])) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
					}
					else
					{
						return false;
					}
				}
				if (apl == null || apl.GetCount() <= 0)
				{
					return false;
				}
				// Each key other than the one equal to the spr2078.e key's text is compared with
				// exportValue using ordinal, case-sensitive equality on its encoded form.
				foreach (PdfName item in apl.GetKeys())
				{
					if (spr2078.e([30552]).Equals(item.Encoded()))
					{
						continue;
					}
					if (exportValue.Equals(item.Encoded()))
					{
						return true;
					}
				}
			}
			else
			{
				return false;
			}
			return false;
		}

		/// <summary> 
		/// Get the list of field by specificd export value.
		/// </summary>
		/// <param name="exportValue"> The value must be set to field.</param>
		/// <returns></returns>
		public List<PdfField> GetFieldsByExportValue(string exportValue)
		{
			List<PdfField> list = new List<PdfField>();
			List<string> ns = this.GetFieldNameByExportValue(exportValue);
			int index = 0;
			foreach (string item in ns)
			{
				// Each name is resolved through the same cached lookup as the string indexer;
				// names with no match are skipped.
				index = this.IndexOfName(item);
				if (index >= 0)
				{
					// The index found in this collection is used to index FieldsWidget, so both
					// must list the fields in the same order.
					list.Add(this.FormWidget.FieldsWidget[index]);
				}
			}
			return list;
		}
		#endregion
	}
}
