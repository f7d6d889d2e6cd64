/*
 * Combines a base Uri and a relative Uri into one resolved Uri.
 */
using System;

internal interface IUriResolver
{
	Uri Resolve(Uri baseUri, Uri relativeUri);
}
