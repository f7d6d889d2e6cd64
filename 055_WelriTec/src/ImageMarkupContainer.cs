/*
 * Holds title, tag and caption text, custom XML data and a markup level for a document object that
 * reports itself as CustomXml. The text fields start empty, and their setters reject null.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;

internal partial class ImageMarkupContainer : DocumentObject, IMarkupLevelSource
	{
		public ImageMarkupContainer(Document document, MarkupLevel level)
			: base(document, document)
		{
			this.title = "";
			this.tag = "";
			this.caption = "";
			this.data = new CustomXmlData();
			this.level = level;
		}

		[SpecialName]
		public override DocumentObjectCollection Children()
		{
			return this.children;
		}

		[SpecialName]
		public override DocumentObjectType ObjectType()
		{
			return DocumentObjectType.CustomXml;
		}

		internal ImageMarkupContainer Duplicate(bool deep)
		{
			// Clone gives the copy, and the data is cloned again so the two objects do not share
			// it; the deep argument does not change the result.
			ImageMarkupContainer copy = (ImageMarkupContainer)this.Clone();
			copy.data = this.data.Clone();
			return copy;
		}

		[SpecialName]
		public string Tag()
		{
			return this.tag;
		}

		[SpecialName]
		public void Tag(string value)
		{
			// A null value throws ArgumentNullException and leaves the stored tag unchanged; Title
			// and Caption behave the same way.
			int key = 1;
			if (value != null)
			{
				this.tag = value;
				return;
			}
			throw new ArgumentNullException(ColumnCollection.Decode("ꢆ빈㯊⺌㦎䣐", key));
		}

		[SpecialName]
		public string Title()
		{
			return this.title;
		}

		[SpecialName]
		public void Title(string value)
		{
			int key = 2;
			if (value != null)
			{
				this.title = value;
				return;
			}
			throw new ArgumentNullException(ColumnCollection.Decode("ꢆ빈㯊⺌㦎䣐", key));
		}

		[SpecialName]
		public string Caption()
		{
			return this.caption;
		}

		[SpecialName]
		public void Caption(string value)
		{
			int key = 7;
			if (value != null)
			{
				this.caption = value;
				return;
			}
			throw new ArgumentNullException(ColumnCollection.Decode("ꢆ빈㯊⺌㦎䣐", key));
		}

		[SpecialName]
		public CustomXmlData Data()
		{
			return this.data;
		}

		[SpecialName]
		public MarkupLevel Level()
		{
			return this.level;
		}

		/// <summary>
		/// The interface member returns the same level as the public Level.
		/// </summary>
		[SpecialName]
		MarkupLevel IMarkupLevelSource.Level()
		{
			return this.Level();
		}
	}
