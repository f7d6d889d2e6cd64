/*
 * Picks the current culture or the current UI culture; CurrentCulture is zero.
 */
namespace WelriTec.Documents.Convertors;

internal enum CultureInfoType
{
	CurrentCulture,
	CurrentUICulture
}
