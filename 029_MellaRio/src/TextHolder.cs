internal class TextHolder
{
	internal string Label;
}
