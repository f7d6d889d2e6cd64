// The RTF reader's form-field data ({\*\formfield} group): name, default text, format, help and status text, macros, list entries.
using WelriTec;
using WelriTec.Collections;

internal class ElementSink
{
	private string name;
	private string defaultText;
	private string format;
	private string helpText;
	private string statusText;
	private string entryMacro;
	private string exitMacro;
	private TextFormFieldType textFieldType = TextFormFieldType.RegularText;

	// The drop-down entries read from the list destination.
	internal DropDownCollection Items = new DropDownCollection();

	internal string GetName()
	{
		return name;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	internal string GetDefaultText()
	{
		return defaultText;
	}

	internal void SetDefaultText(string value)
	{
		defaultText = value;
	}

	internal void SetFormat(string value)
	{
		format = value;
	}

	internal void SetHelpText(string value)
	{
		helpText = value;
	}

	internal void SetStatusText(string value)
	{
		statusText = value;
	}

	internal void SetEntryMacro(string value)
	{
		entryMacro = value;
	}

	internal void SetExitMacro(string value)
	{
		exitMacro = value;
	}

	internal TextFormFieldType GetTextFieldType()
	{
		return textFieldType;
	}
}
