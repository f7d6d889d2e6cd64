/*
 * Settings and actions for producing and saving an image. Paired Get and Set methods hold formats,
 * floats, colors, a font, texts, enum modes and counts; GetBitmap and GetMode1 can only be read.
 * Generate has three overloads, and Save writes to a path or a stream. Every accessor is an
 * ordinary method, so callers write GetX() and SetX(value), not property syntax. The contract
 * fixes no call order and no range for any float or count, so implementations decide both.
 */
using WelriTec;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal interface IImageGenerator
{
	/// <summary>
	/// ImageFormatFlag is a different type from the System.Drawing.Imaging.ImageFormat taken by two
	/// Save overloads, and any mapping between the two is up to the implementer.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ImageFormatFlag GetFormat();
	[System.Runtime.CompilerServices.SpecialName]
	void SetFormat(ImageFormatFlag value);
	/// <summary>
	/// Value1 through Value13 are separate floats numbered in declaration order; the number implies
	/// no unit or grouping.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue1(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue2(float value);
	/// <summary>
	/// Only a getter exists, so callers can read the Bitmap but cannot replace it through this
	/// interface; Bitmap is disposable, and no rule here says who disposes it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Bitmap GetBitmap();
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue3(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue4(float value);
	/// <summary>
	/// Color is a System.Drawing struct, so each setter stores a value, not a shared reference.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor1(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor2(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption1(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue5(float value);
	[System.Runtime.CompilerServices.SpecialName]
	GraphicsUnit GetUnit();
	[System.Runtime.CompilerServices.SpecialName]
	void SetUnit(GraphicsUnit value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption2(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	PlacementKind GetPlacement();
	[System.Runtime.CompilerServices.SpecialName]
	void SetPlacement(PlacementKind value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue6();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue6(float value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor3(Color value);
	/// <summary>
	/// Two independent overlay slots of the same ImageOverlay type.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ImageOverlay GetOverlay1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOverlay1(ImageOverlay value);
	[System.Runtime.CompilerServices.SpecialName]
	ImageOverlay GetOverlay2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOverlay2(ImageOverlay value);
	/// <summary>
	/// GetMode1 has no matching setter, unlike GetMode2, so co is read-only here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	co GetMode1();
	[System.Runtime.CompilerServices.SpecialName]
	cp GetMode2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode2(cp value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText1(String value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText2(String value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption3(bool value);
	/// <summary>
	/// Here Mode3 is Enum34 and Mode4 is Enum33, the reverse of IRenderSettings, so the same number
	/// in the two interfaces does not mean the same setting.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Enum34 GetMode3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode3(Enum34 value);
	[System.Runtime.CompilerServices.SpecialName]
	Enum33 GetMode4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode4(Enum33 value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue7();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue7(float value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount(int value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption4(bool value);
	/// <summary>
	/// ColorSpace is a Flags enum, so one value may combine bits; for example, Flag1 | Flag4 gives
	/// 5.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ColorSpace GetColorSpace();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColorSpace(ColorSpace value);
	[System.Runtime.CompilerServices.SpecialName]
	PositionKind GetPosition();
	[System.Runtime.CompilerServices.SpecialName]
	void SetPosition(PositionKind value);
	/// <summary>
	/// SymbolCode has no zero member, so default(SymbolCode) matches none of its six values.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	SymbolCode GetSymbolCode();
	[System.Runtime.CompilerServices.SpecialName]
	void SetSymbolCode(SymbolCode value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue8();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue8(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue9();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue9(float value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor4(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	ResizeMode GetResizeMode();
	[System.Runtime.CompilerServices.SpecialName]
	void SetResizeMode(ResizeMode value);
	[System.Runtime.CompilerServices.SpecialName]
	StringAlignment GetAlignment();
	[System.Runtime.CompilerServices.SpecialName]
	void SetAlignment(StringAlignment value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue10();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue10(float value);
	/// <summary>
	/// Two independent CodeSet settings; each named value lies between 65 and 68.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	CodeSet GetCodeSet1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCodeSet1(CodeSet value);
	[System.Runtime.CompilerServices.SpecialName]
	CodeSet GetCodeSet2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCodeSet2(CodeSet value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption5(bool value);
	/// <summary>
	/// Font is a disposable GDI+ object, and the contract sets no rule on who disposes a font
	/// passed to SetFont.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Font GetFont();
	[System.Runtime.CompilerServices.SpecialName]
	void SetFont(Font value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText3(String value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue11();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue11(float value);
	[System.Runtime.CompilerServices.SpecialName]
	OutputMode GetOutputMode();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOutputMode(OutputMode value);
	/// <summary>
	/// TextRenderingHint, from System.Drawing.Text, selects the text rendering quality.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	TextRenderingHint GetRenderingHint();
	[System.Runtime.CompilerServices.SpecialName]
	void SetRenderingHint(TextRenderingHint value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue12();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue12(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue13();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue13(float value);
	/// <summary>
	/// Three Generate overloads; the contract does not say how their float or DirectionKind
	/// arguments relate to the stored settings.
	/// </summary>
	void Generate();
	void Generate(float value);
	void Generate(DirectionKind direction, float value);
	/// <summary>
	/// This overload takes no format argument, so the implementation chooses the output format.
	/// </summary>
	void Save(string path);
	/// <summary>
	/// Writes to any Stream, not only the MemoryStream of IGraphicsWriter, in the given
	/// ImageFormat.
	/// </summary>
	void Save(System.IO.Stream stream, ImageFormat format);
	void Save(string path, ImageFormat format);
}
