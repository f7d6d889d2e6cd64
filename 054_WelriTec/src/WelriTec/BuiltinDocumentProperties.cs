using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.CompoundFile.Doc;

namespace WelriTec
{
	/// <summary>
	/// The built-in properties of a document (summary and statistics).
	/// </summary>
	public class BuiltinDocumentProperties
	{
		// The summary information (by PIDSI id) and document summary information properties (by PIDDSI id, as the
		// property-set stream reader files them), in id order: the property-set readers fill them and the .doc writer saves them.
		private readonly SortedDictionary<int, DocumentProperty> m_summaryHash = new SortedDictionary<int, DocumentProperty>();
		private readonly SortedDictionary<int, DocumentProperty> m_documentHash = new SortedDictionary<int, DocumentProperty>();

		public BuiltinDocumentProperties()
		{
		}

		internal SortedDictionary<int, DocumentProperty> SummaryHash
		{
			get { return m_summaryHash; }
		}

		internal SortedDictionary<int, DocumentProperty> DocumentHash
		{
			get { return m_documentHash; }
		}

		private static int GetKey(BuiltInProperty id)
		{
			return id < BuiltInProperty.Category ? (int)id : (int)id - 998;
		}

		private static object GetValue(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id)
		{
			DocumentProperty property;
			return hash.TryGetValue(GetKey(id), out property) ? property.Value : null;
		}

		private static string GetText(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id)
		{
			object value = GetValue(hash, id);
			return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;
		}

		private static int GetInt(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id)
		{
			object value = GetValue(hash, id);
			return value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
		}

		private static DateTime GetDate(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id)
		{
			object value = GetValue(hash, id);
			return value is DateTime ? (DateTime)value : default(DateTime);
		}

		private static TimeSpan GetTimeSpan(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id)
		{
			object value = GetValue(hash, id);
			return value is TimeSpan ? (TimeSpan)value : default(TimeSpan);
		}

		// Gives the property its value (a new property when there is none); a null value removes it.
		private static void SetValue(SortedDictionary<int, DocumentProperty> hash, BuiltInProperty id, object value)
		{
			int key = GetKey(id);
			DocumentProperty property;
			if (value == null)
			{
				hash.Remove(key);
			}
			else if (hash.TryGetValue(key, out property))
			{
				property.Value = value;
			}
			else
			{
				hash.Add(key, new DocumentProperty(id, value));
			}
		}

