/*
 * Holds a section reference together with a name and a caption, each stored and returned as given
 * through paired getter and setter methods.
 */
using WelriTec;

internal class SectionInfo : LabeledItem
{
	private Section section;

	private string name;

	private string caption;

	[System.Runtime.CompilerServices.SpecialName]
	internal string Name()
	{
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Name(string value)
	{
		name = value;
	}

	/// <summary>
	/// The caption is read through Caption2 but set through Caption.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal string Caption2()
	{
		return caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Caption(string value)
	{
		caption = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Section Section()
	{
		return section;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Section(Section value)
	{
		section = value;
	}
}
