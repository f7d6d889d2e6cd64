/*
 * ASN.1 tag classes, valued as the top two bits of an identifier octet.
 */
namespace LanvoDex.Security
{
	internal enum ASN1Class
	{
		UNIVERSAL,
		APPLICATION = 64,
		CONTEXT_SPECIFIC = 128,
		PRIVATE = 192
	}
}