		public string Title
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Title); }
			set { SetValue(m_summaryHash, BuiltInProperty.Title, value ?? string.Empty); }
		}

		public string Subject
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Subject); }
			set { SetValue(m_summaryHash, BuiltInProperty.Subject, value ?? string.Empty); }
		}

		public string Author
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Author); }
			set { SetValue(m_summaryHash, BuiltInProperty.Author, value ?? string.Empty); }
		}

		public string Keywords
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Keywords); }
			set { SetValue(m_summaryHash, BuiltInProperty.Keywords, value ?? string.Empty); }
		}

		public string Comments
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Comments); }
			set { SetValue(m_summaryHash, BuiltInProperty.Comments, value ?? string.Empty); }
		}

		public string Template
		{
			get { return GetText(m_summaryHash, BuiltInProperty.Template); }
			set { SetValue(m_summaryHash, BuiltInProperty.Template, value ?? string.Empty); }
		}

		public string LastAuthor
		{
			get { return GetText(m_summaryHash, BuiltInProperty.LastAuthor); }
			set { SetValue(m_summaryHash, BuiltInProperty.LastAuthor, value ?? string.Empty); }
		}

		public string RevisionNumber
		{
			get { return GetText(m_summaryHash, BuiltInProperty.RevisionNumber); }
			set { SetValue(m_summaryHash, BuiltInProperty.RevisionNumber, value ?? string.Empty); }
		}

		public string ApplicationName
		{
			get { return GetText(m_summaryHash, BuiltInProperty.ApplicationName); }
			set { SetValue(m_summaryHash, BuiltInProperty.ApplicationName, value ?? string.Empty); }
		}

		public string Company
		{
			get { return GetText(m_documentHash, BuiltInProperty.Company); }
			set { SetValue(m_documentHash, BuiltInProperty.Company, value ?? string.Empty); }
		}

		public string Manager
		{
			get { return GetText(m_documentHash, BuiltInProperty.Manager); }
			set { SetValue(m_documentHash, BuiltInProperty.Manager, value ?? string.Empty); }
		}

		public string Category
		{
			get { return GetText(m_documentHash, BuiltInProperty.Category); }
			set { SetValue(m_documentHash, BuiltInProperty.Category, value ?? string.Empty); }
		}

		public DateTime CreateDate
		{
			get { return GetDate(m_summaryHash, BuiltInProperty.CreationDate); }
			set { SetValue(m_summaryHash, BuiltInProperty.CreationDate, value); }
		}

		public DateTime LastPrinted
		{
			get { return GetDate(m_summaryHash, BuiltInProperty.LastPrinted); }
			set { SetValue(m_summaryHash, BuiltInProperty.LastPrinted, value); }
		}

		public DateTime LastSaveDate
		{
			get { return GetDate(m_summaryHash, BuiltInProperty.LastSaveDate); }
			set { SetValue(m_summaryHash, BuiltInProperty.LastSaveDate, value); }
		}

		public TimeSpan TotalEditingTime
		{
			get { return GetTimeSpan(m_summaryHash, BuiltInProperty.EditTime); }
			set { SetValue(m_summaryHash, BuiltInProperty.EditTime, value); }
		}

		public int PageCount
		{
			get { return GetInt(m_summaryHash, BuiltInProperty.PageCount); }
			set { SetValue(m_summaryHash, BuiltInProperty.PageCount, value); }
		}

		public int WordCount
		{
			get { return GetInt(m_summaryHash, BuiltInProperty.WordCount); }
			set { SetValue(m_summaryHash, BuiltInProperty.WordCount, value); }
		}

		public int CharCount
		{
			get { return GetInt(m_summaryHash, BuiltInProperty.CharCount); }
			set { SetValue(m_summaryHash, BuiltInProperty.CharCount, value); }
		}

		public int CharCountWithSpace
		{
			get { return GetInt(m_documentHash, BuiltInProperty.CharactersWithSpaces); }
			set { SetValue(m_documentHash, BuiltInProperty.CharactersWithSpaces, value); }
		}

		public int LinesCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.LineCount); }
			set { SetValue(m_documentHash, BuiltInProperty.LineCount, value); }
		}

		public int ParagraphCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.ParagraphCount); }
			set { SetValue(m_documentHash, BuiltInProperty.ParagraphCount, value); }
		}

		public int BytesCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.ByteCount); }
			set { SetValue(m_documentHash, BuiltInProperty.ByteCount, value); }
		}

		public int DocSecurity
		{
			get { return GetInt(m_summaryHash, BuiltInProperty.Security); }
			set { SetValue(m_summaryHash, BuiltInProperty.Security, value); }
		}

		// The thumbnail (PIDSI_THUMBNAIL) as the property set stores it, or null.
		internal string Thumbnail
		{
			get { return GetValue(m_summaryHash, BuiltInProperty.Thumbnail) as string; }
			set { SetValue(m_summaryHash, BuiltInProperty.Thumbnail, value); }
		}

		// The presentation counts of the document summary information (PIDDSI_HIDDENCOUNT, PIDDSI_NOTECOUNT, PIDDSI_SLIDECOUNT).
		internal int HiddenCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.HiddenCount); }
			set { SetValue(m_documentHash, BuiltInProperty.HiddenCount, value); }
		}

		internal int NoteCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.NoteCount); }
			set { SetValue(m_documentHash, BuiltInProperty.NoteCount, value); }
		}

		internal int SlideCount
		{
			get { return GetInt(m_documentHash, BuiltInProperty.SlideCount); }
			set { SetValue(m_documentHash, BuiltInProperty.SlideCount, value); }
		}
	}
}
