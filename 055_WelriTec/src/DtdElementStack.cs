/*
 * Tracks element nesting as a chain of sprᴛ frames, starting from one built with null, plus a
 * depth counter. Text and characters go to the top frame, and a single content model gates
 * attribute validation.
 */
using System.Globalization;
using WelriTec.Converters.Sgml;

internal class DtdElementStack
{
	private DeclaredContent _contentModel;

	private int _depth;

	private sprᴛ _top;

	public DtdElementStack()
	{
		_top = new sprᴛ(null);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Depth()
	{
		return _depth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DeclaredContent ContentModel()
	{
		return _contentModel;
	}

	public void PushElement()
	{
		_top = new sprᴛ(_top);
		_depth++;
	}

	/// <summary>
	/// At depth 0 this returns -1 and leaves the frames alone. Otherwise it returns the new depth,
	/// so one push followed by one pop yields 0.
	/// </summary>
	public int PopElement()
	{
		if (_depth == 0)
		{
			return -1;
		}
		_depth--;
		_top.ᜀ().ᜀ(_top);
		_top = _top.ᜀ();
		return _depth;
	}

	public void AppendText(string text)
	{
		_top.ᜀ(text);
	}

	public void AppendRawChar(char ch)
	{
		_top.ᜁ(ch);
	}

	public void AppendChar(char ch)
	{
		_top.ᜀ(ch);
	}

	/// <summary>
	/// The first of the three string matches wins; any other text raises DtdFormatException with
	/// the model in its message.
	/// </summary>
	public void SetContentModel(string model)
	{
		if (model == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			_contentModel = DeclaredContent.EMPTY;
			return;
		}
		if (model == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			_contentModel = DeclaredContent.RCDATA;
			return;
		}
		if (model == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			_contentModel = DeclaredContent.CDATA;
			return;
		}
		throw new DtdFormatException(string.Format(CultureInfo.CurrentUICulture, WelriTec.Collections.ColumnCollection.b("", 1), model));
	}

	/// <summary>
	/// The content model is held once for the whole stack, not per frame, so any non-default model
	/// makes this return false for every element.
	/// </summary>
	public bool ValidateAttribute(string name, AttributeDefinition attribute)
	{
		if (_contentModel != default(DeclaredContent))
		{
			return false;
		}
		return _top.ᜀ(name, attribute);
	}
}
