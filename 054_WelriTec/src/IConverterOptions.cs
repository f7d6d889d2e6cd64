using System;

/// <summary>
/// Kind, name, three booleans and two strings for the converter.
/// </summary>
internal interface IConverterOptions
{
#if WELRITEC_ICONVERTEROPTIONS_KIND_UNUSED // implemented and called by nothing built; kz is declared nowhere and settled by no twin
	[System.Runtime.CompilerServices.SpecialName]
	kz GetKind();
	[System.Runtime.CompilerServices.SpecialName]
	void SetKind(kz value);
#endif
	[System.Runtime.CompilerServices.SpecialName]
	String GetName();
	[System.Runtime.CompilerServices.SpecialName]
	void SetName(String value);
	/// <summary>
	/// Three independent boolean options; none implies another here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption1(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption2(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	bool GetOption3();
	[System.Runtime.CompilerServices.SpecialName]
	void SetOption3(bool value);
	/// <summary>
	/// Two string settings; null handling is left to implementers.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	String GetText1();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText1(String value);
	[System.Runtime.CompilerServices.SpecialName]
	String GetText2();
	[System.Runtime.CompilerServices.SpecialName]
	void SetText2(String value);
}
