namespace WelriTec
{
	/// <summary>
	/// The outline level of a paragraph: levels 1 to 9 (w:outlineLvl 0 to 8, which the readers cast), or body text.
	/// </summary>
	public enum OutlineLevel
	{
		Level1 = 0,
		Level2 = 1,
		Level3 = 2,
		Level4 = 3,
		Level5 = 4,
		Level6 = 5,
		Level7 = 6,
		Level8 = 7,
		Level9 = 8,
		Body = 9
	}
}
