internal class DocumentInitializer
{
	private DocumentInitializer()
	{
	}

#if WELRITEC_DOCUMENTINITIALIZER_APPLYDEFAULTS_UNUSED // called by nothing; its DocumentModel and LoadContext are declared nowhere and settled by no twin (WT322 S32)
	internal static void ApplyDefaults(DocumentModel model, LoadContext context)
	{
	}
#endif
}
