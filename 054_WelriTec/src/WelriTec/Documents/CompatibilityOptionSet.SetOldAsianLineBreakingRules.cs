// Written from its callers: the one compatibility flag of the set that is not keyed by an option. The docx settings
// reader sets it from its element of w:compat (DocxReader.ReadCompatSettings; its renderings OleObjectConverter/055 DocxParser.2
// call the same single-bool setter SetCompatibilityFlag) and the docx writer writes a compat setting when it is on
// (DocxPackageWriter.WriteAttributes zni(); its rendering DocumentExporter.46 calls it HasExtraSetting()). Off until read.
namespace WelriTec.Documents
{
	internal partial class CompatibilityOptionSet
	{
		private bool m_compatibilityFlag;

		internal void SetOldAsianLineBreakingRules(bool value)
		{
			m_compatibilityFlag = value;
		}

		internal bool zni()
		{
			return m_compatibilityFlag;
		}
	}
}
