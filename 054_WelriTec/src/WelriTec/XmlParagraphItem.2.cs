/*
 * Holds an XML content stream for a paragraph, along with an optional picture, frame, shading and
 * tab stops. Cloning copies the character format, rebuilds the attribute entries and replaces the
 * content stream. CloneRelationsTo remaps image relations into the target document. When the
 * target has no package, it copies the whole source package. When both have one, it walks each
 * attribute's slash-separated path through CloneRelationshipTree, which adds missing parts and
 * copies the final part through CopyRelationshipPart. That method renames on collision, and the
 * new name is written back into the attribute. Sizing and drawing go to Frame.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace WelriTec
{
	internal partial class XmlParagraphItem : WelriTec.Fields.ParagraphBase, i, WelriTec.Interface.IDocumentObject
	{
		internal WelriTec.Fields.DocPicture Picture
		{
			get
			{
				return bkw;
			}
			set
			{
				bkw = value;
			}
		}

		internal sprᶠ Frame
		{
			get
			{
				return bkx;
			}
			set
			{
				bkx = value;
			}
		}

		internal bool IsSuppressed
		{
			get
			{
				return bky;
			}
			set
			{
				bky = value;
			}
		}

		internal sprᣞ Shading
		{
			get
			{
				return bkz;
			}
			set
			{
				bkz = value;
			}
		}

		internal mh TabStops
		{
			get
			{
				return bla;
			}
			set
			{
				bla = value;
			}
		}

		//通过id来标识每个关系
		internal System.Collections.Generic.Dictionary<string, WelriTec.ev> Relations
		{
			// Created on first read, so callers never get null.
			get
			{
				if (bkt == null)
				{
					bkt = new System.Collections.Generic.Dictionary<string, WelriTec.ev>();
				}
				return bkt;
			}
		}

		/// <summary>
		/// Each Value holds a slash-separated path that CloneOrchartRelationship walks and may
		/// rewrite.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> Attributes
		{
			get
			{
				if (bks == null)
				{
					bks = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
				}

				return bks;
			}
		}

		internal System.IO.Stream ContentStream
		{
			get
			{
				return bkq;
			}
		}

		internal System.IO.Stream PackageStream
		{
			get
			{
				return bkv;
			}
			set
			{
				bkv = value;
			}
		}

		//CharacterFormat interface
		internal WelriTec.Formatting.CharacterFormat TextFormat
		{
			get
			{
				return bkr;
			}
		}

		#region DocumentObject

		public override WelriTec.Documents.DocumentObjectType ObjectType
		{
			get
			{
				return WelriTec.Documents.DocumentObjectType.XmlParaItem;
			}
		}
		#endregion

		//Contructor
		public XmlParagraphItem(System.IO.Stream A_0, WelriTec.Interface.IDocument A_1) : base(A_1 as WelriTec.Document)
		{
			// The stream is stored as given.
			bkq = A_0;
			bkr = new WelriTec.Formatting.CharacterFormat(A_1);
		}

		internal void CopyFormatFrom(WelriTec.Formatting.CharacterFormat A_0)
		{
			if (A_0 != null)
			{
				// A null argument leaves the current format in place.
				bkr = A_0.tf() as WelriTec.Formatting.CharacterFormat;
			}
		}


		protected override object CloneImpl()
		{
			XmlParagraphItem d = base.CloneImpl() as XmlParagraphItem;

			if (m_charFormat != null)
				d.TextFormat.ImportContainer(m_charFormat);

			// A fresh dictionary keeps the clone's attributes apart from the source's; the casts
			// require string keys and values.
			d.bks = new Dictionary<string, DictionaryEntry>();
			if (this.bks != null)
			{
				foreach (string key in bks.Keys)
				{
					DictionaryEntry de = bks[key];
					DictionaryEntry npde = new DictionaryEntry((string)de.Key, (string)de.Value);
					d.Attributes.Add(key, npde);
				}
			}

			if (d.bkq != null)
			{
				d.bkq = spr័.ᜁ(bkq as MemoryStream);
			}

			return d;
		}


		protected override void CreateLayoutInfo()
		{
			ᜀ = new sprᝉ();
			// Layout info gets ᜁ(false) whenever a picture or a frame is set.
			if (Picture != null || Frame != null)
			{
				ᜀ.ᜁ(false);
			}
		}

		#region Clone

		internal override void CloneRelationsTo(WelriTec.Document A_0, WelriTec.OwnerHolder A_1)
		{
			base.CloneRelationsTo(A_0, A_1);
			if (this.Relations.Count > 0)
			{
				// Keys are taken into an array so that the loop can reassign entries without
				// enumerating the live key collection.
				string[] idKeys = new string[this.Relations.Count];
				this.Relations.Keys.CopyTo(idKeys, 0);
				for (int i = 0; i < idKeys.Length; i++)
				{
					//获取每个id
					string id = idKeys[i];
					WelriTec.ev rel = Relations[id];

					// Each relation is replaced with the one the target document's Images returns.
					if (rel.ᜅ())
					{
						rel = A_0.Images.ᜀ(rel.eyl, true);
					}
					else
					{
						rel = A_0.Images.ᜂ(rel.ᜄ());
					}
					this.Relations[idKeys[i]] = rel;
				}
			}
			// When the target has no package, the source package is copied whole and the per-part
			// work is skipped. When the source has none, nothing is copied.
			if (A_0.DocxPackage == null)
			{
				if (Document.DocxPackage != null)
				{
					A_0.DocxPackage = Document.DocxPackage.ᜀ();
					return;
				}
			}
			else if (Document.DocxPackage != null)
			{
				CloneOrchartRelationship(A_0);
			}
		}
		#endregion

		#region docx打开的文件,如何克隆到另一个文件中去
		//将源文档中的部件和关系复制到目标文档
		private void CloneOrchartRelationship(WelriTec.Document A_0)
		{
			if (this.Attributes.Count == 0) return;
			string[] keys = new string[this.Attributes.Count];
			this.Attributes.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				System.Collections.DictionaryEntry de = this.Attributes[keys[i]];
				string rel = de.Value.ToString();
				// Example: "a/b/c" gives ["a","b","c"]. "c" is the part that may be renamed, and
				// every occurrence of "c" in the value is replaced.
				string[] temp = rel.Split('/');
				ai A_3 = Document.DocxPackage.ᜁ(WelriTec.Collections.ColumnCollection.b("", 18));
				ai A_1 = A_0.DocxPackage.ᜁ(WelriTec.Collections.ColumnCollection.b("", 18));

				string A_2 = CloneRelationshipTree(A_3, A_1, temp, 0);
				de.Value = de.Value.ToString().Replace(temp[temp.Length - 1], A_2);
				this.Attributes[keys[i]] = de;
			}
		}

		// 1. 检查目标文件中是否已存在该部件, 若存在进入下一层关系文件的克隆
		// 2. 若不存在, 在目标文件中创建该部件, 并继续克隆其关系文件(递归)
		private string CloneRelationshipTree(ai A_0, ai A_1, string[] A_2, int A_3)
		{

			string A_4 = string.Empty;

			// Segments before the last are keys (segment plus suffix) into ᜆ(). At the last
			// segment, a single-segment path copies directly, while a longer path copies under the
			// first segment's entry.
			for (int i = A_3; i < A_2.Length; i++)
			{
				if (i >= A_2.Length - 1)
				{
					if (A_2.Length == 1)
					{
						A_4 = CopyRelationshipPart(A_0, A_1, A_2[i]);
					}
					else
					{
						A_4 = CopyRelationshipPart(A_0.ᜆ()[A_2[0] + WelriTec.Collections.ColumnCollection.b("", 11)], A_1.ᜆ()[A_2[0] + WelriTec.Collections.ColumnCollection.b("", 11)], A_2[i]);
					}

					continue;
				}

				string chk = A_2[i] + WelriTec.Collections.ColumnCollection.b("", 11);
				// If the target already has this segment, both trees descend and the result of the
				// deeper call is returned at once.
				if (A_1.ᜆ().ContainsKey(chk))
				{
					A_1 = A_1.ᜆ()[chk];
					A_0 = A_0.ᜆ()[chk];

					A_4 = CloneRelationshipTree(A_0, A_1, A_2, i + 1);
					return A_4;
				}

				#region 在目标文件中创建部件
				// Otherwise a copy of the source node is added with its ᜃ() entries cleared. Its
				// relationship streams are then read so that nested paths get cloned too.
				ai temp_part = A_0.ᜆ()[chk].ᜀ();
				temp_part.ᜃ().Clear();
				A_1.ᜆ().Add(chk, temp_part);
				#endregion
				#region 将部件关系文件中的关系继续克隆
				foreach (string key in temp_part.ᜇ().Keys)//key为part相对路径
				{
					spr᜔ part = temp_part.ᜇ()[key];
					if (part.ᜆ() == null || part.ᜆ().Length <= 0)
						continue;

					// The stream is rewound because XmlReader starts at the current position.
					part.ᜆ().Position = 0;
					System.Xml.XmlReader reader = System.Xml.XmlReader.Create(part.ᜆ());
					Dictionary<string, DictionaryEntry> entries = new Dictionary<string, DictionaryEntry>();
					ReadRelationship(reader, entries);
					foreach (DictionaryEntry de in entries.Values)
					{
						if ((string)de.Key == WelriTec.Collections.ColumnCollection.b("", 11))
						{
							string[] path = ((string)de.Value).Replace(WelriTec.Collections.ColumnCollection.b("", 11), string.Empty).Split('/');
							CloneRelationshipTree(A_0, A_1, path, 0);
						}
					}
				}
				#endregion
			}

			return A_4;
		}

		private void ReadRelationship(System.Xml.XmlReader A_0, System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> A_1)
		{
			string id = null;
			string type = null;
			string target = null;
			A_0.MoveToContent();
			// If the root name doesn't match, the content is consumed and nothing is added.
			if (A_0.LocalName != WelriTec.Collections.ColumnCollection.b("", 1))
			{
				A_0.ReadInnerXml();
				return;
			}

			do
			{
				if (!A_0.Read())
					break;
				id = A_0.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 1));
				type = A_0.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 1));
				target = A_0.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 1));
				// An entry is added only when all three attributes are present, keyed by id; a
				// repeated id throws ArgumentException.
				if (id != null && type != null && target != null)
				{
					System.Collections.DictionaryEntry de = new System.Collections.DictionaryEntry(target, type);
					A_1.Add(id, de);
				}
			}
			while (A_0.LocalName != WelriTec.Collections.ColumnCollection.b("", 1));
		}


		/***************************************************
		 *功能:检查文件的文件夹,复制时重命名
		 ****************************************************/
		private string CopyRelationshipPart(ai A_0, ai A_1, string A_2)
		{
			string newRelativePath = A_2;

			// Example: "chart1.xml" exists, so the stem is "chart" and num is 1. "chart1.xml" is
			// taken, so "chart2.xml" is used. Without trailing digits, num stays 0, so "image.png"
			// becomes "image0.png".
			if (A_1.ᜃ().ContainsKey(A_2))
			{

				string exetionName = System.IO.Path.GetExtension(A_2);
				string withoutExetion = A_2.Replace(exetionName, "");
				string result = withoutExetion.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
				int num = 0;
				int.TryParse(withoutExetion.Replace(result, ""), out num);

				while (true)
				{
					newRelativePath = result + num + exetionName;
					if (!A_1.ᜃ().ContainsKey(newRelativePath))
						break;
					else
					{
						num++;
						continue;
					}
				}

				ah rel = A_0.ᜃ()[A_2].ᜀ();
				rel.ᜂ(newRelativePath);
				A_1.ᜃ().Add(newRelativePath, rel);

			}
			else
			{
				A_1.ᜃ().Add(A_2, A_0.ᜃ()[A_2].ᜀ());
			}
			return newRelativePath;


		}
		#endregion

		public System.Drawing.SizeF GetSize(spr⃭ A_0)
		{
			// The argument is unused; without a frame the size is Empty.
			if (Frame != null)
			{
				return Frame.ᝤ();
			}
			return System.Drawing.SizeF.Empty;
		}

		System.Drawing.SizeF i.ᜂ(spr⃭ A_0)
		{
			return this.GetSize(A_0);
		}

		void sprẞ.ᜀ(spr⃭ A_0, sprᶊ A_1)
		{
			if (Frame != null)
			{
				Frame.DrawImpl(A_0, A_1);
			}
		}

		void sprẞ.ᜁ(spr⃭ A_0, sprᶊ A_1)
		{
		}

		/// <summary>
		/// Only a Frame that is a bp yields a picture, after its owner and document object are set;
		/// otherwise the result is null.
		/// </summary>
		internal WelriTec.Fields.DocPicture CreatePicture(bool A_0)
		{
			bp picture = Frame as bp;
			if (picture != null)
			{
				((WelriTec.OwnerHolder)picture).ᜀ(Owner);
				picture.ᜀ((WelriTec.DocumentObject)this);
				return picture.ᜂ(A_0);
			}
			return null;
		}
	}
}
