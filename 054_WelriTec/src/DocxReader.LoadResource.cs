internal partial class DocxReader : System.IDisposable {
	/// <summary>
	///     Gets the bytes of the package part that the specified path refers to.
	/// </summary>
	/// <param name="path">The path of the part.</param>
	/// <param name="folder">The folder that holds the part.</param>
	/// <returns>Return the data of the part, or null when it is not found.</returns>
	internal byte[] LoadResourceBytes(string path, string folder)
	{
        // The folder is normalised to end with the separator from BookmarkStart.b("",2) so that
        // the LastIndexOf and Replace calls below match only whole folder names; a null folder
        // throws here.
        if(!folder.EndsWith(WelriTec.BookmarkStart.b("",2)))
        {
            folder += WelriTec.BookmarkStart.b("",2);
        }

		var index = path.LastIndexOf(folder);
		string name;
		// When the folder occurs after the start of the path, everything before its last
		// occurrence is dropped. At index 0 or when it is not found, the path is used unchanged.
		if (index > 0)
		{
			name = path.Substring(path.LastIndexOf(folder));
		}
		else
		{
			name = path;
		}
		// Every occurrence of the folder is removed, so a path shaped like prefix + folder + name
		// yields just name as the lookup key.
		var partKey = name.Replace(folder, string.Empty);

		// The lookup tries the folder with a leading separator first and the plain folder second.
		// The first part found wins, and null means neither container holds the key.
		var containerName = WelriTec.BookmarkStart.b("",2) + folder;
		var part = this.FindPackagePart(containerName, partKey);

		if(part != null)
		{
			return this.ReadStreamBytes(part);
		}

		part = this.FindPackagePart(folder, partKey);

		if (part != null)
		{
			return this.ReadStreamBytes(part);
		}

		return null;
	}

	/// <summary>
	///    Gets the bytes of the package part at the specified path.
	/// </summary>
	/// <param name="path">The path of the part.</param>
	/// <returns></returns>
	internal byte[] LoadResource(string path)
	{
		// Delegates to LoadResourceBytes with the fixed folder string from BookmarkStart.b("",10).
		return this.LoadResourceBytes(path, WelriTec.BookmarkStart.b("",10));
	}

	private DocumentPart FindPackagePart(string containerName, string partKey)
	{
		// Any copy of the container name still in the key is removed, because the files dictionary
		// of a package folder is keyed by names relative to that folder.
		partKey = partKey.Replace(containerName, string.Empty);
		var storageRoot = this.document.DocxPackage.GetFolder2(containerName);
		if (storageRoot.EnsureFiles().ContainsKey(partKey))
		{
			return storageRoot.EnsureFiles()[partKey];
		}
		return null;
	}

	private System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> LoadPartAttributes(string name)
	{
        // Parsed attribute dictionaries are cached in NestedEntries by name, so each relationship
        // stream is parsed at most once. A null result is not cached, so a missing entry is
        // searched again on the next call.
        if(this.NestedEntries.ContainsKey(name))
        {
            return this.NestedEntries[name];
        }

        var container = document.DocxPackage.GetFolder2(WelriTec.BookmarkStart.b("",16));
        if(container.EnsureLinks().ContainsKey(WelriTec.BookmarkStart.b("",16) + name) && container.EnsureLinks()[WelriTec.BookmarkStart.b("",16) + name].fbr() != null)
		{
            var relationshipPart = container.EnsureLinks()[WelriTec.BookmarkStart.b("",16) + name];
			// The stream is rewound before it is read because an earlier reader may have left its
			// position at the end.
			relationshipPart.fbr().Position = 0L;
			var reader = DocumentIoHelpers.CreateXmlReader(relationshipPart.fbr());

			var dictionary = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
			this.ReadCustomProperties(reader, dictionary);
			this.NestedEntries.Add(name, dictionary);
			return this.NestedEntries[name];
		}

        // Returns null when the link is missing or has no stream.
        return null;
	}

	private string TrimNumericSuffix(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
            // A value whose last character is not a letter is returned unchanged. Otherwise every
            // letter is removed wherever it occurs, so "12pt" becomes "12" and "a1b" becomes "1".
            if(!char.IsLetter(value, value.Length-1))
            {
                return value;
            }

			System.Text.StringBuilder stringBuilder;
			stringBuilder = new System.Text.StringBuilder();
			var text = value;
			for (var index = 0; index < text.Length; index++)
			{
				var currentChar = text[index];
				if (!char.IsLetter(currentChar))
				{
					stringBuilder.Append(currentChar);
				}
			}
			return stringBuilder.ToString();
		}
		return value;
	}

	/// <summary>
	///	Checks whether the attribute of the current element is not switched off.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="namespaceUri"></param>
	/// <param name="localName"></param>
	/// <returns></returns>
	private bool CheckAttributeValue(System.Xml.XmlReader reader, string namespaceUri, string localName)
	{
		var result = true;
		// An element with no attributes counts as switched on. A missing attribute gives null,
		// which does not equal the compared string, so it also yields true.
		if (reader.AttributeCount <= 0)
		{
			return true;
		}
		var attrib = reader.GetAttribute(localName, namespaceUri);
		if (attrib == WelriTec.BookmarkStart.b("",7))
		{
			return false;
		}
		if (attrib == WelriTec.BookmarkStart.b("",7))
		{
			return false;
		}
		if (attrib == WelriTec.BookmarkStart.b("",7))
		{
			return false;
		}
		return result;
	}

	/// <summary>
	///     Return Int Value From the string
	/// </summary>
	/// <param name="value"></param>
	private int ParseIntValue(string value)
	{
		// The BookmarkStart.b("",9) text is stripped before parsing with invariant culture. Input
		// that is still not an integer makes int.Parse throw FormatException or OverflowException.
		return int.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	///     Formats the components of the color as a string.
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	private string FormatColor(System.Drawing.Color color)
	{
		// An empty colour becomes an empty string. Otherwise the result is R, G and B, each
		// formatted with the BookmarkStart.b("",0) format string, joined with no separator. Alpha
		// is dropped.
		if (color.IsEmpty)
		{
			return string.Empty;
		}
        var num = color.R;
        var str = num.ToString(WelriTec.BookmarkStart.b("",0));
        num = color.G;
        var str2 = num.ToString(WelriTec.BookmarkStart.b("",0));
        num = color.B;
        var str3 = num.ToString(WelriTec.BookmarkStart.b("",0));
		return str + str2 + str3;
	}

	//Checks whether every character of the text matches the color patterns.
	private bool IsColorFormat(string value)
	{
		var result = false;
        // Occurrences of the BookmarkStart.b("",19) text are removed before the per-character
        // check. An empty string after removal returns false because the loop never runs.
        value = value.Replace(WelriTec.BookmarkStart.b("",19), string.Empty);
        var i = 0;
        for (var length = value.Length; i < length; ++i)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(value[i].ToString(), WelriTec.BookmarkStart.b("",19)) || System.Text.RegularExpressions.Regex.IsMatch(value[i].ToString(), WelriTec.BookmarkStart.b("",19)) || System.Text.RegularExpressions.Regex.IsMatch(value[i].ToString(), WelriTec.BookmarkStart.b("",19)))
            {
                result = true;
            }
            else
            {
                result = false;
                break;
            }
        }
		return result;
	}

	/// <summary>
	///     Return a System.Color from a string.
	/// </summary>
	/// <param name="value">The color code.</param>
	private System.Drawing.Color ParseHexColorCode(string value)
	{
		value = value.Replace(WelriTec.BookmarkStart.b("",6), string.Empty);
		// Values that fail the character check, including empty ones, yield Color.Empty before any
		// parsing.
		if (!IsColorFormat(value))
		{
			return System.Drawing.Color.Empty;
		}
		if (value.Length > 6)
		{
			value = value.Substring(0, 6);
		}
		else if (value.Length == 3)
        {
            // Shorthand codes are expanded by doubling each character. For "abc", the first insert
            // gives "aabc", the second "aabbc" and the third "aabbcc".
            var firstChar = value[0];
            value = value.Insert(0, firstChar.ToString());
            var secondChar = value[2];
            value = value.Insert(2, secondChar.ToString());
            var thirdChar = value[4];
            value = value.Insert(4, thirdChar.ToString());
        }
		else if (value.Length < 6) 
        {
            // Other short codes are padded on the left with the BookmarkStart.b("",6) text, once
            // for each missing character.
            var count = 6 - value.Length;

			for (var index = 0; index < count; index++)
			{
				value = value.Insert(0, WelriTec.BookmarkStart.b("",6));
			}
		}
		// The three two-character slices are parsed as hexadecimal, and any parse or range failure
		// returns Color.Empty instead of throwing.
		try
        {
            var red = value.Substring(0, 2);
            var green = value.Substring(2, 2);
            var blue = value.Substring(4, 2);
            var num1 = int.Parse(red, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            var num2 = int.Parse(green, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            var num3 = int.Parse(blue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            return System.Drawing.Color.FromArgb(num1, num2, num3);
        }
        catch (System.Exception)
        {
		    return System.Drawing.Color.Empty;
        }
	}

}
