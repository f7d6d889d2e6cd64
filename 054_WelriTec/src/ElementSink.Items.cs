// The RTF reader's form-field data ({\*\formfield} group): name, default text, format, help and status text, macros, list entries.
using WelriTec;
using WelriTec.Collections;

internal partial class ElementSink
{
	private string name;
	private string defaultText;
	private string format;
	private string helpText;
	private string statusText;
	private string entryMacro;
	private string exitMacro;
	private TextFormFieldType textFieldType = TextFormFieldType.RegularText;

	// The \ff* numeric settings (check box sizing and state, maximum text length, protection, recalculation,
	// default drop-down entry) as the reader's other renderings keep them (055 RtfDocumentReader.15, words 311-318);
	// a field is enabled unless \ffprot says otherwise.
	private WelriTec.Documents.CheckBoxSizeType sizeType;
	private int checkBoxSize;
	private bool isChecked;
	private int maxLength;
	private bool enabled = true;
	private bool calculateOnExit;
	private int defaultResult;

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

	internal string GetFormat()
	{
		return format;
	}

	internal string GetHelpText()
	{
		return helpText;
	}

	internal string GetStatusText()
	{
		return statusText;
	}

	internal string GetEntryMacro()
	{
		return entryMacro;
	}

	internal string GetExitMacro()
	{
		return exitMacro;
	}

	internal WelriTec.Documents.CheckBoxSizeType GetSizeType()
	{
		return sizeType;
	}

	internal int GetCheckBoxSize()
	{
		return checkBoxSize;
	}

	internal bool GetChecked()
	{
		return isChecked;
	}

	internal int GetMaxLength()
	{
		return maxLength;
	}

	internal bool GetEnabled()
	{
		return enabled;
	}

	internal bool GetCalculateOnExit()
	{
		return calculateOnExit;
	}

	internal int GetDefaultResult()
	{
		return defaultResult;
	}
}
