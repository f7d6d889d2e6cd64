/*
 * Owns one RecognitionOptions, made when the holder is constructed, and returns that same instance
 * on every call.
 */
namespace LanvoDex.General.Paper.Word.Doc
{
	internal class OptionsHolder
	{
		private readonly RecognitionOptions options = new RecognitionOptions();
		public RecognitionOptions Options()
		{
			return this.options;
		}
	}
}
