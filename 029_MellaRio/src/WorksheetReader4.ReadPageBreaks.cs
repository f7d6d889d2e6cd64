/*
 * Reads page-break markup under the current XML element into a worksheet's vertical and horizontal
 * page-break collections. The element's subtree is first copied into a tree of name and child-list
 * pairs, built with a stack. That tree is then walked for column and row break entries, whose id,
 * min and max text values are shifted up by one and added as one break each. The reader must sit
 * on the element, or on one of its attributes, when this is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader4 : XlsObject
{

    private void ReadPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}

		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}

		// Moving from an attribute back to its owner element makes IsEmptyElement and ReadSubtree
		// act on the element itself.
		reader.MoveToElement();

		// An empty element has no children, so no breaks are added.
		if (reader.IsEmptyElement)
		{
			return;
		}

		// The subtree reader stops at the end of this element, so the loop below cannot read past
		// it.
		reader = reader.ReadSubtree();

		Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();

		// The root pair receives the subtree's top element, and the top of the stack is always the
		// element whose children are being gathered.
		KeyValuePair<string, List<object>> parentKeyValue = new KeyValuePair<string, List<object>>(String.Empty, new List<object>());

		stack.Push(parentKeyValue);

		while (reader.Read())
		{
			// Only elements in the required namespace and text nodes are recorded. Text becomes a
			// pair with the trimmed text as key and a null list, so it is never pushed and never
			// passes the brk checks below.
			if ((reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == RecordTableEnumerator.b("", 4)) || reader.NodeType == XmlNodeType.Text)
			{
				KeyValuePair<string, List<object>> keyValue;

				if (reader.NodeType == XmlNodeType.Element)
				{
					keyValue = new KeyValuePair<string, List<object>>(reader.Name, new List<object>());
				}
				else
				{
					keyValue = new KeyValuePair<string, List<object>>(reader.Value.Trim(), null);
				}

				KeyValuePair<string, List<object>> currentKeyValue = stack.Peek();

                currentKeyValue.Value.Add(keyValue);

				if (reader.NodeType == XmlNodeType.Element)
				{
					stack.Push(keyValue);
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == RecordTableEnumerator.b("", 4))
			{
				// A closing tag ends the current element, so the following siblings attach to its
				// parent.
				stack.Pop();
			}
		}

		// The root holds the top element, and the loop looks for colBreaks and rowBreaks among
		// that element's direct children.
		foreach (KeyValuePair<string, List<object>> element in parentKeyValue.Value)
		{
			foreach (KeyValuePair<string, List<object>> keyValue in element.Value)
			{
				if ("colBreaks" == keyValue.Key && sheet.VPageBreaks is XlsVPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> i in keyValue.Value)
					{
						if ("brk" == i.Key && null != i.Value)
						{
							int? id = null;
							int? min = null;
							int? max = null;

							// Each of id, min and max keeps the value of its last text child.
							// int.Parse throws on non-numeric text, and a missing element leaves
							// the value null.
							foreach (KeyValuePair<string, List<object>> item in i.Value)
							{
								switch (item.Key)
								{
									case "id":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													id = int.Parse(text.Key);
												}
											}
										}
										break;
									case "min":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													min = int.Parse(text.Key);
												}
											}
										}
										break;
									case "max":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													max = int.Parse(text.Key);
												}
											}
										}
										break;
								}
							}

							// Breaks with a missing or non-positive id are skipped. The values
							// read are shifted up by one: id 4, min 0 and max 1048575 give
							// SetRange(5, 1, 1048576), and with no min or max the span defaults to
							// 1 through 65536.
							if (id != null && id.Value > 0)
							{
								int id_vtm = id.Value + 1;
                                int min_htm = (min != null) ? min.Value + 1 : 1;
                                int max_htm = (max != null) ? max.Value + 1 : 65536;

								XlsVPageBreaksCollection pageBreaks = sheet.VPageBreaks as XlsVPageBreaksCollection;
								// The break is built with the collection's handle and the
								// collection itself, then its range is set before it is added.
								XlsVPageBreak pageBreak = new XlsVPageBreak((AppHost)pageBreaks.ReservedHandle, pageBreaks);
								pageBreak.SetRange(id_vtm, min_htm, max_htm);
								pageBreaks.Add(pageBreak);
							}
						}
					}
				}
				else if ("rowBreaks" == keyValue.Key && sheet.HPageBreaks is XlsHPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> i in keyValue.Value)
					{
						if ("brk" == i.Key && null != i.Value)
						{
							int? id = null;
							int? min = null;
							int? max = null;

							foreach (KeyValuePair<string, List<object>> item in i.Value)
							{
								switch (item.Key)
								{
									case "id":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													id = int.Parse(text.Key);
												}
											}
										}
										break;
									case "min":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													min = int.Parse(text.Key);
												}
											}
										}
										break;
									case "max":
										{
											if (item.Value != null)
											{
												foreach (KeyValuePair<string, List<object>> text in item.Value)
												{
													max = int.Parse(text.Key);
												}
											}
										}
										break;
								}
							}

							// This follows the same rules as column breaks, but the default span
							// ends at 256: id 9 with no min or max gives SetRange(10, 1, 256).
							if (id != null && id.Value > 0)
							{
								int id_htm = id.Value + 1;
								int min_vtm = (min != null) ? min.Value + 1 : 1;
								int max_vtm = (max != null) ? max.Value + 1 : 256;

								XlsHPageBreaksCollection pageBreaks = sheet.HPageBreaks as XlsHPageBreaksCollection;
								HPageBreak pageBreak = new HPageBreak((ExcelObjectFactory)pageBreaks.ReservedHandle, pageBreaks);
								pageBreak.SetRange(id_htm, min_vtm, max_vtm);
								pageBreaks.Add(pageBreak);
							}
						}
					}
				}
			}
		}

		// Closing the subtree reader moves the outer reader past this element, so the caller
		// continues after the page-break markup.
		reader.Close();
    }
}
