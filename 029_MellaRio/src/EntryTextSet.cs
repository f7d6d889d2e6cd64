internal class EntryTextSet
{
	internal string FirstText;
	internal string SecondText;
	internal string ThirdText;
	internal string FourthText;
}
