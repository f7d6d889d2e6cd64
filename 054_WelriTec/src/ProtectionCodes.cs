/*
 * Converts byte codes 0 to 4 into ProtectionType values and back, with code 2 standing for
 * NoProtection.
 */
using WelriTec;

internal class ProtectionCodes
{
	private const byte CommentsCode = 0;

	private const byte FormFieldsCode = 1;

	internal const byte NoProtectionCode = 2;

	private const byte ReadingCode = 3;

	private const byte RevisionsCode = 4;

	/// <summary>
	/// Any code other than 0, 1, 3 or 4, including 2 and every value above 4, yields NoProtection.
	/// </summary>
	internal static ProtectionType ToProtectionType(byte code)
	{
		switch (code)
		{
		case 0:
			return ProtectionType.AllowOnlyComments;
		case 1:
			return ProtectionType.AllowOnlyFormFields;
		default:
			return ProtectionType.NoProtection;
		case 3:
			return ProtectionType.AllowOnlyReading;
		case 4:
			return ProtectionType.AllowOnlyRevisions;
		}
	}

	/// <summary>
	/// Reverses ToProtectionType: any ProtectionType not listed falls to code 2, which reads back
	/// as NoProtection.
	/// </summary>
	internal static byte ToProtectionCode(ProtectionType protectionType)
	{
		switch (protectionType)
		{
		default:
			return 2;
		case ProtectionType.AllowOnlyRevisions:
			return 4;
		case ProtectionType.AllowOnlyComments:
			return 0;
		case ProtectionType.AllowOnlyFormFields:
			return 1;
		case ProtectionType.AllowOnlyReading:
			return 3;
		}
	}
}
