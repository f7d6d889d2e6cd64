// Hidden-string helper of the export library: the calls HyperlinksCollectionEditor.b(text, key)
// name a helper no folder holds. It returns its text argument unchanged (nothing is decoded).
namespace Spire.DataExport.CollectionEditors
{
	internal sealed class HyperlinksCollectionEditor
	{
		internal static string b(string text, int key)
		{
			return text;
		}
	}
}
