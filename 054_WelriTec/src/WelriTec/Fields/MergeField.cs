using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A MERGEFIELD: the data field it takes its value from, and the text put before and after the value when
	/// the value is not empty.
	/// </summary>
	public partial class MergeField : Field, IMergeField
	{
		private string m_fieldName = string.Empty;

		private string m_textBefore = string.Empty;

		private string m_textAfter = string.Empty;

		public MergeField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldMergeField;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.MergeField; }
		}

		public string FieldName
		{
			get { return m_fieldName; }
			set { m_fieldName = value ?? string.Empty; }
		}

		public string TextBefore
		{
			get { return m_textBefore; }
			set { m_textBefore = value ?? string.Empty; }
		}

		public string TextAfter
		{
			get { return m_textAfter; }
			set { m_textAfter = value ?? string.Empty; }
		}

		/// <summary>
		/// The part of the field name before a colon (TableStart, TableEnd, GroupStart, GroupEnd, ...), or empty.
		/// </summary>
		public string Prefix
		{
			get
			{
				int colon = m_fieldName.IndexOf(':');
				return colon > 0 ? m_fieldName.Substring(0, colon) : string.Empty;
			}
		}

		/// <summary>
		/// The group (region) name after the prefix.
		/// </summary>
		/// <summary>
		/// The items of the field's result: those after its separator up to its end mark, in the separator's paragraph;
		/// empty when the field has no separator.
		/// </summary>
		internal System.Collections.Generic.List<ParagraphBase> TextItems
		{
			get
			{
				System.Collections.Generic.List<ParagraphBase> items = new System.Collections.Generic.List<ParagraphBase>();
				Paragraph paragraph = Separator != null ? Separator.OwnerParagraph : null;
				if (paragraph == null)
				{
					return items;
				}
				for (int i = paragraph.Items.IndexOf(Separator) + 1; i < paragraph.Items.Count; i++)
				{
					ParagraphBase item = paragraph.Items[i];
					if (item == End)
					{
						break;
					}
					items.Add(item);
				}
				return items;
			}
		}

		internal string RegionName
		{
			get { return m_fieldName.Substring(m_fieldName.IndexOf(':') + 1); }
		}

		internal bool IsRegionStart
		{
			get { return Prefix == "TableStart" || Prefix == "GroupStart"; }
		}

		internal bool IsRegionEnd
		{
			get { return Prefix == "TableEnd" || Prefix == "GroupEnd"; }
		}
	}
}
