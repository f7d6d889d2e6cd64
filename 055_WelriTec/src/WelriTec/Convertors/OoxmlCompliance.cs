/*
 * Two OOXML conformance targets: ECMA-376 or ISO 29500 transitional.
 */
namespace WelriTec.Convertors;

internal enum OoxmlCompliance
{
	Ecma376_2006,
	Iso29500_2008_Transitional
}
