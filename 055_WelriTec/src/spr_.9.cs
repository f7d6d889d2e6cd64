using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class sprᬶ : IDisposable
{
	void SaveMainDocument()
	{
		int stringKey = 12;
		odc = nzy.DocxNameSpace.ᜃ()["document"];
		MemoryStream msDocument = new MemoryStream(5000);
		nzz = ᜂ(msDocument);

		//start.
		nzz.ᜂ("w", "document", odc["xmlns:w"]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);

		if (nzy.bmr() == 15)
		{
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		}

		string ignorable = nzy.bmr() == 15
			? WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)
			: WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey);
		nzz.ᜀ("mc", "Ignorable", null, ignorable);

		ᜀ(nzy.Background);

		ᜬ();

		nzz.ᜁ();
		nzz.ᜅ();

		//write to package.
		nzx.ᜁ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), msDocument, false, FileAttributes.Archive);
	}

	void SaveVbaPart()
	{
		int stringKey = 13;
		odc = nzy.DocxNameSpace.ᜃ()["vba"];
		MemoryStream msVBAProject = new MemoryStream();
		nzz = ᜂ(msVBAProject);
		nzz.ᜃ("macrosPr", odc["xmlns:w"]);
		ᜀ(msVBAProject, ᜆ(), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey));
		nzz.ᜁ();
		nzz.ᜅ();
		nzx.ᜁ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), msVBAProject, false, FileAttributes.Archive);
	}

	void SaveVbaProject()
	{
		int stringKey = 2;
		nzx.ᜁ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), nzy.VbaProject, false, FileAttributes.Archive);
	}

	void SaveVbaData()
	{
		int stringKey = 5;
		odc = nzy.DocxNameSpace.ᜃ()["customXml"];
		MemoryStream customMS = new MemoryStream();
		nzz = ᜂ(customMS);
		nzz.ᜂ("w", "customData", odc["xmlns:w"]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), null, WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey));

		if (nzy.DocEvents.Count > 0)
		{
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
			foreach (string key in nzy.DocEvents)
			{
				nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), key, odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
				nzz.ᜁ();
			}
			nzz.ᜁ();
		}

		if (nzy.VbaData.Count > 0)
		{
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
			foreach (gz cxm in nzy.VbaData)
			{
				nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)]);
				nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)], cxm.ᜂ().ToUpper());
				nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)], cxm.ᜂ());
				nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)], cxm.ᜁ());
				nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), odc[WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey)], cxm.ᜀ());
				nzz.ᜁ();
			}
			nzz.ᜁ();
		}

		nzz.ᜁ();
		nzz.ᜅ();
		nzx.ᜁ(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), customMS, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Save the header and footer.
	/// </summary>
	void SaveHeadersFooters()
	{
		SaveHeadersBySectionType(HeaderFooterType.FooterEven, nzy);
		SaveHeadersBySectionType(HeaderFooterType.HeaderEven, nzy);
		SaveHeadersBySectionType(HeaderFooterType.FooterFirstPage, nzy);
		SaveHeadersBySectionType(HeaderFooterType.HeaderFirstPage, nzy);
		SaveHeadersBySectionType(HeaderFooterType.FooterOdd, nzy);
		SaveHeadersBySectionType(HeaderFooterType.HeaderOdd, nzy);
	}

	void SaveHeadersBySectionType(HeaderFooterType type, Document doc)
	{
		int stringKey = 19;
		if (odn().Count != 0)
		{
			if (!odn().ContainsKey(type))
			{
				return;
			}
			Dictionary<string, HeaderFooter> dictionaryOdd = odn()[type];
			HeaderFooter hf = null;
			foreach (string key in dictionaryOdd.Keys)
			{
				hf = dictionaryOdd[key];
				string entryName;
				string relationName;
				switch (type)
				{
					case HeaderFooterType.HeaderEven:
					case HeaderFooterType.HeaderFirstPage:
					case HeaderFooterType.HeaderOdd:
						entryName = WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey) + key.Replace(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), "") + WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey);
						relationName = WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey) + key.Replace(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), "") + WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey);
						ᜁ(hf, key, entryName, relationName);
						break;
					default:
						entryName = WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey) + key.Replace(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), "") + WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey);
						relationName = WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey) + key.Replace(WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey), "") + WelriTec.Collections.ColumnCollection.b("ꀬ", stringKey);
						ᜀ(hf, key, entryName, relationName);
						break;
				}
			}
		}
	}
}
