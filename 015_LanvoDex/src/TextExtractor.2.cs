using LanvoDex.Actions;
using System;
using System.IO;
using System.Text.RegularExpressions;

internal class TextExtractor : IRecordConverter
{
	private StreamSource source;

	private ComposedResult result;

	private static Regex pattern;

	public ComposedResult __n5feceb66ffc86f38d952786c(StreamSource input)
	{
		ComposedResult composed;
		int num = 6;
		try
		{
			this.source = input;
			this.Prepare();
			this.ReadContent();
			composed = this.result;
		}
		catch (AbortException)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new ExtractionException(LanvoDex.Actions.PdfNamedAction.b("", num), ex);
		}
		return composed;
	}

	private void Prepare()
	{
	}

	private void ReadContent()
	{
		string text = string.Empty;
		Stream stream = this.source.__nd4735e3a265e16eee03f5971();
		try
		{
			stream.Position = 0L;
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, (int)stream.Length);
			string input = System.Text.Encoding.ASCII.GetString(array);
			MatchCollection matches = TextExtractor.pattern.Matches(input);
			if (matches.Count > 0)
			{
				text = matches[0].Groups[LanvoDex.Actions.PdfNamedAction.b("", 13)].Value;
			}
			this.result = new ComposedResult(text, text, (NamedResource)ContextFactory.hun(), new FontSlot(this.source));
		}
		finally
		{
			if (this.source != null && this.source.__nef2d127de37b942baad06145())
			{
				stream.Close();
			}
		}
	}

	static TextExtractor()
	{
		TextExtractor.pattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 18), RegexOptions.Compiled);
	}
}
