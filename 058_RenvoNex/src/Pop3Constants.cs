/// <summary>
/// Holds one shared instance of each of fifteen component objects, plus fixed byte arrays for
/// protocol command verbs and a line terminator. The static constructor creates all of them once,
/// before the class is first used, and they are then reused by every caller. TopVerb is three bytes
/// long, CrlfBytes is two, and every other verb is four. The arrays are shared and mutable, so
/// writing into one changes it for all code that sends it. Commands that need a separator or
/// terminator must add it themselves, because none of the verb arrays includes one.
/// </summary>
internal sealed class Pop3Constants
{
	internal static AuthHelper Component01;

	internal static SharedComponent02 Component02;

	internal static SharedComponent03 Component03;

	internal static PassCommand Component04;

	internal static SharedComponent05 Component05;

	internal static NoopCommand Component06;

	internal static SharedComponent07 Component07;

	internal static SharedComponent08 Component08;

	internal static Pop3Retriever Component09;

	internal static SharedComponent10 Component10;

	internal static SharedComponent11 Component11;

	internal static Pop3UidlReader Component12;

	internal static DeleteCommand Component13;

	internal static SharedComponent14 Component14;

	internal static MessageListOperations Component15;

	internal static byte[] QuitVerb;

	internal static byte[] AuthVerb;

	internal static byte[] UserVerb;

	internal static byte[] PassVerb;

	internal static byte[] ApopVerb;

	internal static byte[] NoopVerb;

	internal static byte[] ResetVerb;

	internal static byte[] DeleteVerb;

	internal static byte[] StatVerb;

	internal static byte[] ListVerb;

	internal static byte[] UidlVerb;

	internal static byte[] RetrieveVerb;

	internal static byte[] TopVerb;

	internal static byte[] CapaVerb;

	internal static byte[] CrlfBytes;

	internal static byte[] StlsVerb;

	static Pop3Constants()
	{
		Component01 = new AuthHelper();
		Component02 = new SharedComponent02();
		Component03 = new SharedComponent03();
		Component04 = new PassCommand();
		Component05 = new SharedComponent05();
		Component06 = new NoopCommand();
		Component07 = new SharedComponent07();
		Component08 = new SharedComponent08();
		Component09 = new Pop3Retriever();
		Component10 = new SharedComponent10();
		Component11 = new SharedComponent11();
		Component12 = new Pop3UidlReader();
		Component13 = new DeleteCommand();
		Component14 = new SharedComponent14();
		Component15 = new MessageListOperations();
		QuitVerb = new byte[4] { 81, 85, 73, 84 };
		AuthVerb = new byte[4] { 65, 85, 84, 72 };
		UserVerb = new byte[4] { 85, 83, 69, 82 };
		PassVerb = new byte[4] { 80, 65, 83, 83 };
		ApopVerb = new byte[4] { 65, 80, 79, 80 };
		NoopVerb = new byte[4] { 78, 79, 79, 80 };
		ResetVerb = new byte[4] { 82, 83, 69, 84 };
		DeleteVerb = new byte[4] { 68, 69, 76, 69 };
		StatVerb = new byte[4] { 83, 84, 65, 84 };
		ListVerb = new byte[4] { 76, 73, 83, 84 };
		UidlVerb = new byte[4] { 85, 73, 68, 76 };
		RetrieveVerb = new byte[4] { 82, 69, 84, 82 };
		TopVerb = new byte[3] { 84, 79, 80 };
		CapaVerb = new byte[4] { 67, 65, 80, 65 };
		CrlfBytes = new byte[2] { 13, 10 };
		StlsVerb = new byte[4] { 83, 84, 76, 83 };
	}
}
