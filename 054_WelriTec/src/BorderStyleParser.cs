/*
 * Holds the state for importing HTML markup into a document body and reads linked content from a
 * URI or a local file. Nested structure is tracked on stacks: element contexts, body regions,
 * tables, list styles, row formats and colors. GetCurrentParagraph creates paragraphs on demand
 * and formats each as it is added. BeginBlock sets an optional paragraph and list style for the
 * duration of a single ImportHtml call, then clears both. Dispose clears and nulls every stack, so
 * the instance cannot be reused afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using System.IO;
using System.Drawing;
using WelriTec.Formatting;
using System.Net;





internal partial class BorderStyleParser : ConverterBase, System.IDisposable
	{
#region fields

		//the url of first schema to be loaded and fragment
		const string StrictSchemaResource = "WelriTec.Resources.xhtml1-strict.xsd";

		//the url of first schema to be loaded and fragment
		const string TransitionalSchemaResource = "WelriTec.Resources.xhtml1-transitional.xsd";

		//space of string
		const string Space = " ";


		//the image, when the image is not found
		const string PictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";






		// Style variables
		const float BaseIndentPoints = 35;
		const float SmallSpacingPoints = 3;
		const float ParagraphSpacingPoints = 4.5f;
		/// <summary>
		/// Converts pixels to points, for example 100 pixels times 0.75 gives 75 points.
		/// </summary>
		const float PointsPerPixel = 0.75f;
		const float DefaultColumnWidthPoints = 36;
		const float BorderWidthPoints = 3;
		const float DefaultCellPaddingPoints = 36;





		/// <summary>
		/// All three patterns are built in the constructor, and the last one matches
		/// case-insensitively.
		/// </summary>
		readonly System.Text.RegularExpressions.Regex TagPattern;

		readonly System.Text.RegularExpressions.Regex AttributePattern;

		readonly System.Text.RegularExpressions.Regex CaseInsensitivePattern;



		internal XmlDocument SourceXml = null;
		/// <summary>
		/// The top entry is the element being processed; when the stack is empty, GetCurrentElement
		/// and SetCurrentElement use PendingElement instead.
		/// </summary>
		Stack<ElementContext> ContextStack;
		BodyRegionCollection bodyRegions = null;
		Stack<BodyRegionCollection> BodyRegionStack;
		Stack<Table> TableStack = null;
		Paragraph currentParagraph = null;
		Table currentTable = null;


		string BasePath = null;
		/// <summary>
		/// Resource path
		/// </summary>
		System.Uri BaseUri;
		/// <summary>
		/// Set to -1 here and again in the constructor before any import starts.
		/// </summary>
		int listLevel = -1;

		private bool HasPendingBreak = false;
		Stack<ListStyle> ListStyleStack = null; //To identify the list style, and get the value
		ElementContext PendingElement;
		HorizontalAlignment PendingAlignment;
		HorizontalAlignment DefaultAlignment;
		bool SkipWhitespace = false;
		bool InPreformatted = false;
		bool InHeading;
		bool IsInsideCell;


		Stack<bool> PreserveSpaceStack;

#region attrs for int

		ElementContext CurrentElement = null;
		Stack<ElementContext> ContainerStack = null;
		Stack<bool> FlagStack;
		bool IsFirstChild = false;
		bool IsLastChild = false;
		ElementContext PreviousElement = null;
		/// <summary>
		/// When true, each paragraph created by GetCurrentParagraph also gets ApplySecondaryFormat.
		/// </summary>
		bool NeedsNewParagraph;
		Stack<ElementContext> InlineStack;
		Stack<bool> InlineFlagStack;

#endregion

		/// <summary>
		/// Once set, this style is applied to every paragraph that GetCurrentParagraph creates.
		/// </summary>
		public IParagraphStyle ParagraphStyle;

		BorderStyleParser.ImportState CurrentStyleContext = null;

		bool IsHidden = false;

#endregion

#region properties

		int indentLevel;

		/// <summary>
		/// BeginBlock sets this for a single ImportHtml call and then resets it to null.
		/// </summary>
		ListStyle CurrentListStyle = null;

		protected string GetBasePath()
		{
			return BasePath;
		}

		protected void SetBasePath(string value)
		{
			BasePath = value;
		}

		/// <summary>
		/// Never returns null: with an empty stack it falls back to PendingElement and creates that
		/// object first if it is missing.
		/// </summary>
		protected ElementContext GetCurrentElement()
		{
			if (ContextStack.Count > 0)
			{
				return ContextStack.Peek();
			}
			if (PendingElement == null)
			{
				PendingElement = new ElementContext();
			}
			return PendingElement;
		}

		/// <summary>
		/// The pop and push replace only the top entry, so the stack depth does not change. With an
		/// empty stack, the value goes to PendingElement, which GetCurrentElement then returns.
		/// </summary>
		protected void SetCurrentElement(ElementContext value)
		{
			if (ContextStack.Count > 0)
			{
				ContextStack.Pop();
				ContextStack.Push(value);
				return;
			}
			PendingElement = value;
		}

		/// <summary>
		/// Later calls return the same paragraph until currentParagraph is set back to null.
		/// bodyRegions must be set, because the new paragraph is built on its document and appended
		/// to it. List formatting runs first, then the secondary format, and the paragraph style is
		/// handed over last.
		/// </summary>
		protected Paragraph GetCurrentParagraph()
		{
			if (currentParagraph == null)
			{
				currentParagraph = new Paragraph(bodyRegions.Document);
				bodyRegions.Add(currentParagraph);
				if (HasListItem)
				{
					ApplySourceFormat();
				}
				if (NeedsNewParagraph)
				{
					ApplySecondaryFormat();
				}
				if (ParagraphStyle != null)
				{
					currentParagraph.bzu(ParagraphStyle);
				}
			}
			return currentParagraph;
		}

		/// <summary>
		/// Get the list styles from the root <ul> to current <ul> level.
		/// </summary>
		private Stack<ListStyle> GetListStyleStack()
		{
			// The stack is created on first request, so GetTopListStyle must still allow for a
			// null field.
			if (this.ListStyleStack == null)
			{
				this.ListStyleStack = new Stack<ListStyle>();
			}
			return this.ListStyleStack;
		}


		/// <summary>
		/// Returns null instead of calling Peek on a missing or empty stack, since Peek would
		/// throw.
		/// </summary>
		private ListStyle GetTopListStyle()
		{
			if (this.ListStyleStack != null && this.ListStyleStack.Count != 0)
			{
				return this.ListStyleStack.Peek();
			}
			return null;
		}



		Stack<WelriTec.Formatting.RowFormat> RowFormatStack;

		CssStyleResolver FragmentWriter;

		Stack<Color> ColorStack;
#endregion

#region constructor
		/// <summary>
		/// Every stack is created here so that later push and pop calls work. RowIndex starts at
		/// -1.
		/// </summary>
		public BorderStyleParser()
		{
			int ccc = 1;

			TagPattern =
new Regex(Spire.CompoundFile.Doc.ClipboardData.b("", ccc));

			AttributePattern =
new Regex(Spire.CompoundFile.Doc.ClipboardData.b("", ccc));

			CaseInsensitivePattern =
new Regex(Spire.CompoundFile.Doc.ClipboardData.b("", ccc),
 RegexOptions.IgnoreCase);

			ContextStack = new Stack<ElementContext>();
			BodyRegionStack = new Stack<BodyRegionCollection>();
			TableStack = new Stack<Table>();
			listLevel = -1;
			PendingElement = new ElementContext();
			PendingElements = new Stack<ElementContext>();
			RowIndex = -1;
			PreserveSpaceStack = new Stack<bool>();
			ContainerStack = new Stack<ElementContext>();
			FlagStack = new Stack<bool>();
			InlineStack = new Stack<ElementContext>();
			InlineFlagStack = new Stack<bool>();
			RowFormatStack = new Stack<WelriTec.Formatting.RowFormat>();
			FragmentWriter = new CssStyleResolver();
			ColorStack = new Stack<Color>();
		}



#endregion

#region dispose
		/// <summary>
		/// References are dropped and each stack or resolver is cleared before being set to null.
		/// After this, any method that touches a stack, such as GetCurrentElement, throws.
		/// </summary>
		public void Dispose()
		{
			SourceXml = null;
			bodyRegions = null;
			currentParagraph = null;
			currentTable = null;
			BasePath = null;
			BaseUri = null;
			CurrentElement = null;
			ParagraphStyle = null;
			CurrentStyleContext = null;
			PendingElement = null;
			CurrentElement = null;
			PreviousElement = null;
			ParagraphStyle = null;
			CurrentListStyle = null;

			if (ContextStack != null)
			{
				ContextStack.Clear();
				ContextStack = null;
			}
			if (BodyRegionStack != null)
			{
				BodyRegionStack.Clear();
				BodyRegionStack = null;
			}
			if (TableStack != null)
			{
				TableStack.Clear();
				TableStack = null;
			}
			if (AttributeScopes != null)
			{
				AttributeScopes.Clear();
				AttributeScopes = null;
			}
			if (ListStyleStack != null)
			{
				ListStyleStack.Clear();
				ListStyleStack = null;
			}
			if (PendingElements != null)
			{
				PendingElements.Clear();
				PendingElements = null;
			}
			if (PreserveSpaceStack != null)
			{
				PreserveSpaceStack.Clear();
				PreserveSpaceStack = null;
			}
			if (ContainerStack != null)
			{
				ContainerStack.Clear();
				ContainerStack = null;
			}
			if (FlagStack != null)
			{
				FlagStack.Clear();
				FlagStack = null;
			}
			if (InlineStack != null)
			{
				InlineStack.Clear();
				InlineStack = null;
			}
			if (InlineFlagStack != null)
			{
				InlineFlagStack.Clear();
				InlineFlagStack = null;
			}
			if (RowFormatStack != null)
			{
				RowFormatStack.Clear();
				RowFormatStack = null;
			}
			if (FragmentWriter != null)
			{
				FragmentWriter.Clear();
				FragmentWriter = null;
			}
			if (ColorStack != null)
			{
				ColorStack.Clear();
				ColorStack = null;
			}
		}
#endregion

#region attr
		/// <summary>
		/// Returns the resource named by the element's attribute as text, or null when no source
		/// can be found.
		/// </summary>
		private string ReadImageSource(System.Xml.XmlElement element)
		{
			int keyIndex = 7;
			string src = element.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", keyIndex));
			string charset = element.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", keyIndex));
			Uri sourceUri = null;

			// A well-formed absolute URI is used as it is. A relative one is resolved against
			// BaseUri, but only when BaseUri is set.
			if (Uri.IsWellFormedUriString(src, UriKind.Absolute))
			{
				sourceUri = new Uri(src);
			}
			else if (BaseUri != null)
			{
				sourceUri = new Uri(BaseUri, src);
			}

			if (sourceUri != null)
			{
				// The downloaded stream is read to the end as a string. If the charset value is
				// empty, the encoding is detected from a byte order mark.
				using (WebClient client = new WebClient())
				{
					using (Stream stream = client.OpenRead(sourceUri))
					{
						if (!string.IsNullOrEmpty(charset))
						{
							// Encoding.GetEncoding throws for a charset name it does not
							// recognize.
							using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
							{
								return reader.ReadToEnd();
							}
						}
						using (StreamReader reader = new StreamReader(stream, true))
						{
							return reader.ReadToEnd();
						}
					}
				}
			}

			// This path is reached only when no URI could be formed. src is first tried as a path
			// as it stands, then combined with BasePath; for example, base folder docs and src
			// a.txt give docs\a.txt.
			string filePath = null;
			if (File.Exists(src))
			{
				filePath = src;
			}
			else
			{
				// BasePath must be set here, because Path.Combine rejects null.
				string combinedPath = Path.Combine(GetBasePath(), src);
				if (File.Exists(combinedPath))
				{
					filePath = combinedPath;
				}
			}

			if (filePath == null)
			{
				return null;
			}

			using (Stream stream = File.OpenRead(filePath))
			{
				if (!string.IsNullOrEmpty(charset))
				{
					using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
					{
						return reader.ReadToEnd();
					}
				}
				using (StreamReader reader = new StreamReader(stream, true))
				{
					return reader.ReadToEnd();
				}
			}
		}


		/// <summary>
		/// Non-null arguments override the stored styles for this import only. Null arguments leave
		/// the fields as they were.
		/// </summary>
		public void BeginBlock(IBody body, string html, int paragraphIndex, int paragraphItemIndex,
			IParagraphStyle paragraphStyle, ListStyle listStyle)
		{
			if (paragraphStyle != null)
			{
				ParagraphStyle = paragraphStyle;
			}
			if (listStyle != null)
			{
				CurrentListStyle = listStyle;
			}
			ImportHtml(body, html, paragraphIndex, paragraphItemIndex);
			// Both styles are reset so that a later import does not inherit them.
			ParagraphStyle = null;
			CurrentListStyle = null;
		}
#endregion
	}
