// Written from its callers (WordXmlReader.11, DocxReader.ReadDropDownList and its written half, DocxPackageWriter.WriteDate/.WriteSdtProperties): the content control settings of each kind.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace WelriTec.Documents
{
	/// <summary>
	/// One entry of a combo box or drop-down list content control.
	/// </summary>
	public class SdtListItem
	{
		private string m_displayText;
		private string m_value;

		public SdtListItem(string displayText, string value)
		{
			m_displayText = displayText;
			m_value = value;
		}

		public string DisplayText
		{
			get { return m_displayText; }
			set { m_displayText = value; }
		}

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}

	/// <summary>
	/// Settings of a combo box content control: its entries and the last value chosen.
	/// </summary>
	public class SdtComboBox : SdtControlProperties
	{
		private List<SdtListItem> m_listItems = new List<SdtListItem>();
		private string m_lastValue;

		public List<SdtListItem> ListItems
		{
			get { return m_listItems; }
		}

		public string LastValue
		{
			get { return m_lastValue; }
			set { m_lastValue = value; }
		}

		internal override SdtType GetSdtType()
		{
			return SdtType.ComboBox;
		}
	}

	/// <summary>
	/// Settings of a drop-down list content control: its entries and the last value chosen.
	/// </summary>
	public class SdtDropDownList : SdtControlProperties
	{
		private List<SdtListItem> m_listItems = new List<SdtListItem>();
		private string m_lastValue;

		public List<SdtListItem> ListItems
		{
			get { return m_listItems; }
		}

		public string LastValue
		{
			get { return m_lastValue; }
			set { m_lastValue = value; }
		}

		internal override SdtType GetSdtType()
		{
			return SdtType.DropDownList;
		}
	}

	/// <summary>
	/// Settings of a text content control (plain or rich).
	/// </summary>
	public class SdtText : SdtControlProperties
	{
		private bool m_isRichText;
		private bool m_isMultiline;

		public SdtText(bool isRichText)
		{
			m_isRichText = isRichText;
		}

		public bool IsMultiline
		{
			get { return m_isMultiline; }
			set { m_isMultiline = value; }
		}

		internal override SdtType GetSdtType()
		{
			return m_isRichText ? SdtType.RichText : SdtType.Text;
		}
	}

	/// <summary>
	/// Settings of a citation content control.
	/// </summary>
	public class SdtCitation : SdtControlProperties
	{
		internal override SdtType GetSdtType()
		{
			return SdtType.Citation;
		}
	}

	/// <summary>
	/// Settings of a date picker content control (ECMA-376 w:date).
	/// </summary>
	public class SdtDate : SdtControlProperties
	{
		private DateTime m_fullDate = DateTime.MinValue;
		private string m_dateFormat;
		private int m_lid = -1;
		private CalendarType m_calendarType = CalendarType.None;

		public DateTime FullDate
		{
			get { return m_fullDate; }
		}

		internal void SetFullDate(DateTime value)
		{
			m_fullDate = value;
		}

		public string DateFormat
		{
			get { return m_dateFormat; }
			set { m_dateFormat = value; }
		}

		public int Lid
		{
			get { return m_lid; }
			set { m_lid = value; }
		}

		public CalendarType CalendarType
		{
			get { return m_calendarType; }
			set { m_calendarType = value; }
		}

		/// <summary>
		/// Reads the w:fullDate attribute (xsd:dateTime); no date gives DateTime.MinValue.
		/// </summary>
		internal static DateTime ParseFullDate(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return DateTime.MinValue;
			}
			return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
		}

		/// <summary>
		/// Writes a date as the w:fullDate attribute (xsd:dateTime).
		/// </summary>
		internal static string FormatFullDate(DateTime value)
		{
			return value.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
		}

		internal override SdtType GetSdtType()
		{
			return SdtType.DatePicker;
		}
	}

	/// <summary>
	/// The symbol a check box content control shows in one state (w14:checkedState / w14:uncheckedState).
	/// </summary>
	public class SdtCheckBoxState
	{
		private int m_characterCode;
		private string m_fontName;

		internal int GetCharacterCode()
		{
			return m_characterCode;
		}

		internal void SetCharacterCode(int value)
		{
			m_characterCode = value;
		}

		internal string GetFontName()
		{
			return m_fontName;
		}

		internal void SetFont(string value)
		{
			m_fontName = value;
		}
	}

	/// <summary>
	/// Settings of a check box content control (w14:checkbox).
	/// </summary>
	public class SdtCheckBox : SdtControlProperties
	{
		private bool m_checked;
		private SdtCheckBoxState m_checkedState = new SdtCheckBoxState();
		private SdtCheckBoxState m_uncheckedState = new SdtCheckBoxState();

		public bool Checked
		{
			get { return m_checked; }
		}

		internal void SetChecked(bool value)
		{
			m_checked = value;
		}

		public SdtCheckBoxState CheckedState
		{
			get { return m_checkedState; }
		}

		public SdtCheckBoxState UncheckedState
		{
			get { return m_uncheckedState; }
		}

		/// <summary>
		/// Reads a symbol's character code, written as a hex number (ST_ShortHexNumber).
		/// </summary>
		internal static int ParseCharacterCode(string value)
		{
			return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}

		internal override SdtType GetSdtType()
		{
			return SdtType.CheckBox;
		}
	}

	/// <summary>
	/// Settings of a building-block content control: gallery, category and whether the part is unique.
	/// </summary>
	public abstract class SdtDocPart : SdtControlProperties
	{
		private bool m_isUnique;
		private string m_buildingBlockType;
		private string m_buildingBlockCategory;

		public bool IsUnique
		{
			get { return m_isUnique; }
			set { m_isUnique = value; }
		}

		public string BuildingBlockType
		{
			get { return m_buildingBlockType; }
			set { m_buildingBlockType = value; }
		}

		public string BuildingBlockCategory
		{
			get { return m_buildingBlockCategory; }
			set { m_buildingBlockCategory = value; }
		}
	}

	/// <summary>
	/// A w:docPartObj content control.
	/// </summary>
	public class SdtDocPartObj : SdtDocPart
	{
		internal override SdtType GetSdtType()
		{
			return SdtType.DocPartObj;
		}
	}

	/// <summary>
	/// A w:docPartList (building block gallery) content control.
	/// </summary>
	public class SdtBuildingBlockGallery : SdtDocPart
	{
		internal override SdtType GetSdtType()
		{
			return SdtType.BuildingBlockGallery;
		}
	}

	/// <summary>
	/// The link of a content control to a custom XML part (w:dataBinding): prefix mappings, XPath and the part's store item id.
	/// </summary>
	public class DataBindingInfo
	{
		private string m_prefixMappings;
		private string m_xPath;
		private string m_storeItemId;

		internal DataBindingInfo(string prefixMappings, string xPath, string storeItemId)
		{
			m_prefixMappings = prefixMappings;
			m_xPath = xPath;
			m_storeItemId = storeItemId;
		}

		internal string GetPrefixMappings()
		{
			return m_prefixMappings;
		}

		internal string GetXPath()
		{
			return m_xPath;
		}

		internal string GetStoreItemId()
		{
			return m_storeItemId;
		}
	}
}
