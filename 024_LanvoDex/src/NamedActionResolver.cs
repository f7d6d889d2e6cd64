using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <remarks>
/// Resolves named and script actions into an action writer.
/// </remarks>
internal class NamedActionResolver : ActionBase2, IConverterFactory
{
	#region Variables
	/// <summary>
	/// Writer that collects the parsed action.
	/// </summary>
	private ActionWriter m_writer;
	/// <summary>
	/// Maps a script reference to its script text.
	/// </summary>
	private IStringMapper m_runner;
	#endregion

	public NamedActionResolver(ActionContext context) : base(context)
	{

	}

	#region Properties

	public IStringMapper GetRunner()
	{
		if (m_runner == null)
			m_runner = new DefaultActionRunner();
		return m_runner;
	}

	public void SetRunner(IStringMapper runner)
	{
		m_runner = runner;
	}

	#endregion

	#region IConverterFactory impl

	public ActionWriter Convert(XmlReaderBase reader)
	{
		Initialize(reader);
		m_writer = new ActionWriter();
		string name = reader.CurrentLocalName();
		if (name != null)
		{
			if (name == PdfNamedAction.b("", 7))
			{
				ParseChildren(PdfNamedAction.b("", 7));
				return m_writer;
			}
			if (name == PdfNamedAction.b("", 7))
			{
				string script = reader.GetAttributeOrDefault(PdfNamedAction.b("", 7), "");
				m_writer.SetScript(script);
				if (TryParseScript(script))
				{
					ParseChildren(PdfNamedAction.b("", 7));
				}
				return m_writer;
			}
		}
		SkipElement();
		return m_writer;
	}

	#endregion

	#region Actions
	/// <summary>
	/// Parses the script that the mapper returns for the given reference.
	/// </summary>
	/// <param name="actionType"></param>
	/// <returns>True if a script was found and parsed.</returns>
	private bool TryParseScript(string actionType)
	{
		bool flag = false;
		XmlReaderBase savedReader = ReaderSource;
		try
		{
			string script = GetRunner().Map(actionType);
			if (Guard.HasValue(script))
			{
				if (actionType == PdfNamedAction.b("", 12))
				{
					string command = PdfNamedAction.b("", 12);
					script = command + script.Substring(5, script.Length - 10) + PdfNamedAction.b("", 12);
					actionType = PdfNamedAction.b("", 12);
				}
				ReaderSource = new XmlReaderBase(script, new Hashtable());
				ParseChildren(actionType);
				flag = true;
			}
		}
		finally
		{
			ReaderSource = savedReader;
		}
		return flag;
	}

	/// <summary>
	/// Parses all child elements of the given element.
	/// </summary>
	/// <param name="actionType"></param>
	private void ParseChildren(string actionType)
	{
		while (ReaderSource.ReadToElement(actionType))
		{
			string name = ReaderSource.CurrentLocalName();
			if (name != null)
			{
				if (LookupTables.StringIndexTableAugq == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(6);
					table.Add(PdfNamedAction.b("", 6), 0);
					table.Add(PdfNamedAction.b("", 6), 1);
					table.Add(PdfNamedAction.b("", 6), 2);
					table.Add(PdfNamedAction.b("", 6), 3);
					table.Add(PdfNamedAction.b("", 6), 4);
					table.Add(PdfNamedAction.b("", 6), 5);
					LookupTables.StringIndexTableAugq = table;
				}
				int index;
				if (LookupTables.StringIndexTableAugq.TryGetValue(name, out index))
				{
					switch (index)
					{
						case 0:
							ParseFill();
							continue;
						case 1:
							ParseIncluded();
							continue;
						case 2:
							ParseExcluded();
							continue;
						case 3:
						case 4:
						case 5:
							SkipUnsupported();
							continue;
					}
				}
			}
			SkipElement();
		}
	}

	/// <summary>
	/// Parses the excluded entries.
	/// </summary>
	private void ParseExcluded()
	{
		while (ReaderSource.ReadToElement(PdfNamedAction.b("", 15)))
		{
			string name = ReaderSource.CurrentLocalName();
			if (name != null && name == PdfNamedAction.b("", 15))
			{
				ParseEntry(false);
			}
			else
			{
				SkipElement();
			}
		}
	}

	/// <summary>
	/// Parses one entry and adds it as included or excluded.
	/// </summary>
	/// <param name="include"></param>
	private void ParseEntry(bool include)
	{
		string name = ReaderSource.GetAttributeOrDefault(PdfNamedAction.b("", 15), "");
		string value = ReaderSource.GetAttributeOrDefault(PdfNamedAction.b("", 15), "");
		if (value == "")
			return;
		if (name == "")
			return;
		if (include)
		{
			m_writer.GetEntries().Include(name, value);
		}
		else
		{
			m_writer.GetEntries().Exclude(name, value);
		}
	}

	/// <summary>
	/// Parses the included entries.
	/// </summary>
	private void ParseIncluded()
	{
		while (ReaderSource.ReadToElement(PdfNamedAction.b("", 8)))
		{
			string name = ReaderSource.CurrentLocalName();
			if (name != null && name == PdfNamedAction.b("", 8))
			{
				ParseEntry(true);
			}
			else
			{
				SkipElement();
			}
		}
	}

	/// <summary>
	/// Parses the fill results.
	/// </summary>
	private void ParseFill()
	{
		FillReader fillReader = new FillReader(GetFillSource());
		while (ReaderSource.ReadToElement(PdfNamedAction.b("", 8)))
		{
			string name = ReaderSource.CurrentLocalName();
			if (name != null && name == PdfNamedAction.b("", 8))
			{
				ActionResult result = fillReader.Read(ReaderSource);
				m_writer.SetResult(result);
			}
			else
			{
				SkipElement();
			}
		}
	}
	#endregion
}
