internal class ParagraphPassRunner
{
	private ParagraphPassRunner()
	{
	}

#if WELRITEC_PARAGRAPHPASSRUNNER_UNUSED // called only by DocumentBuilder.cs (out); FieldNode2 is declared nowhere and settled by no twin (WT322 S32)
	internal static void RunPass(RtfDocumentReader reader, FieldNode2 field)
	{
	}
#endif
}
