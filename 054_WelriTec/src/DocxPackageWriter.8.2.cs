/*
 * Writes the header/footer, data-dictionary and background parts of a package. Dictionary entries
 * become XML elements in the given memory stream through WriteXmlElement, image bytes and named
 * streams become archive entries, and background fills go out through writer. Image entries are
 * deduplicated by a hash of their bytes kept in the entryValues field, which lasts across calls.
 * On every writer path below, each aexu call is matched by a later aexs call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class DocxPackageWriter : IDisposable
{
	#region Methods

	#region Footer

	/// <summary>
	/// Writes the six header/footer kinds in a fixed order: within each of the even, first-page and
	/// odd groups, the footer comes before the header.
	/// </summary>
	private void WriteAllHeaderFooters(MemoryStream dataStream)
	{
		this.WriteHeaderFooter(HeaderFooterType.FooterEven, dataStream);
		this.WriteHeaderFooter(HeaderFooterType.HeaderEven, dataStream);
		this.WriteHeaderFooter(HeaderFooterType.FooterFirstPage, dataStream);
		this.WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, dataStream);
		this.WriteHeaderFooter(HeaderFooterType.FooterOdd, dataStream);
		this.WriteHeaderFooter(HeaderFooterType.HeaderOdd, dataStream);
	}

	private void WriteHeaderFooter(HeaderFooterType type, MemoryStream dataStream)
	{
		string storagedValue = String.Empty;
		string key = String.Empty;

		// Types with no entry in the kkx map are skipped, so they produce no elements.
		if (this.kkx().ContainsKey(type))
		{
			Dictionary<string, HeaderFooter> footers = this.kkx()[type];

			foreach (string name in footers.Keys)
			{
				if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
				{
					// Any copy of the marker string inside the name is removed before the name is
					// wrapped between two copies of it.
					storagedValue = BookmarkStart.b("", 1) + name.Replace(BookmarkStart.b("", 1), "") + BookmarkStart.b("", 1);
					key = BookmarkStart.b("", 1);
				}
				else
				{
					storagedValue = BookmarkStart.b("", 1) + name.Replace(BookmarkStart.b("", 1), "") + BookmarkStart.b("", 1);
					key = BookmarkStart.b("", 1);
				}

				this.WriteXmlElement(dataStream, name, key, storagedValue);
			}
		}
	}

	#endregion

	#region Data

	/// <summary>
	/// Writes one element per entry, with the entry's value as its content; a null dictionary
	/// writes nothing.
	/// </summary>
	private void WriteEntries(MemoryStream dataStream, Dictionary<string, string> entries)
	{
		string value = String.Empty;

		if (entries != null)
		{
			foreach (string name in entries.Keys)
			{
				value = entries[name];
				this.WriteXmlElement(dataStream, name, BookmarkStart.b("", 16), value);
			}
		}
	}

	/// <summary>
	/// Writes one element per image and stores each distinct byte array in the archive once. A miss
	/// in entryValues builds a name from the prefix, the key with the marker removed and an
	/// extension chosen by lps. That name is recorded under the hash and added to the archive. A
	/// null image gets the fixed name instead.
	/// </summary>
	private void WriteDictionaryEntries(MemoryStream dataStream, Dictionary<string, ImageReference> images)
	{
		// entryValues is created before the null check on images, so it exists after any call.
		if (this.entryValues == null)
		{
			this.entryValues = new Dictionary<string, string>();
		}

		if (images == null)
		{
			return;
		}

		string entryName = String.Empty;

		foreach (string name in images.Keys)
		{
			ImageReference image = images[name];

			if (image == null)
			{
				entryName = BookmarkStart.b("", 9);
			}
			else
			{
				string hash = HashCalculator.acji(image.lpo());

				// Two keys whose images have identical bytes reuse the first assigned name, so
				// both elements refer to one archive entry.
				if (this.entryValues.ContainsKey(hash))
				{
					entryName = this.entryValues[hash];
				}
				else if (image.lpo() != null)
				{
					string prefix = BookmarkStart.b("", 9);
					string baseName = name.Replace(BookmarkStart.b("", 9), "");
					string extension = image.lps() ? BookmarkStart.b("", 9) : BookmarkStart.b("", 9);

					entryName = prefix + baseName + extension;
					this.entryValues.Add(hash, entryName);

					// AddEntry runs only when IndexOfEntry returns -1, so an existing archive
					// entry of that name is left in place.
					if (this.archive.IndexOfEntry(entryName.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9))) == -1)
					{
						this.archive.AddEntry(entryName, new MemoryStream(image.lpo()), false, FileAttributes.Archive);
					}
				}
			}

			// The element content is the entry name with the marker removed. It is written for
			// every key, even when the name was reused.
			this.WriteXmlElement(dataStream, name, BookmarkStart.b("", 9), entryName.Replace(BookmarkStart.b("", 9), ""));
		}
	}

	/// <summary>
	/// Like WriteEntries but with a different element key; a null or empty dictionary returns at
	/// once.
	/// </summary>
	private void WriteDictionaryEntries(MemoryStream dataStream, Dictionary<string, string> entries)
	{
		if (entries == null || entries.Count <= 0)
		{
			return;
		}

		foreach (string name in entries.Keys)
		{
			string value = entries[name];
			this.WriteXmlElement(dataStream, name, BookmarkStart.b("", 13), value);
		}
	}

	/// <summary>
	/// Each DictionaryEntry supplies both the element key (its Key) and the content (its Value).
	/// Both are cast to string, so a non-string key or value throws InvalidCastException.
	/// </summary>
	private void WriteDictionaryEntries(MemoryStream dataStream, Dictionary<string, DictionaryEntry> entries)
	{
		if (entries.Count == 0)
		{
			return;
		}

		String name = String.Empty;
		String key = String.Empty;

		foreach (string fontName in entries.Keys)
		{
			DictionaryEntry entry = entries[fontName];
			key = (string)entry.Key;
			name = (string)entry.Value;
			this.WriteXmlElement(dataStream, fontName, key, name);
		}
	}

	/// <summary>
	/// Adds each stream to the archive under a fixed prefix followed by its dictionary key; an
	/// empty dictionary adds nothing.
	/// </summary>
	private void WriteEntries(Dictionary<string, Stream> streams)
	{
		string s = null;

		if (streams.Count <= 0)
		{
			return;
		}

		foreach (KeyValuePair<string, Stream> kvp in streams)
		{
			s = BookmarkStart.b("", 12) + kvp.Key;

			this.archive.AddEntry(s, kvp.Value, false, FileAttributes.Archive);
		}
	}

	#endregion

	#region Element

	/// <summary>
	/// Writes nothing for BackgroundType.None. Every other type is enclosed by the aexu call below
	/// and the final aexs call.
	/// </summary>
	private void WriteBackground(Background background)
	{
		if (background.Type == BackgroundType.None)
		{
			return;
		}

		this.writer.aexu(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);

		switch (background.Type)
		{
			case BackgroundType.Gradient:
				BackgroundGradient gradient = background.Gradient;

				this.writer.aexr(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], this.ColorToHex(gradient.Color1));
				this.WriteGradient(gradient);
				break;

			case BackgroundType.Picture:
			case BackgroundType.Texture:
				// A picture or texture background without image bytes writes only the outer
				// aexu/aexs pair.
				if (background.ImageBytes != null)
				{
					this.writer.aexr(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], this.ColorToHex(background.Color));
					this.writer.aexu(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);

					// The aext call carrying the background color is skipped for the Frame fill
					// type.
					if (background.FillType != BackgroundFillType.Frame)
					{
						this.writer.aext(BookmarkStart.b("", 17), this.ColorToHex(background.Color));
					}

					this.writer.aexu(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);

					// The bytes are loaded into a new DocPicture and checked. GetOrAddImageKey
					// then takes its ImageRecord against kmk to give the id written next.
					DocPicture docPicture = new DocPicture(background.Document);
					docPicture.LoadImage(background.ImageBytes);
					this.CheckPicture(docPicture);

					string imageId = this.GetOrAddImageKey(this.kmk(), docPicture.ImageRecord);
					this.writer.aexr(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], imageId);

					this.writer.aexr(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], background.FillBlipName);

					// Gradient.Color2 is read here even for picture and texture fills.
					this.writer.aext(BookmarkStart.b("", 17), BookmarkStart.b("", 17) + this.ColorToHex(background.Gradient.Color2));

					// A Pattern fill writes one fixed value; other fill types choose a value by
					// whether the type is Picture.
					if (background.FillType == BackgroundFillType.Pattern)
					{
						this.writer.aext(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
					}
					else
					{
						this.writer.aext(BookmarkStart.b("", 17), background.Type == BackgroundType.Picture ? BookmarkStart.b("", 17) : BookmarkStart.b("", 17));
					}

					this.writer.aexs();
					this.writer.aexs();
				}
				break;

			case BackgroundType.Color:
				this.writer.aexr(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], this.ColorToHex(background.Color));
				break;
		}

		this.writer.aexs();
	}

	/// <summary>
	/// Writes gradient output between two nested aexu/aexs pairs. Colors are handled by
	/// WriteBackgroundColors and then the style by WriteGradientStyle.
	/// </summary>
	private void WriteGradient(BackgroundGradient gradient)
	{
		this.writer.aexu(BookmarkStart.b("", 8), this.namespaceMap[BookmarkStart.b("", 8)]);

		// Color1 goes through aext only when it differs from Color.White. Color equality compares
		// more than the ARGB value, so a white built with Color.FromArgb counts as different and
		// is written.
		if (gradient.Color1 != System.Drawing.Color.White)
		{
			this.writer.aext(BookmarkStart.b("", 8), BookmarkStart.b("", 8) + this.ColorToHex(gradient.Color1));
		}

		this.writer.aexu(BookmarkStart.b("", 8), this.namespaceMap[BookmarkStart.b("", 8)]);
		this.WriteBackgroundColors(gradient);
		this.WriteGradientStyle(gradient);
		this.writer.aexs();
		this.writer.aexs();
	}

	#endregion

	#endregion
}
