internal class FieldData
{
	internal sprᲺ Properties;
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
	internal FieldData()
	{			
		Properties = new sprᲺ();
	}
}
