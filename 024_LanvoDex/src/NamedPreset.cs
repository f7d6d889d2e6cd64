/*
 * Declares a fixed set of NamedPreset instances, plus shared numeric and flag settings, as public
 * static fields, and lets each instance carry its own label. Each preset passes its name to the
 * AttributedText base through the only constructor. All static fields are set once, in declaration
 * order, when the type is first initialised. None of the presets reads the numeric fields, so that
 * order does not affect them.
 */
using LanvoDex.Actions;

internal class NamedPreset : AttributedText
{
	/// <summary>
	/// Every preset from here to Preset36 is built from PdfNamedAction.b with the same two
	/// arguments, so any difference between presets comes from what b returns, not from anything
	/// here.
	/// </summary>
	public static NamedPreset Preset01 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset02 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset03 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset04 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset05 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset06 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset07 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset08 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset09 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset10 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset11 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset12 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset13 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset14 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset15 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset16 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset17 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset18 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset19 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset20 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset21 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset22 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset23 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset24 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset25 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset26 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset27 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset28 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset29 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset30 = new NamedPreset(PdfNamedAction.b("", 4));

	/// <summary>
	/// The mode and kind values are plain mutable static ints, not const or readonly, so an
	/// assignment anywhere changes them for every reader.
	/// </summary>
	public static int FirstMode = 1;

	public static int SecondMode = 2;

	public static int ThirdMode = 3;

	public static int FirstKind = 1;

	public static int SecondKind = 2;

	/// <summary>
	/// Both flags start false and, like the ints, can be reassigned by any code.
	/// </summary>
	public static bool Active = false;

	public static int Index0 = 0;

	public static int Index1 = 1;

	public static int Limit = 16;

	public static int BaseValue = 0;

	public static bool Enabled = false;

	public static NamedPreset Preset31 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset32 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset33 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset34 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset35 = new NamedPreset(PdfNamedAction.b("", 4));

	public static NamedPreset Preset36 = new NamedPreset(PdfNamedAction.b("", 4));

	/// <summary>
	/// The label is per-instance and public, so each preset's label starts empty and can be set
	/// independently of the shared static fields.
	/// </summary>
	public string label = "";

	public NamedPreset(string name)
		: base(name)
	{
	}
}
