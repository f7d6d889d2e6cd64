// What a positional tab (w:ptab relativeTo) is measured from; the docx and WordML readers parse "margin" and "indent".
namespace WelriTec.Documents
{
	public enum TabRelativeToPosition
	{
		Margin,
		Indent
	}
}
