internal class ImportRecord
{
#if WELRITEC_IMPORTRECORD_DATA_UNUSED // named by nothing built (a second rendering of FieldData); sprᲹ is declared nowhere and settled by no twin
	internal sprᲹ Data;
#endif

	internal string Text1;

	internal string Text2;

	internal string Text3;

	internal string Text4;

	internal string Text5;

	internal string Text6;

	internal string Text7;

	internal string Text8;

	internal string Text9;

	internal string Text10;

	internal string Text11;

#if WELRITEC_IMPORTRECORD_DATA_UNUSED
	internal ImportRecord()
	{
		Data = new sprᲹ();
	}
#endif
}
