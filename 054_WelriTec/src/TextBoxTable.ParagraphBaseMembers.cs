// Written from its callers: the IParagraphBase members TextBoxTable declares (OwnerParagraph does), taken, like
// OwnerParagraph, from the text box the table stands for (ParagraphBase's StyleName/ApplyStyle).
using WelriTec.Interface;

internal partial class TextBoxTable
{
	string IParagraphBase.StyleName
	{
		get
		{
			return textBox.StyleName;
		}
	}

	void IParagraphBase.ApplyStyle(string styleName)
	{
		textBox.ApplyStyle(styleName);
	}
}
