/*
 * Reads XML from a rewound stream and collects attribute values from recognised elements into a
 * list, and checks a document's styles for any of four named table styles. Element names are
 * matched through a name-to-case dictionary kept in a static field, so it is built on first use
 * and shared after that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class sprᬶ : IDisposable
{
	/// <summary>
	/// Sixteen uppercase hexadecimal digit characters in order, so index 10 holds 'A'.
	/// </summary>
	static sprᬶ()
	{
		nzw = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
	}

	/// <summary>
	/// Loops one Read per node until EOF. _value and _extraValue are reset for each node, so
	/// nothing carries over between elements. Values are added in document order and duplicates are
	/// kept.
	/// </summary>
	private List<string> CollectNames(Stream stream)
	{
		stream.Position = 0L;
		XmlReader _reader = adi.ᜀ(stream);
		List<string> _list = new List<string>();
		bool _handled = false;
		do
		{
			_handled = false;
			_reader.Read();
			string _value = string.Empty;
			string _extraValue = string.Empty;
			if (_reader.NodeType == XmlNodeType.Element)
			{
				string _name = _reader.LocalName;
				if (_name != null)
				{
					// Built only when the static field is still null; later calls reuse the same
					// dictionary.
					if (ajk.ᢍ == null)
					{
						ajk.ᢍ = new Dictionary<string, int>(9)
						{
							{ WelriTec.Collections.ColumnCollection.b("", 2), 0 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 1 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 2 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 3 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 4 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 5 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 6 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 7 },
							{ WelriTec.Collections.ColumnCollection.b("", 2), 8 }
						};
					}
					int _index;
					if (ajk.ᢍ.TryGetValue(_name, out _index))
					{
						switch (_index)
						{
							// Cases 0 to 6 capture two attributes under one prefix. Each is added
							// after the switch only if non-empty, with _value ahead of
							// _extraValue.
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
							case 5:
							case 6:
							{
								int _count = _reader.AttributeCount;
								for (int i = 0; i < _count; i++)
								{
									_reader.MoveToAttribute(i);
									if (_reader.Prefix == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
										{
											_value = _reader.Value;
										}
										else if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
										{
											_extraValue = _reader.Value;
										}
									}
								}
								break;
							}
							// Case 7 captures only one attribute, leaving _extraValue empty.
							case 7:
							{
								int _count = _reader.AttributeCount;
								for (int i = 0; i < _count; i++)
								{
									_reader.MoveToAttribute(i);
									if (_reader.Prefix == WelriTec.Collections.ColumnCollection.b("", 2)
										&& _reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										_value = _reader.Value;
									}
								}
								break;
							}
							// Case 8 adds each of four non-empty attributes straight to the list.
							// It sets _handled so the last captured _value is not added a second
							// time below.
							case 8:
							{
								int _count = _reader.AttributeCount;
								for (int i = 0; i < _count; i++)
								{
									_reader.MoveToAttribute(i);
									if (_reader.Prefix != WelriTec.Collections.ColumnCollection.b("", 2))
									{
										continue;
									}
									if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										_value = _reader.Value;
										if (!string.IsNullOrEmpty(_value))
										{
											_list.Add(_value);
										}
									}
									else if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										_value = _reader.Value;
										if (!string.IsNullOrEmpty(_value))
										{
											_list.Add(_value);
										}
									}
									else if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										_value = _reader.Value;
										if (!string.IsNullOrEmpty(_value))
										{
											_list.Add(_value);
										}
									}
									else if (_reader.LocalName == WelriTec.Collections.ColumnCollection.b("", 2))
									{
										_value = _reader.Value;
										if (!string.IsNullOrEmpty(_value))
										{
											_list.Add(_value);
										}
									}
								}
								_handled = true;
								break;
							}
						}
					}
				}
			}
			// Non-element nodes, and elements whose name is not in the dictionary, leave both
			// strings empty and add nothing.
			if (!string.IsNullOrEmpty(_value) && !_handled)
			{
				_list.Add(_value);
			}
			if (!string.IsNullOrEmpty(_extraValue))
			{
				_list.Add(_extraValue);
			}
		}
		while (!_reader.EOF);
		return _list;
	}

	/// <summary>
	/// Tries four style names in order and returns true at the first that exists and is a table
	/// style. A name found with another style type falls through to the next one, and false means
	/// none matched.
	/// </summary>
	private bool HasTableStyle()
	{
		WelriTec.Documents.Style _style;
		if ((_style = nzy.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 17))) != null
			&& _style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		if ((_style = nzy.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 17))) != null
			&& _style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		if ((_style = nzy.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 17))) != null
			&& _style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		if ((_style = nzy.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 17))) != null
			&& _style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		return false;
	}
}
