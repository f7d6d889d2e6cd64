internal partial class TextBoxParser : System.IDisposable {
	/// <summary>
	///     Gets the bytes of the package part that the specified path refers to.
	/// </summary>
	/// <param name="path">The path of the part.</param>
	/// <param name="folder">The folder that holds the part.</param>
	/// <returns>Return the data of the part, or null when it is not found.</returns>
	internal byte[] LoadResourceBytes(string path, string folder)
	{
        if(!folder.EndsWith(WelriTec.BookmarkStart.b("",2)))
        {
            folder += WelriTec.BookmarkStart.b("",2);
        }

		var index = path.LastIndexOf(folder);
		string name;
		if (index > 0)
		{
			name = path.Substring(path.LastIndexOf(folder));
		}
		else
		{
			name = path;
		}
		var partKey = name.Replace(folder, string.Empty);

		var containerName = WelriTec.BookmarkStart.b("",2) + folder;
		var part = this.FindPackagePart(containerName, partKey);

		if(part != null)
		{
			var bytes = this.ReadStreamBytes(part);
			return bytes;
		}

		part = this.FindPackagePart(folder, partKey);

		if (part != null)
		{
			var bytes = this.ReadStreamBytes(part);
			return bytes;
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
		return this.LoadResourceBytes(path, WelriTec.BookmarkStart.b("",10));
	}

	private System.Drawing.Image LoadImage(string key, bool usePartRelations, bool useSharedRelations)
	{
		string text = null;
		if (usePartRelations)
		{
			var relations = this.LoadPartAttributes(partName);
			var dictionaryEntry = relations[key];
			text = (string)dictionaryEntry.Value;
		}
		else if (useSharedRelations)
		{

			var dictionary = this.LoadPartAttributes(WelriTec.BookmarkStart.b("",1));
			var dictionaryEntry = dictionary[key];
			text = dictionaryEntry.Value.ToString();
		}
		else
		{
			var dictionaryEntry = EntryTable[key];
			text = dictionaryEntry.Value.ToString();
		}
		var image = this.LoadImage(text);
		if (image != null)
		{
			return image;
		}

		return null;
	}

	private byte[] ReadStreamBytes(DocumentPart part)
	{
		if (part != null)
		{
			var num = (int)part.fbr().Length;
			var array = new byte[num];
			part.fbr().Position = 0L;
			part.fbr().Read(array, 0, num);
			return array;
		}
		return null;
	}

	private DocumentPart FindPackagePart(string containerName, string partKey)
	{
		partKey = partKey.Replace(containerName, string.Empty);
		var storageRoot = this.document.DocxPackage.ahay(containerName);
		if (storageRoot.ahar().ContainsKey(partKey))
		{
			return storageRoot.ahar()[partKey];
		}
		return null;
	}

	private System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> LoadPartAttributes(string name)
	{
        if(this.NestedEntryMap().ContainsKey(name))
        {
            return this.NestedEntryMap()[name];
        }

        var container = document.DocxPackage.ahay(WelriTec.BookmarkStart.b("",16));
        if(container.ahat().ContainsKey(WelriTec.BookmarkStart.b("",16) + name) && container.ahat()[WelriTec.BookmarkStart.b("",16) + name].fbr() != null)
		{
            var relationshipPart = container.ahat()[WelriTec.BookmarkStart.b("",16) + name];
			relationshipPart.fbr().Position = 0L;
			var reader = DocumentIoHelpers.CreateXmlReader(relationshipPart.fbr());

			var dictionary = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
			this.ReadCustomXmlMappings(reader, dictionary);
			this.NestedEntryMap().Add(name, dictionary);
			return this.NestedEntryMap()[name];
		}

        return null;
	}

	/// <summary>
	///     Parses a length that ends with a unit suffix.
	/// </summary>
	/// <param name="value">length string</param>
	private float ParseLength2(string value)
	{
        if (value.StartsWith(WelriTec.BookmarkStart.b("",9)))
        {
            value = WelriTec.BookmarkStart.b("",9) + value;
        }

        if (value.EndsWith(WelriTec.BookmarkStart.b("",9)))
        {
			var pixels = float.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			return (float)UnitConverter.advz().adwa(pixels, MeasureUnit.Pixel, MeasureUnit.Millimeter);
        }
        else if (value.EndsWith(WelriTec.BookmarkStart.b("",9)))
        {
			var fixedValue = float.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			return (float)(fixedValue / 65536.0);
		}
        else if (value.EndsWith(WelriTec.BookmarkStart.b("",9)))
        {
			var points = float.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			return (float)UnitConverter.advz().adwa(points, MeasureUnit.Point, MeasureUnit.Millimeter);
		}
        else if (value.EndsWith(WelriTec.BookmarkStart.b("",9)))
        {
			var inches = float.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			return (float)UnitConverter.advz().adwa(inches, MeasureUnit.Inch, MeasureUnit.Millimeter);
		}
        else if (value.EndsWith(WelriTec.BookmarkStart.b("",9)))
        {
			var documentUnits = float.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			return (float)UnitConverter.advz().adwa(documentUnits, MeasureUnit.Document, MeasureUnit.Millimeter);
		}
        else
        {
            value = TrimNumericSuffix(value);
            float result;
            try
            {
                result = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return result;
        }
	}

	private string TrimNumericSuffix(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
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
	///    Reads the on/off value of the current element.
	/// </summary>
	/// <param name="reader"></param>
	/// <returns></returns>
	private bool ReadFlagAttribute(System.Xml.XmlReader reader)
	{
		var result = true;
		if (reader.AttributeCount > 0)
		{
			var attrib = reader.GetAttribute(WelriTec.BookmarkStart.b("",17), namespaceUris[WelriTec.BookmarkStart.b("",17)]);
			if (attrib == WelriTec.BookmarkStart.b("",17) || attrib == WelriTec.BookmarkStart.b("",17) || attrib == WelriTec.BookmarkStart.b("",17))
			{
				result = false;
			}
		}
		else
		{
			var text = reader.ReadString();
			if (text == WelriTec.BookmarkStart.b("",17) || text == WelriTec.BookmarkStart.b("",17) || text == WelriTec.BookmarkStart.b("",17))
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	///    Reads an integer attribute of the current element.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="defaultValue">The value returned when the attribute is missing.</param>
	/// <returns></returns>
	private int ReadIntAttribute(System.Xml.XmlReader reader, int defaultValue)
	{
		var result = defaultValue;
		if (reader.AttributeCount > 0)
		{
			var attrib = reader.GetAttribute(WelriTec.BookmarkStart.b("",5), namespaceUris[WelriTec.BookmarkStart.b("",5)]);
			if (!string.IsNullOrEmpty(attrib))
			{
				int.TryParse(attrib, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
			}
		}
		return result;
	}

	/// <summary>
	/// Checks the attribute of the current element in the specified namespace.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="namespaceUri"></param>
	/// <returns></returns>
	private bool HasAttribute(System.Xml.XmlReader reader, string namespaceUri)
	{
		return this.CheckAttributeValue(reader, namespaceUri, WelriTec.BookmarkStart.b("",11));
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
	///     Return the text in the current node.
	/// </summary>
	/// <param name="reader"></param>
	/// <returns></returns>
	private string ReadElementText3(System.Xml.XmlReader reader)
	{
		var empty = string.Empty;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			empty = reader.Value;
			reader.Skip();
		}
		reader.Skip();
		return empty;
	}

	/// <summary>
	///     Return Int Value From the string
	/// </summary>
	/// <param name="value"></param>
	private int ParseIntValue(string value)
	{
		return int.Parse(value.Replace(WelriTec.BookmarkStart.b("",9), string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
	}

	private System.Drawing.Color ParseColor2(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return System.Drawing.Color.Empty;
		}

        if(value == WelriTec.BookmarkStart.b("",12))
        {
            return System.Drawing.Color.Empty;
        }

        if (value.StartsWith(WelriTec.BookmarkStart.b("",12)))
        {
            return ParseHexColor(value);
        }

        if (value.StartsWith(WelriTec.BookmarkStart.b("",12)))
        {
            return ParseHexColor(value);
        }

		var result = ParseHexColorCode(value);
        if(result == System.Drawing.Color.Empty)
        {
            result = ParseColor(value);
        }

		return result;
	}

	/// <summary>
	///     Formats the components of the color as a string.
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	private string FormatColor(System.Drawing.Color color)
	{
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

	//Retrieves the color from the formatted text.
	private System.Drawing.Color ParseHexColor(string value)
	{
		var startIndex = value.IndexOf(WelriTec.BookmarkStart.b("",15)) + 1;
		var endIndex = value.IndexOf(WelriTec.BookmarkStart.b("",15));
		if (startIndex == -1 || endIndex == -1)
		{
			return System.Drawing.Color.White;
		}

		var num = int.Parse(value.Substring(startIndex, endIndex - startIndex));
		string suffix;
		if (value.StartsWith(WelriTec.BookmarkStart.b("",15)))
		{
			suffix = WelriTec.BookmarkStart.b("",15);
		}
		else
		{
			suffix = WelriTec.BookmarkStart.b("",15);
		}

		var alpha = int.Parse(WelriTec.BookmarkStart.b("",15), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		var firstValue = int.Parse(WelriTec.BookmarkStart.b("",15), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		var secondValue = int.Parse(WelriTec.BookmarkStart.b("",15) + suffix, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		var thirdValue = int.Parse(num.ToString(WelriTec.BookmarkStart.b("",15)), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		return System.Drawing.Color.FromArgb(alpha, firstValue, secondValue, thirdValue);
	}

	//Checks whether every character of the text matches the color patterns.
	private bool IsColorFormat(string value)
	{
		var result = false;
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
            var firstChar = value[0];
            value = value.Insert(0, firstChar.ToString());
            var secondChar = value[2];
            value = value.Insert(2, secondChar.ToString());
            var thirdChar = value[4];
            value = value.Insert(4, thirdChar.ToString());
        }
		else if (value.Length < 6) 
        {
            var count = 6 - value.Length;

			for (var index = 0; index < count; index++)
			{
				value = value.Insert(0, WelriTec.BookmarkStart.b("",6));
			}
		}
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
