/*
 * Three document kinds; Normal is the zero default.
 */
namespace WelriTec.Documents.Convertors;

internal enum AutoFormatDocumentType
{
	Normal,
	Letter,
	Email
}
