/// <summary>
/// Groups eleven public static int values, Code0 through Code10; none is readonly, so any caller
/// can reassign them.
/// </summary>
internal class FlagCodes
{
	public static int Code0 = 0;

	public static int Code1 = 4097;

	public static int Code2 = 8194;

	public static int Code3 = 8195;

	public static int Code4 = 8196;

	public static int Code5 = 8197;

	public static int Code6 = 8198;

	public static int Code7 = 8199;

	public static int Code8 = 8200;

	public static int Code9 = 4096;

	public static int Code10 = 8192;
}
