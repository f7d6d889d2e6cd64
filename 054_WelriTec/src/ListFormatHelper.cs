/// <summary>
/// Non-instantiable static holder whose ApplyEmptyList returns without using its arguments.
/// </summary>
internal class ListFormatHelper
{
 private ListFormatHelper()
 {
 }

 internal static void ApplyEmptyList(DocumentContext4 context ,  ContentBlock block)
 {
 }
}
