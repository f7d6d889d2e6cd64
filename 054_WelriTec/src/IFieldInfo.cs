/*
 * Describes a field owned by a DocumentObject: a FieldType that can be replaced, a Class767 data
 * object, three boolean options and the DocumentObjectType.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal interface IFieldInfo
{
	DocumentObject Owner { get; }
	[System.Runtime.CompilerServices.SpecialName]
	FieldType GetFieldType();

	/// <summary>
	/// Unlike its getter and the other accessors, this setter has no SpecialName attribute.
	/// </summary>
	void SetFieldType(FieldType value);

	Class767 GetData();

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

	[System.Runtime.CompilerServices.SpecialName]
	DocumentObjectType GetDocumentObjectType();
}
