/*
 * Read-only value provider. Its constructor preloads and then caches DocumentInfo entries, keyed
 * by Left with Top as the value.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class PageContent: ValueProvider
{
	public PageContent(Document4 catalog): base(catalog)
	{
		Preload();
		LoadDocumentInfo();
	}
	public override bool IsReadOnly
	{
		get
		{
			return true;
		}
	}
	private void LoadDocumentInfo()
	{
		foreach(Margins2 opEntry in this.Source.DocumentInfo.Info)
		{
			this.Cache[opEntry.Left]= opEntry.Top;
		}
	}
	protected override int ComputeValue(int count)
	{
		return count;
	}
	public override void Serialize(Stream stream)
	{
		// A modified source is written again through FontBuilder; otherwise the original content
		// stream is copied unchanged and then disposed.
		if(this.Source.IsModified)
		{
			FontBuilder stOutput=new FontBuilder();
			stOutput.Save(this.Source, stream);
		}
		else
		{
			ContentPart rgStart=this.Source.Content;
			using(Stream input=rgStart.Stream)
				CommonHelpers.CopyStream(input, stream);
		}
	}
	/// <summary>
	/// Always throws, so callers must not ask this provider for a table.
	/// </summary>
	public override Hashtable CreateTable()
	{
		throw new InvalidOperationException(PdfNamedAction.b("湵楳汮楧瑡蠥捸Data/LanvoDex_Full_.NET.533.dll",15));
	}
}
