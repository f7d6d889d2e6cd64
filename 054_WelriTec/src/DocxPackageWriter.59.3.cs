/*
 * Builds the document properties part and supports list override numbering, style and tab lookups,
 * stream helpers and id counters for the package writer. WriteDocumentProperties sets
 * namespaceMap, makes a writer over a memory stream with CreateXmlWriter, writes each property
 * through the shared writer field and hands the stream to adis.afjq. FindListOverrideId and
 * RegisterListOverride share listOverrideCount and the nested dictionary from adnf() to give each
 * override name under a list style position one number. ResetIdCounter and NextNumberedId share
 * adiv, while NextSequence runs its own counter in adix.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Collections;

	internal partial class DocxPackageWriter : IDisposable
	{
        private void WriteDocumentProperties()
        {
            // namespaceMap must be set before CreateXmlWriter, which hands this same map to the
            // new XmlPartWriter and reads it in the lookups below.
            namespaceMap = this.adit.DocxNameSpace.aelb()[ColumnCollection.b("", 13)];
            MemoryStream memStream = new MemoryStream();
            BuiltinDocumentProperties builtin = this.adit.BuiltinDocumentProperties;
            this.writer = CreateXmlWriter(memStream);
            this.writer.vcr(ColumnCollection.b("", 13), namespaceMap[ColumnCollection.b("", 13)]);
            this.writer.vcp(ColumnCollection.b("", 13), ColumnCollection.b("", 13), (string) null, this.namespaceMap[ColumnCollection.b("", 13)]);
            // With no built-in properties every property block is skipped, but the closing calls
            // and the hand-off to afjq below still run.
            if (builtin != null)
            {
                if (builtin.Template != null)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.Template);
                    this.writer.vcq();
                }
                // TimeSpan.MinValue and int.MinValue serve as "not set" markers here and below, so
                // a property equal to its marker is left out. Editing time is written in minutes
                // as a double formatted with the current culture, e.g. 1 h 30 min 30 s gives 90.5
                // under a culture that uses a dot.
                if (builtin.TotalEditingTime != TimeSpan.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.TotalEditingTime.TotalMinutes.ToString());
                    this.writer.vcq();
                }
                if (builtin.PageCount != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.PageCount.ToString());
                    this.writer.vcq();
                }
                if (builtin.WordCount != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.WordCount.ToString());
                    this.writer.vcq();
                }
                if (builtin.CharCount != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.CharCount.ToString());
                    this.writer.vcq();
                }
                if (builtin.CharCountWithSpace != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.CharCountWithSpace.ToString());
                    this.writer.vcq();
                }
                if (builtin.ApplicationName != null)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.ApplicationName);
                    this.writer.vcq();
                }
                if (builtin.DocSecurity != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.DocSecurity.ToString());
                    this.writer.vcq();
                }
                if (builtin.LinesCount != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.LinesCount.ToString());
                    this.writer.vcq();
                }
                if (builtin.ParagraphCount != int.MinValue)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.ParagraphCount.ToString());
                    this.writer.vcq();
                }
                if (builtin.Manager != null)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.Manager);
                    this.writer.vcq();
                }
                if (builtin.Company != null)
                {
                    this.writer.vcr(ColumnCollection.b("", 13));
                    this.writer.vcp(builtin.Company);
                    this.writer.vcq();
                }
                // This entry has no marker check, so it is written whenever builtin is not null;
                // its text is FormatDocumentValues() followed by a fixed string.
                this.writer.vcr(ColumnCollection.b("", 13));
                this.writer.vcp((this.FormatDocumentValues() + ColumnCollection.b("", 13)));
                this.writer.vcq();
            }
            // These calls sit outside the null check, so they run on both paths before the stream
            // is passed on.
            this.writer.vcq();
            this.writer.vct();
            // memStream is passed to afjq as it stands after the writes and is not disposed in
            // this method.
            this.adis.afjq(ColumnCollection.b("", 13), (Stream)memStream, true, FileAttributes.Archive);
        }

		/// <summary>
		/// Determine if it is the default style.
		/// </summary>
		bool ShouldWriteStyle(Style style)
		{
			// The five named styles pass only when their type matches, e.g. a "Hyperlink" style
			// that is not a character style falls through; "List Paragraph" is checked against
			// TypeCode rather than StyleType. Any style not accepted by the switch passes only
			// when StyleDocId is zero.
			switch (style.Name)
			{
				case "Table Normal":
				case "Table Grid":
					if (style.StyleType == StyleType.TableStyle)
						return true;
					break;
				case "Normal (Web)":
					if (style.StyleType == StyleType.ParagraphStyle)
						return true;
					break;
				case "List Paragraph":
					if (style.TypeCode == WordStyleType.ListStyle)
						return true;
					break;
				case "Hyperlink":
					if (style.StyleType == StyleType.CharacterStyle)
						return true;
					break;
			}
			if (style.StyleDocId == 0)
				return true;
			return false;
		}


        /// <summary>
        /// Values not listed in the switch take the final return.
        /// </summary>
        private string TabLeaderName(TabLeader tabLeader)
        {
            switch (tabLeader)
            {
                case TabLeader.MiddleDot:
                    return ColumnCollection.b("", 2);

                case TabLeader.Dotted:
                    return ColumnCollection.b("", 2);

                case TabLeader.Hyphenated:
                    return ColumnCollection.b("", 2);

                case TabLeader.Single:
                    return ColumnCollection.b("", 2);

                case TabLeader.Heavy:
                    return ColumnCollection.b("", 2);
            }
            return ColumnCollection.b("", 2);
        }
		/// <summary>
		/// Values not listed in the switch take the final return.
		/// </summary>
		private string TabJustificationName(TabJustification tabJustification)
		{
			switch (tabJustification)
			{
				case TabJustification.Left:
					return ColumnCollection.b("", 9);
				case TabJustification.Decimal:
					return ColumnCollection.b("", 9);
				case TabJustification.Right:
					return ColumnCollection.b("", 9);
				case TabJustification.List:
					return ColumnCollection.b("", 9);
				case TabJustification.Centered:
					return ColumnCollection.b("", 9);
                case TabJustification.Bar:
                    return ColumnCollection.b("", 9);
			}
			return ColumnCollection.b("", 9);
		}

		/// <summary>
		/// The scan counts list styles until one is named CustomStyleName, so ilfo becomes that
		/// style's position, or the number of styles when none matches: with styles A, B, C, the
		/// name "B" gives 1 and "Z" gives 3.
		/// </summary>
		internal int FindListOverrideId(ListFormat listformat)
		{
			bool hasListFormatEverAssign = false;
			int ilfo = 0;
			IEnumerator enumerator = null;

			// When LFOStyleName is non-empty and the current list style has an empty name, the
			// scan is skipped and ilfo stays 0.
			if (listformat.LFOStyleName == string.Empty || listformat.CurrentListStyle.Name != string.Empty)
			{
				// find the index of the list style
				try
				{
					enumerator = listformat.Document.ListStyles.GetEnumerator();
					while (enumerator.MoveNext())
					{
						ListStyle lstStyle = (ListStyle)enumerator.Current;
						if (lstStyle.Name == listformat.CustomStyleName)
							break;
						else
							ilfo++;
					}
				}
				finally
				{
					// Disposing in finally mirrors foreach, so the early break on a match does not
					// skip cleanup.
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}

			// Without an override name nothing is registered and the result is the position plus
			// one, e.g. position 1 returns 2.
			if (listformat.LFOStyleName == null)
			{
				ilfo++;
				return ilfo;
			}

			// A zero counter means no override number has been handed out yet; with three list
			// styles the first override number is 4.
			if (listOverrideCount == 0)
			{
				// first time to populate nums tag content
				listOverrideCount = listformat.Document.ListStyles.Count + 1;
			}

			// adnf() maps a style position to override numbers and their names. A name already
			// registered under this position gets its old number back; the same name under another
			// position gets a new one.
			if (adnf().ContainsKey(ilfo))
			{
				// try to find an existing list format override with this name
				Dictionary<int, string> overrides = adnf()[ilfo];
				foreach (int ilfoIndex in overrides.Keys)
				{
					if (overrides[ilfoIndex] == listformat.LFOStyleName)
					{
						ilfo = ilfoIndex;
						hasListFormatEverAssign = true;
						break;
					}
				}
				if (hasListFormatEverAssign)
					return ilfo;
			}

			return RegisterListOverride(ilfo, listformat.LFOStyleName);
		}

        /// <summary>
        /// The name is stored under the current counter, which is returned and then advanced, so
        /// numbers are given out in call order, e.g. 4 and then 5.
        /// </summary>
        private int RegisterListOverride(int ilfo, string lfoName)
        {
            if (!adnf().ContainsKey(ilfo))
            {
                adnf().Add(ilfo, new Dictionary<int, string>());
            }
            adnf()[ilfo].Add(listOverrideCount, lfoName);
            int num2 = listOverrideCount;
            listOverrideCount++;
            return num2;
        }

        private void WriteListOverrideValues(int listId, int levelId)
        {
            this.writer.vcr(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
            // Passing -1 for either id skips its nested block, so a call with both at -1 writes
            // only the outer calls.
            if (levelId != -1)
            {
                this.writer.vcr(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
                this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)], levelId.ToString());
                this.writer.vcq();
            }
            if (listId != -1)
            {
                this.writer.vcr(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
                this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)], listId.ToString());
                this.writer.vcq();
            }
            this.writer.vcq();
        }

		private bool HasSpellingOrGrammarData(CharacterFormat charFormat)
		{
			// Key 2 decides alone; otherwise the result is false when there is no document or when
			// the document has GrammarSpellingData, and only then is key 0 checked.
			if (charFormat.HasValue(2))
				return true;

			if (charFormat.Document == null)
				return false;

			if (charFormat.Document.GrammarSpellingData != null)
				return false;

			return charFormat.HasKey(0);
		}
		/// <summary>
		/// The settings are library defaults, and vcq is already called on the writer before any
		/// caller gets it.
		/// </summary>
		private XmlPartWriter CreateXmlWriter(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings();

			XmlPartWriter writer = new XmlPartWriter(stream, settings, namespaceMap);
			writer.vcq(ColumnCollection.b("", 3), ColumnCollection.b("", 3));
			return writer;
		}
		private XmlReader OpenXmlReader(Stream stream)
		{
			// Rewinding lets a stream that was just written be read from its start.
			stream.Position = 0;
			XmlReader reader = XmlReader.Create(stream);
			//try to skip XmlDeclaration
			reader.Read();
			// After this the reader sits on the first node after the declaration, or on the first
			// node when there is no declaration.
			if (reader.NodeType == XmlNodeType.XmlDeclaration)
				reader.Read();
			return reader;
		}
		private void ResetIdCounter()
		{
			adiv = 0;
		}
		private string NextNumberedId()
		{
			// adiv is pre-incremented, so after ResetIdCounter the first id is built from 1, then
			// 2, and so on, through a format string.
			int articleGraphicsId = ++adiv;

			return string.Format(ColumnCollection.b("", 2), articleGraphicsId);
		}
		private int NextSequence()
		{
			// adix is pre-incremented and is not reset by ResetIdCounter, so each call returns one
			// more than the previous call.
			return ++adix;
		}
	}
