/*
 * Binds a name and separator to optional header text. DisplayName prefers the header, then the
 * owner's style name, else null.
 */
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec;

internal class NameBinding
{
	internal string Name;
	internal StyleEntry Owner;
	internal char Separator;
	
	private string _header;

	public void Initialize(
		string name, 
		string text, 
		char separator)
	{
		
		this.Name = name;
		this._header = text;
		Separator = separator;
		// Owner starts cleared, so the style-name fallback works only after a caller sets it.
		Owner = null;
	}

	public string DisplayName
	{
		get
		{
			if (_header == null)
				if (Owner != null)
				{
					return Owner.StyleName;
				}
				else
					return null;
			else
				return _header;
		
		}
	}

	public bool IsUnnamed
	{
		get
		{
			return _header == null;
		}
	}

}
