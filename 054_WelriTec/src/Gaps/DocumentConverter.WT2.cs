// DocumentConverter's current section under the name its page-numbering, border and column halves call (whj = GetCurrentSection, DocumentConverter.26).
internal partial class DocumentConverter
{
	private WelriTec.Interface.ISection whj()
	{
		return this.GetCurrentSection();
	}
}
