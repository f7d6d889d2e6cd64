using System;
using WelriTec.Interface;

namespace WelriTec.Reporting
{
	/// <summary>
	/// Raised for each merge field during a mail merge: the field, the record it is filled from and the value;
	/// a handler may change the text put in.
	/// </summary>
	public class MergeFieldEventArgs : EventArgs
	{
		private readonly IMergeField m_mergeField;

		private readonly int m_rowIndex;

		private readonly object m_fieldValue;

		private string m_text;

		public MergeFieldEventArgs(IMergeField mergeField, int rowIndex, object fieldValue)
		{
			m_mergeField = mergeField;
			m_rowIndex = rowIndex;
			m_fieldValue = fieldValue;
			m_text = fieldValue != null ? fieldValue.ToString() : string.Empty;
		}

		public IMergeField CurrentMergeField
		{
			get { return m_mergeField; }
		}

		/// <summary>
		/// Index of the record being merged.
		/// </summary>
		public int RowIndex
		{
			get { return m_rowIndex; }
		}

		public object FieldValue
		{
			get { return m_fieldValue; }
		}

		/// <summary>
		/// The text that replaces the field; the value as text unless a handler sets it.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
