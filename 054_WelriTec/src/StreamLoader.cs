/*
 * Serves streams for SignatureBlock values by looking up the block's key in a shared
 * ResourceStore.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security;


internal class StreamLoader : IStreamProvider
{
	private readonly ResourceStore resourceStore;

	internal StreamLoader(ResourceStore store)
	{
		resourceStore = store;
	}

	public Stream __n5feceb66ffc86f38d952786c(SignatureBlock block)
	{
		// Returns the Buffer of the entry found, not a new stream.
		return resourceStore.ksi().qst(ResourceStore.ksi(block.diu())).Buffer;
	}
}
