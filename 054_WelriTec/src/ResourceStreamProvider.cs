/*
 * Serves hyperlink targets as streams opened from a package archive.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using LanvoDex;
using LanvoDex.Widget;

internal class ResourceStreamProvider : IResourceProvider
{
	private readonly PackageArchive archive;

	internal ResourceStreamProvider(PackageArchive archive)
	{
		this.archive = archive;
	}

	public Stream GetStream(HyperlinkInfo2 link)
	{
		// The link's plain address is normalized into an archive path, then the matching entry is
		// looked up and opened.
		return archive.GetEntries().GetEntry(PackageArchive.NormalizePath(link.GetPlainAddress())).OpenStream();
	}
}
