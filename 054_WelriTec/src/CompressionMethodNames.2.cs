/*
 * Maps compression-method names to Spire.Compression.Zip.CompressionMethod values and back through
 * two Hashtables. The static constructor hands both tables to DictionaryHelper.ᜁ together with one
 * flat list of name and method items. ParseMethod then looks a name up in nameToMethod and
 * FormatMethod looks a method up in methodToName, each through DictionaryHelper.ᜀ with its own
 * default argument.
 */
using System.Collections;

	internal class CompressionMethodNames
	{
		static CompressionMethodNames()
		{
			CompressionMethodNames.nameToMethod = new Hashtable();
			CompressionMethodNames.methodToName = new Hashtable();
			// The array alternates a name string and the method that follows it, 16 pairs in all;
			// adding a method means adding both items in that order, or every later pair shifts.
			DictionaryHelper.ᜁ(new object[]
			{
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.BZIP2,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Defalte64,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Deflated,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.IBMTerse,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Imploded,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.LZ77,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.LZMA,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.PPMd,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.PRWARE,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.ReducedFactor1,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.ReducedFactor2,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.ReducedFactor3,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.ReducedFactor4,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Shrunk,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Stored,
				WelriTec.BookmarkStart.b("", 9),
				Spire.Compression.Zip.CompressionMethod.Tokenizing
			}, CompressionMethodNames.nameToMethod, CompressionMethodNames.methodToName);
		}

		internal static Spire.Compression.Zip.CompressionMethod ParseMethod(string A_0)
		{
			// BZIP2 is the default argument passed to the lookup; the result is unboxed straight
			// to CompressionMethod, so a stored value of any other type makes the cast throw
			// InvalidCastException.
			return (Spire.Compression.Zip.CompressionMethod)DictionaryHelper.ᜀ(CompressionMethodNames.nameToMethod, A_0, Spire.Compression.Zip.CompressionMethod.BZIP2);
		}

		internal static string FormatMethod(Spire.Compression.Zip.CompressionMethod A_0)
		{
			// string.Empty is the default argument here; the (string) cast throws if a stored
			// value is not a string.
			return (string)DictionaryHelper.ᜀ(CompressionMethodNames.methodToName, A_0, string.Empty);
		}

		/// <summary>
		/// Keyed by name, read by ParseMethod.
		/// </summary>
		private static readonly Hashtable nameToMethod;

		/// <summary>
		/// Keyed by CompressionMethod, read by FormatMethod.
		/// </summary>
		private static readonly Hashtable methodToName;
	}
