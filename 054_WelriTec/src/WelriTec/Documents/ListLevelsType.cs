// Written from its callers (ListStyle.ListLevelsType, the .doc list reader spr_.5.2, WordMlWriter): ECMA-376 ST_MultiLevelType.
namespace WelriTec.Documents
{
	public enum ListLevelsType
	{
		SingleLevel,
		MultiLevel,
		HybridMultiLevel
	}
}
