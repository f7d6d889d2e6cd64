// Hidden-string helper of the export library: the calls FormatsExport.b(text, key) and
// FormatsExport.Decode(text, key) name a helper no folder holds. Both return their text argument
// unchanged (nothing is decoded).
namespace Spire.DataExport.Common
{
	internal sealed class FormatsExport
	{
		internal static string b(string text, int key)
		{
			return text;
		}

		internal static string Decode(string text, int key)
		{
			return text;
		}
	}
}
