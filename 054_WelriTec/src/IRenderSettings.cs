/*
 * Rendering settings declared only as paired Get and Set methods. They cover booleans, strings,
 * colors, two fonts with two alignments, floats, counts, an image, a dash style and enum modes,
 * including the RenderFlags bit set. Unlike IImageGenerator, every getter here has a setter, and
 * there are no Generate or Save methods. Every accessor is a plain method, called as GetX() and
 * SetX(value). The contract fixes no ranges, no null rules and no order between setters.
 */
using WelriTec;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal interface IRenderSettings
{
	/// <summary>
	/// Option1 through Option9 are independent booleans, numbered in declaration order.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption1(bool value);
	/// <summary>
	/// ImageFormat2 is a separate type from both IImageGenerator's ImageFormatFlag and
	/// System.Drawing.Imaging.ImageFormat.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ImageFormat2 GetImageFormat();
	[System.Runtime.CompilerServices.SpecialName]
	void SetImageFormat(ImageFormat2 value);
	/// <summary>
	/// Text1 through Text4 are independent strings, and null handling is left to implementers.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	String GetText1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText1(String value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText2(String value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText3(String value);
	/// <summary>
	/// Color is a struct, so each color setter stores its own copy of the value passed in.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor1(Color value);
	/// <summary>
	/// Two Font slots; Font is disposable, and no ownership rule is stated for fonts passed in.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Font GetFont1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetFont1(Font value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption2(bool value);
	/// <summary>
	/// StringAlignment has the values Near, Center and Far, and both alignment settings use it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	StringAlignment GetAlignment1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetAlignment1(StringAlignment value);
	/// <summary>
	/// Value1 through Value18 are separate floats numbered in declaration order; the float type
	/// does not exclude NaN or the infinities.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue1(float value);
	[System.Runtime.CompilerServices.SpecialName]
	GraphicsUnit GetUnit();
	[System.Runtime.CompilerServices.SpecialName]
	void SetUnit(GraphicsUnit value);
	/// <summary>
	/// TextRenderingHint, from System.Drawing.Text, selects the text rendering quality.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	TextRenderingHint GetRenderingHint();
	[System.Runtime.CompilerServices.SpecialName]
	void SetRenderingHint(TextRenderingHint value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue2(float value);
	/// <summary>
	/// TripleOption has three values, 0 to 2, so default(TripleOption) is Value0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	TripleOption GetMode1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode1(TripleOption value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor2(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor3(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption3(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption4(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor4(Color value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue3(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue4(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue5(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue6();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue6(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue7();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue7(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue8();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue8(float value);
	[System.Runtime.CompilerServices.SpecialName]
	Font GetFont2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetFont2(Font value);
	[System.Runtime.CompilerServices.SpecialName]
	StringAlignment GetAlignment2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetAlignment2(StringAlignment value);
	/// <summary>
	/// RenderFlags is a Flags enum, so one setting may carry several bits; for example, Flag1 |
	/// Flag4 equals 5, so test single bits with a mask or HasFlag.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	RenderFlags GetFlags();
	[System.Runtime.CompilerServices.SpecialName]
	void SetFlags(RenderFlags value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption5(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue9();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue9(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue10();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue10(float value);
	/// <summary>
	/// Count1 through Count6 are plain ints, and the type does not exclude negatives.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount1(int value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount2(int value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue11();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue11(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue12();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue12(float value);
	/// <summary>
	/// Choice35, Choice36 and Choice37 are distinct types, taken by Mode5, Mode6 and Mode2.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Choice37 GetMode2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode2(Choice37 value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption6();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption6(bool value);
	/// <summary>
	/// Two CodeSet settings with short values 65 to 68; default(CodeSet) is 0 and names no member.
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
	bool GetOption7();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption7(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText4(String value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue13();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue13(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue14();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue14(float value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption8();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption8(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue15();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue15(float value);
	[System.Runtime.CompilerServices.SpecialName]
	Color GetColor5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetColor5(Color value);
	/// <summary>
	/// DashStyle, from System.Drawing.Drawing2D, is the only setting here that uses that namespace.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	DashStyle GetDashStyle();
	[System.Runtime.CompilerServices.SpecialName]
	void SetDashStyle(DashStyle value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue16();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue16(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue17();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue17(float value);
	[System.Runtime.CompilerServices.SpecialName]
	float GetValue18();
	[System.Runtime.CompilerServices.SpecialName]
	void SetValue18(float value);
	/// <summary>
	/// PositionKind is shared with IImageGenerator, so both interfaces use the same four values, 0
	/// to 3.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	PositionKind GetPosition();
	[System.Runtime.CompilerServices.SpecialName]
	void SetPosition(PositionKind value);
	/// <summary>
	/// Here Mode3 is Enum33 and Mode4 is Enum34, the reverse of IImageGenerator, so modes with the
	/// same number differ in type across the two interfaces.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Enum33 GetMode3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode3(Enum33 value);
	[System.Runtime.CompilerServices.SpecialName]
	Enum34 GetMode4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode4(Enum34 value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption9();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption9(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount3(int value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount4();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount4(int value);
	[System.Runtime.CompilerServices.SpecialName]
	Choice35 GetMode5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode5(Choice35 value);
	[System.Runtime.CompilerServices.SpecialName]
	Choice36 GetMode6();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode6(Choice36 value);
	/// <summary>
	/// Image is the abstract System.Drawing base of Bitmap and Metafile, so either can be stored;
	/// no rule here says who disposes the stored image.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Image GetImage();
	[System.Runtime.CompilerServices.SpecialName]
	void SetImage(Image value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount5();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount5(int value);
	[System.Runtime.CompilerServices.SpecialName]
	int GetCount6();
	[System.Runtime.CompilerServices.SpecialName]
	void SetCount6(int value);
	/// <summary>
	/// Enum31 appears only here, as Mode7; IImageGenerator declares modes up to Mode4 only.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Enum31 GetMode7();
	[System.Runtime.CompilerServices.SpecialName]
	void SetMode7(Enum31 value);
}
