using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec.Reporting
{
	/// <summary>
	/// Mail merge of a document: each merge field's result is replaced by the value of the data field it names;
	/// a group (region) between the TableStart:/GroupStart: and TableEnd:/GroupEnd: fields of its name is repeated
	/// once per record.
	/// </summary>
	public class MailMerge
	{
		private readonly Document m_doc;

		public event MergeFieldEventHandler MergeField;

		public MailMerge(Document doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// Fills the merge fields named in fieldNames with the value at the same index of fieldValues.
		/// </summary>
		public void Execute(string[] fieldNames, string[] fieldValues)
		{
			foreach (MergeField field in CollectMergeFields(m_doc))
			{
				if (field.Prefix.Length > 0)
				{
					continue;
				}
				for (int i = 0; i < fieldNames.Length; i++)
				{
					if (string.Equals(fieldNames[i], field.FieldName, StringComparison.OrdinalIgnoreCase))
					{
						MergeValue(field, 0, i < fieldValues.Length ? fieldValues[i] : null);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Repeats the group named table.GroupName once per object of table.SourceData, filling its fields from
		/// the object's properties.
		/// </summary>
		public void ExecuteGroup(MailMergeDataTable table)
		{
			List<object> records = new List<object>();
			foreach (object record in table.SourceData)
			{
				records.Add(record);
			}
			while (MergeRegion(new List<DocumentObject> { m_doc }, table.GroupName, records, null))
			{
			}
		}

		/// <summary>
		/// Merges nested regions from the tables of a data set. Each entry names a table (Key) and a filter (Value,
		/// empty for all rows) in which %Table.Column% stands for the column of the enclosing region's current row.
		/// </summary>
		public void ExecuteWidthNestedRegion(DataSet dataSource, List<DictionaryEntry> commands)
		{
			if (commands.Count == 0)
			{
				return;
			}
			NestedMerge(new List<DocumentObject> { m_doc }, dataSource, commands, 0, new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase));
		}

		private void NestedMerge(List<DocumentObject> scope, DataSet dataSource, List<DictionaryEntry> commands, int index, Dictionary<string, DataRow> currentRows)
		{
			string tableName = (string)commands[index].Key;
			DataTable table = dataSource.Tables[tableName];
			if (table == null)
			{
				return;
			}
			string filter = (string)commands[index].Value;
			if (!string.IsNullOrEmpty(filter))
			{
				filter = Regex.Replace(filter, "%([^%.]+)\\.([^%]+)%", delegate(Match m)
				{
					DataRow parent;
					if (!currentRows.TryGetValue(m.Groups[1].Value, out parent))
					{
						return "NULL";
					}
					object value = parent[m.Groups[2].Value];
					if (value is string)
					{
						return "'" + ((string)value).Replace("'", "''") + "'";
					}
					return value == DBNull.Value ? "NULL" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				});
			}
			List<object> records = new List<object>(table.Select(string.IsNullOrEmpty(filter) ? null : filter));
			NestedFill nested = null;
			if (index + 1 < commands.Count)
			{
				nested = delegate(List<DocumentObject> cloneScope, object record)
				{
					currentRows[tableName] = (DataRow)record;
					NestedMerge(cloneScope, dataSource, commands, index + 1, currentRows);
				};
			}
			while (MergeRegion(scope, tableName, records, nested))
			{
			}
		}

		// scope: the children one record's copy of the enclosing region is made of (a nested region may span several)
		private delegate void NestedFill(List<DocumentObject> scope, object record);

		/// <summary>
		/// Finds the first region of the group under scope and repeats it per record; false when there is none.
		/// </summary>
		private bool MergeRegion(List<DocumentObject> scope, string groupName, List<object> records, NestedFill nested)
		{
			MergeField start = null;
			MergeField end = null;
			List<MergeField> scopeFields = new List<MergeField>();
			foreach (DocumentObject node in scope)
			{
				CollectMergeFields(node, scopeFields);
			}
			foreach (MergeField field in scopeFields)
			{
				if (!string.Equals(field.RegionName, groupName, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				if (start == null && field.IsRegionStart)
				{
					start = field;
				}
				else if (start != null && field.IsRegionEnd)
				{
					end = field;
					break;
				}
			}
			if (start == null || end == null)
			{
				return false;
			}
			// the region is the run of children of the nearest node holding both markers
			List<DocumentObject> startChain = new List<DocumentObject>();
			for (DocumentObject node = start; node != null; node = node.Owner)
			{
				startChain.Add(node);
			}
			DocumentObject endChild = end;
			DocumentObject common = end.Owner;
			while (common != null && !startChain.Contains(common))
			{
				endChild = common;
				common = common.Owner;
			}
			if (common == null)
			{
				return false;
			}
			DocumentObject startChild = startChain[startChain.IndexOf(common) - 1];
			if (common is TableRow)
			{
				// markers in two cells of one row: the row repeats
				startChild = endChild = common;
				common = common.Owner;
			}
			DocumentObjectCollection children = common.ChildObjects;
			int first = children.IndexOf(startChild);
			int last = children.IndexOf(endChild);
			List<DocumentObject> originals = new List<DocumentObject>();
			for (int i = first; i <= last; i++)
			{
				originals.Add(children[i]);
			}
			int insertAt = first;
			List<DocumentObject> made = new List<DocumentObject>();
			for (int row = 0; row < records.Count; row++)
			{
				// each copy goes just before the originals (a nested merge in the last copy changes the count before them)
				insertAt = children.IndexOf(originals[0]);
				List<DocumentObject> clones = new List<DocumentObject>();
				foreach (DocumentObject original in originals)
				{
					DocumentObject clone = original.Clone();
					children.Insert(insertAt++, clone);
					clones.Add(clone);
					made.Add(clone);
				}
				List<MergeField> markers = new List<MergeField>();
				if (nested != null)
				{
					nested(clones, records[row]);
				}
				foreach (DocumentObject clone in clones)
				{
					foreach (MergeField field in CollectMergeFields(clone))
					{
						if (string.Equals(field.RegionName, groupName, StringComparison.OrdinalIgnoreCase) && (field.IsRegionStart || field.IsRegionEnd))
						{
							markers.Add(field);
							continue;
						}
						object value;
						if (field.Prefix.Length == 0 && TryGetValue(records[row], field.FieldName, out value))
						{
							MergeValue(field, row, value);
						}
					}
				}
				foreach (MergeField marker in markers)
				{
					RemoveField(marker);
				}
			}
			foreach (DocumentObject original in originals)
			{
				children.Remove(original);
			}
			// where the region's children are themselves scope entries, the copies take their place there
			int at = scope.IndexOf(originals[0]);
			if (at >= 0 && at + originals.Count <= scope.Count)
			{
				scope.RemoveRange(at, originals.Count);
				scope.InsertRange(at, made);
			}
			return true;
		}

		private static bool TryGetValue(object record, string name, out object value)
		{
			value = null;
			DataRow dataRow = record as DataRow;
			if (dataRow != null)
			{
				if (!dataRow.Table.Columns.Contains(name))
				{
					return false;
				}
				value = dataRow[name] == DBNull.Value ? null : dataRow[name];
				return true;
			}
			IDictionary dictionary = record as IDictionary;
			if (dictionary != null)
			{
				if (!dictionary.Contains(name))
				{
					return false;
				}
				value = dictionary[name];
				return true;
			}
			if (record == null)
			{
				return false;
			}
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
			PropertyInfo property = record.GetType().GetProperty(name, flags);
			if (property != null && property.GetIndexParameters().Length == 0)
			{
				value = property.GetValue(record, null);
				return true;
			}
			FieldInfo member = record.GetType().GetField(name, flags);
			if (member != null)
			{
				value = member.GetValue(record);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raises MergeField for the field, then puts the (possibly changed) text in place of the field.
		/// </summary>
		private void MergeValue(MergeField field, int rowIndex, object value)
		{
			MergeFieldEventArgs args = new MergeFieldEventArgs(field, rowIndex, value);
			if (MergeField != null)
			{
				MergeField(this, args);
			}
			string text = args.Text ?? string.Empty;
			if (text.Length > 0)
			{
				text = field.TextBefore + text + field.TextAfter;
			}
			Paragraph paragraph = field.OwnerParagraph;
			if (paragraph == null)
			{
				field.Text = text;
				return;
			}
			int index = paragraph.Items.IndexOf(field);
			RemoveField(field);
			paragraph.Items.Insert(index, new TextRange(m_doc, text, field.CharacterFormat));
		}

		/// <summary>
		/// Removes the field and, when its end mark stands in the same paragraph, its result up to the end mark.
		/// </summary>
		private static void RemoveField(MergeField field)
		{
			Paragraph paragraph = field.OwnerParagraph;
			if (paragraph == null)
			{
				return;
			}
			int index = paragraph.Items.IndexOf(field);
			if (field.End != null)
			{
				for (int i = index + 1; i < paragraph.Items.Count; i++)
				{
					FieldMark mark = paragraph.Items[i] as FieldMark;
					if (mark != null && mark.Type == FieldMarkType.FieldEnd)
					{
						for (int j = i; j > index; j--)
						{
							paragraph.Items.RemoveAt(j);
						}
						break;
					}
				}
			}
			paragraph.Items.RemoveAt(index);
		}

		private static List<MergeField> CollectMergeFields(DocumentObject node)
		{
			List<MergeField> fields = new List<MergeField>();
			CollectMergeFields(node, fields);
			return fields;
		}

		private static void CollectMergeFields(DocumentObject node, List<MergeField> fields)
		{
			MergeField field = node as MergeField;
			if (field != null)
			{
				fields.Add(field);
				return;
			}
			if (node.IsComposite)
			{
				DocumentObjectCollection children = node.ChildObjects;
				for (int i = 0; i < children.Count; i++)
				{
					CollectMergeFields(children[i], fields);
				}
			}
		}
	}
}
