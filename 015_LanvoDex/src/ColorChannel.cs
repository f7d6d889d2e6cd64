/*
 * Defines four fixed colour channels, each pairing a display name with a component index: blue 0,
 * green 1, red 2 and alpha 3.
 */
using LanvoDex.Actions;

internal sealed class ColorChannel
{
	public const int AlphaIndex = 3;

	public const int RedIndex = 2;

	public const int GreenIndex = 1;

	public const int BlueIndex = 0;

	public const string RedName = "Red";

	public const string GreenName = "Green";

	public const string BlueName = "Blue";

	public const string AlphaName = "Alpha";

	private string name;

	private int index;

	public static readonly ColorChannel Red;

	public static readonly ColorChannel Green;

	public static readonly ColorChannel Blue;

	public static readonly ColorChannel Alpha;

	public ColorChannel(int index, string name)
	{
		this.name = name;
		this.index = index;
	}

	/// <summary>
	/// Returns the name given at construction, so each static instance shows the text its static
	/// constructor supplied.
	/// </summary>
	public override string ToString()
	{
		return name;
	}

	public int GetIndex()
	{
		return index;
	}

	/// <summary>
	/// The static instances take the index constants' values, but their names come from
	/// PdfNamedAction.b rather than from the name constants.
	/// </summary>
	static ColorChannel()
	{
		int key = 18;
		Red = new ColorChannel(2, PdfNamedAction.b("", key));
		Green = new ColorChannel(1, PdfNamedAction.b("", key));
		Blue = new ColorChannel(0, PdfNamedAction.b("", key));
		Alpha = new ColorChannel(3, PdfNamedAction.b("", key));
	}
}
