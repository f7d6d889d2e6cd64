using System;
using System.IO;
using System.Collections;

internal class SectionNode
{
	private string name;
	private NodeList sectionData;
	private SectionNode parentSection;
	private Hashtable sectionChildren;
	
	public SectionNode(string name, NodeList sectionData)
	{
		this.name = name;
		this.sectionData = sectionData;
		this.parentSection = null;
		
		this.initialize();
	}
	
	public SectionNode(string name, NodeList sectionData, SectionNode parentSection)
	{
		this.name = name;
		this.sectionData = sectionData;
		this.parentSection = parentSection;
		
		this.initialize();
	}
	
	public static SectionNode LoadFile(string name, string filename)
	{
		StreamReader streamReader = new StreamReader(filename);
		
		SectionNode section;
		
		try
		{
			string _xml;
			_xml = streamReader.ReadToEnd();
			
			section = SectionNode.Parse(name, _xml);
		}
		finally
		{
			if (streamReader != null)
			{
				((IDisposable)streamReader).Dispose();
			}
		}
		
		return section;
	}

	public static SectionNode Parse(string name, string xml)
	{
		spr3136 _xmlReader = new spr3136(xml);
		spr8846 xmlDocument = new spr8846(_xmlReader);
		
		NodeList _section = xmlDocument.glf();
		
		spr6130 globalNodeRewriter = new spr6130(_section);
		_section = globalNodeRewriter.ou();

		return new SectionNode(name, _section);
	}
	
	/// <summary>
	/// Returns null for null or blank text, and for a config file whose only top-level node is a
	/// LabeledEntry, before any rewriting is done.
	/// </summary>
	public static SectionNode Parse(string name, string xml, bool isConfigFileName)
	{
		if (xml == null)
		{
			return null;
		}
		if (xml.Trim().Length == 0)
		{
			return null;
		}

		spr3136 _xmlReader = new spr3136(xml);
		spr8846 xmlDocument = new spr8846(_xmlReader);
		NodeList _section = xmlDocument.glf();

		if (isConfigFileName && _section.Count == 1 && _section[0] is LabeledEntry)
		{
			return null;
		}

		spr6130 globalNodeRewriter = new spr6130(_section);
		_section = globalNodeRewriter.ou();
	
		return new SectionNode(name, _section);
	}

	private void initialize()
	{
		// Child names are matched ignoring case under the invariant culture, so "Main" and "MAIN"
		// are the same child.
		this.sectionChildren = new Hashtable((IEqualityComparer) StringComparer.InvariantCultureIgnoreCase);

		NodeList.NodeEnumerator enumerator = this.sectionData.GetNodeEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RangeBase item = enumerator.CurrentNode;
				if (!(item is spr555))
				{
					continue;
				}
				spr555 _child = (spr555)item;
				// Only elements named template (any case) become child sections; all other nodes
				// stay as plain entries.
				if (string.Compare(_child.iuf(), "template", true) != 0)
				{
					continue;
				}

				Endpoint _nameData = _child.iud("name");
				PositionalDetailException _detail = _nameData as PositionalDetailException;
				string _childName;
				if (_detail != null)
				{
					_childName = _detail.GetDetail();
				}
				else
				{
					// A template with no usable name is stored under "?", so several unnamed
					// templates replace one another.
					_childName = "?";
				}

				// Child sections are built recursively, each pointing back to this section as
				// parent.
				SectionNode _childSection = new SectionNode(_childName, _child.iue(), this);
				// A later template with the same name replaces the earlier one.
				this.sectionChildren[_childName] = _childSection;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	public NodeList Entries
	{
		get { return this.sectionData; }
	}

	public string Name
	{
		get { return this.name; }
	}

	public bool HasParent
	{
		get { return null != this.parentSection; }
	}

	public SectionNode Parent
	{
		get { return this.parentSection; }
	}

	/// <summary>
	/// Looks only at direct children, then repeats the search in each ancestor, so a nearer
	/// section's child hides a same-named one further up; null if no ancestor has it.
	/// </summary>
	public virtual SectionNode FindChild(string name)
	{
		if (this.sectionChildren.Contains(name))
		{
			return (SectionNode)this.sectionChildren[name];
		}
		if (parentSection != null)
		{
			return parentSection.FindChild(name);
		}
		return null;
	}

	public Hashtable Children
	{
		get { return this.sectionChildren; }
	}
}
