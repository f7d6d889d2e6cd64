/// <summary>
/// Holds sixteen separate string fields and no methods; each stays null until something assigns it.
/// </summary>
internal class TextBlock
{
	internal string Text01;

	internal string Text02;

	internal string Text03;

	internal string Text04;

	internal string Text05;

	internal string Text06;

	internal string Text07;

	internal string Text08;

	internal string Text09;

	internal string Text10;

	internal string Text11;

	internal string Text12;

	internal string Text13;

	internal string Text14;

	internal string Text15;

	internal string Text16;
}
