/*
 * Serializes document data as XML. WriteDocumentParts builds one XML document in memory: a
 * ns1:messageData root that declares fifteen prefixed namespaces, then the event IDs and custom
 * event entries taken from msg. The finished stream goes to compoundFile under the name
 * customEvents.xml. WriteAllHeadersFooters walks six header and footer kinds in a fixed order. For
 * each kind that mve() holds, WriteHeaderFooter builds a tag from every key and sends header
 * entries to WriteWatermarkHeaderFooter and footer entries to the four-argument WriteHeaderFooter
 * overload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// 数据操作类
/// </summary>
internal partial class DocumentXmlWriter : IDisposable
{
	private const string EventsPrefix = "ns1";
	private const string EventsNamespace = "urn:ns1";

	/// <summary>
	/// Paired by index with NamespaceUris, so both arrays must keep the same length and order; the
	/// declaration loop indexes the URIs by the prefix count.
	/// </summary>
	private static readonly string[] NamespacePrefixes = new string[]
	{
		"ns1", "ns2", "ns3", "ns4", "ns5", "ns6", "ns7", "ns8",
		"ns9", "ns10", "ns11", "ns12", "ns13", "ns14", "ns15"
	};

	private static readonly string[] NamespaceUris = new string[]
	{
		"urn:ns1", "urn:ns2", "urn:ns3", "urn:ns4", "urn:ns5", "urn:ns6", "urn:ns7", "urn:ns8",
		"urn:ns9", "urn:ns10", "urn:ns11", "urn:ns12", "urn:ns13", "urn:ns14", "urn:ns15"
	};

	#region 方法
	//保存文档自定义事件
	private void WriteDocumentParts()
	{
		MemoryStream stream = new MemoryStream();
		// Each call replaces the shared xmlWriter field with a writer over a new in-memory stream.
		xmlWriter = CreateXmlWriter(stream);
		xmlWriter.WriteStartElement(EventsPrefix, "messageData", EventsNamespace);
		for (int i = 0; i < NamespacePrefixes.Length; i++)
		{
			// Declares xmlns:ns1 through xmlns:ns15 on the root. ns1 maps to the same URI the root
			// itself uses, so the declarations do not conflict.
			xmlWriter.WriteAttributeString("xmlns", NamespacePrefixes[i], null, NamespaceUris[i]);
		}

		//记录文档事件
		if (msg.DocEvents.Count > 0)
		{
			// The docEvents element is written only when there is at least one event, so an empty
			// list leaves no empty element.
			xmlWriter.WriteStartElement(EventsPrefix, "docEvents", EventsNamespace);

			foreach (string eventID in msg.DocEvents)
			{
				// Each event ID becomes the local name of an empty element, so an ID must be a
				// valid XML name.
				xmlWriter.WriteStartElement(EventsPrefix, eventID, EventsNamespace);
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();
		}
		//记录事件
		if (msg.VbaData.Count > 0)
		{
			xmlWriter.WriteStartElement(EventsPrefix, "customEvents", EventsNamespace);
			foreach (NameEntry ev in msg.VbaData)
			{
				xmlWriter.WriteStartElement(EventsPrefix, "event", EventsNamespace);
				// The name attribute is the upper-cased label, for example "onOpen" becomes
				// "ONOPEN", while className keeps the original casing.
				xmlWriter.WriteAttributeString(EventsPrefix, "name", EventsNamespace, ev.Label().ToUpper());
				xmlWriter.WriteAttributeString(EventsPrefix, "className", EventsNamespace, ev.Label());
				xmlWriter.WriteAttributeString(EventsPrefix, "value", EventsNamespace, ev.Alias());
				xmlWriter.WriteAttributeString(EventsPrefix, "marcs", EventsNamespace, ev.Tag());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		// Flushing pushes buffered output into the memory stream before it is handed to
		// compoundFile.
		xmlWriter.Flush();

		compoundFile.llx("customEvents.xml", stream, false, FileAttributes.Archive);
	}

	//存储页首页尾数据
	private void WriteAllHeadersFooters()
	{
		//记录文档页眉页脚消息
		WriteHeaderFooter(HeaderFooterType.FooterEven, msg);
		// Each kind is written as an even, first-page, odd group, with the footer before the
		// header.
		WriteHeaderFooter(HeaderFooterType.HeaderEven, msg);

		WriteHeaderFooter(HeaderFooterType.FooterFirstPage, msg);
		WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, msg);

		WriteHeaderFooter(HeaderFooterType.FooterOdd, msg);
		WriteHeaderFooter(HeaderFooterType.HeaderOdd, msg);
	}

	//记录页首页尾数据
	private void WriteHeaderFooter(HeaderFooterType headerFooterType, Document cunWord)
	{
		// Returns early when mve() is empty or has no entry for this kind, so missing kinds are
		// skipped without error.
		if (mve().Count == 0)
		{
			return;
		}
		//判断是否包含所需要的首尾数据集合
		if (!mve().ContainsKey(headerFooterType))
		{
			return;
		}
		//获取所需要的首页数据集合
		Dictionary<string, HeaderFooter> dictionary = mve()[headerFooterType];

		HeaderFooter eleFooter = null;

		foreach (string eleKey in dictionary.Keys)
		{
			eleFooter = dictionary[eleKey];

			switch (headerFooterType)
			{
				case HeaderFooterType.HeaderEven:
					// The tag drops every "<" in the key and then wraps it, for example key
					// "<sec1" gives "<sec1>". The start and end tags are built the same way.
					string _startTagHeaderEven = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagHeaderEven = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteWatermarkHeaderFooter(eleFooter, eleKey, _startTagHeaderEven, _endTagHeaderEven);

					break;
				case HeaderFooterType.HeaderOdd:
					string _startTagHeaderOdd = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagHeaderOdd = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteWatermarkHeaderFooter(eleFooter, eleKey, _startTagHeaderOdd, _endTagHeaderOdd);
					break;
				case HeaderFooterType.HeaderFirstPage:
					string _startTagHeaderFirstPage = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagHeaderFirstPage = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteWatermarkHeaderFooter(eleFooter, eleKey, _startTagHeaderFirstPage, _endTagHeaderFirstPage);
					break;
				case HeaderFooterType.FooterEven:
					string _startTagFooterEven = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagFooterEven = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteHeaderFooter(eleFooter, eleKey, _startTagFooterEven, _endTagFooterEven);
					break;
				case HeaderFooterType.FooterOdd:
					string _startTagFooterOdd = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagFooterOdd = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteHeaderFooter(eleFooter, eleKey, _startTagFooterOdd, _endTagFooterOdd);
					break;
				default:
					// The default case handles FooterFirstPage and any other kind, routing it to
					// the footer overload.
					string _startTagFooterFirstPage = @"<" + eleKey.Replace(@"<", "") + @">";
					string _endTagFooterFirstPage = @"<" + eleKey.Replace(@"<", "") + @">";

					WriteHeaderFooter(eleFooter, eleKey, _startTagFooterFirstPage, _endTagFooterFirstPage);
					break;
			}

		}
	}
	#endregion
}
