using System.Collections;

namespace WelriTec.Reporting
{
	/// <summary>
	/// Records for a merge group: the group (region) name and the objects whose properties fill the fields.
	/// </summary>
	public class MailMergeDataTable
	{
		private readonly string m_groupName;

		private readonly IEnumerable m_sourceData;

		public MailMergeDataTable(string groupName, IEnumerable sourceData)
		{
			m_groupName = groupName;
			m_sourceData = sourceData;
		}

		public string GroupName
		{
			get { return m_groupName; }
		}

		public IEnumerable SourceData
		{
			get { return m_sourceData; }
		}
	}
}
