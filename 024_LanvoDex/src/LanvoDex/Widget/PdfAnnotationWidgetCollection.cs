/*
 * Builds a typed annotation list for one page and keeps the page dictionary's "Annots" array in
 * step with it. The constructor walks the page's TerminalAnnotation dictionaries, classifies each
 * one with GetWidgetType and builds an object through CreateWidget and one of the small Create
 * factories, each of which binds the result to the owner page. DoAdd writes a PdfReference to
 * every added annotation into "Annots"; DoInsert does the same only for non-widget annotations,
 * while removal and clearing hand items to the page's SyncAnnotationDictionary. Lookup by text
 * matches either the whole text or the part before the first '(' character. A static
 * classification table is filled on the first GetWidgetType call and shared by every instance.
 */
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Widget;
using System;
using LanvoDex.Graphics;
using LanvoDex.Security;
using System.Drawing.Imaging;
using System.Drawing.Text;
namespace LanvoDex.Widget
{
	public class PdfAnnotationWidgetCollection : PdfAnnotationCollection
	{
		#region Constructors
		/// <summary>
		/// Checks the index against Count and then reads InnerList directly; an element that is not
		/// a PdfAnnotation comes back as null because of the "as" cast.
		/// </summary>
		public override PdfAnnotation this[int index]
		{
			get
			{
				if (index < 0 || index >= Count){
					throw new IndexOutOfRangeException("Index cannot be less than zero or greater than the value of annotation number.");
				}
				else{
					return InnerList[index] as PdfAnnotation;
				}
			}
		}
		/// <summary>
		/// Null and empty keys are rejected before any search. Otherwise IndexOfIgnoreBrackets
		/// finds the position, so "Note" finds an annotation whose text is "Note(2)", and a miss
		/// (-1) raises ArgumentException instead of returning null.
		/// </summary>
		public PdfAnnotation this[string text]
		{
			get
			{
				if (text == null){
					throw new ArgumentNullException("text");
				}
				else if (text == string.Empty){
					throw new ArgumentException("text cannot be Empty");
				}
				else { 
					int index = IndexOfIgnoreBrackets(text);
					if (index == -1){
						throw new ArgumentException(PdfNamedAction.DecodeString("", 16));
					}else{
						return this[index];
					}
				}
			}
		}

		/// <summary>
		/// Gets the current instacnce of PdfPageBase object.
		/// </summary>
		public PdfPageBase PageWidget
		{
			get
			{
                return ownerPage;
			}
			// Assigning a page only changes the field. Items already in the list keep the page
			// they were bound to, and only later SetPage calls and "Annots" updates use the new
			// one.
			set
			{
                ownerPage = value;
			}
		}

		// Fields
		PdfPageBase ownerPage;

		/// <summary>
		/// Shared by all instances and filled lazily by GetWidgetType. It maps a lower-cased name
		/// to a case number from 0 to 12 that the switch there turns into a widget type.
		/// </summary>
		private static Dictionary<string, int> subtypeIndexes;


		/// <summary>
		/// Rejects a null page with ArgumentException rather than ArgumentNullException. The owner
		/// page must be set before the loop, because CreateWidget and DoAdd both read ownerPage.
		/// </summary>
		internal PdfAnnotationWidgetCollection(PdfPageBase page)
		{
			if (page == null)
			{
				throw new ArgumentException("page cannot be null");
			}
			ownerPage = page;
			for (int i = 0; i < page.TerminalAnnotation.Count; i++)
			{
				// CreateWidget returns null when the dictionary has no rectangle array or when its
				// type matches no case; such entries are skipped and do not take up an index.
				PdfAnnotation annot = CreateWidget(i);
				if (annot == null)
				{
					continue;
				}
				// Loaded widgets go through the same DoAdd as user additions, so each is bound to
				// the page and its reference is checked against "Annots" before being appended.
				DoAdd(annot);
			}
			PageWidget = ownerPage;
		}
		#endregion
		#region OverrideMethods
		/// <summary>
		/// Text markup annotations receive the page size before DoAdd runs, so they have the page
		/// dimensions by the time they are bound and registered.
		/// </summary>
		public override int Add(PdfAnnotation annotation)
		{
			if (annotation == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
			}
			if (annotation is PdfTextMarkupAnnotation)
				{
					PdfTextMarkupAnnotation textmarkup = annotation as PdfTextMarkupAnnotation;
					textmarkup.SetWidgetPageSize(ownerPage.Size);
				}
			return DoAdd(annotation);
		}
		/// <summary>
		/// Binds the annotation to the page, makes sure a reference to it is in the page's "Annots"
		/// array, and then adds it to the inner list; the returned value is the list index from the
		/// base class.
		/// </summary>
		protected override int DoAdd(PdfAnnotation annot)
		{
			int index = -1;
			if (annot == null)
			{
				throw new ArgumentNullException("annot");
			}
			annot.SetPage(ownerPage);
			bool annots = ownerPage.Dictionary.HasName("Annots");
			PdfArray cTable = null;
			// An existing "Annots" entry may be an indirect object, so it is resolved through the
			// cross table. When the page has no entry, a new empty array is used and becomes the
			// entry below.
			if (annots)
			{
				cTable = ownerPage.CrossTable.ResolveReference(ownerPage.Dictionary.GetValue("Annots")) as PdfArray;
			}
			else
			{
				cTable = new PdfArray();
			}
			PdfReference hoder = new PdfReference(annot);
			// The reference is appended and written back only when the array does not already
			// contain it. Writing it back is what attaches a newly created array to the page.
			if (!cTable.Contains(hoder))
			{
				cTable.Add(hoder);
				ownerPage.Dictionary.SetOrRemove("Annots", cTable);
			}
			index = base.DoAdd(annot);
			// Runs after the base add, so the annotation's dictionary is flagged as changed once
			// it is already part of the list.
			annot.Dictionary.NotifyChanged();
			return index;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Returns the text unchanged when no annotation uses it; otherwise it appends a counter
		/// starting at 0. For example, with "Note" and "Note0" taken: "Note" is found, so it tries
		/// "Note0", which is found too, and then returns "Note1".
		/// </summary>
		internal string GenerateUniqueText(string text)
		{
			List<string> ps = new List<string>();
			foreach (PdfAnnotation a in this)
			{
				ps.Add(a.Text);
			}
			string text2 = text;
			int op = 0;
			while (ps.IndexOf(text2) != -1)
			{
				text2 = string.Concat(text, op);
				op++;
			}
			return text2;
		}
		/// <summary>
		/// Returns false as soon as an annotation's text equals the name and true otherwise, so
		/// true means the name is not in use.
		/// </summary>
		internal bool ContainsText(string name)
		{
			foreach (PdfAnnotation a in this)
			{
				if (a.Text == name)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Subscribed in CreateWidget to each loaded widget's BeforeNameChanges event. It throws
		/// when the proposed name already belongs to an annotation in this collection, and the
		/// exception reaches whoever raised the event.
		/// </summary>
		private void OnBeforeNameChanges(string name)
		{
			if (!ContainsText(name))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
			}
		}

		/// <summary>
		/// The counter advances once per item. An exact match stops the loop at that item, and a
		/// match on the part before the first '(' returns at once.
		/// </summary>
		private int IndexOfIgnoreBrackets(string name)
		{
			int index = -1;
			foreach (PdfAnnotation a in this)
			{
				index++;
				if (a.Text == name)
				{
					break;
				}
				if (a.Text != null && a.Text != string.Empty)
				{
					string[] names = a.Text.Split('(');
					if (names[0] == name)
					{
						return index;
					}             
				}
			}
			// The counter also ends on the last position when nothing matched, so the last item's
			// text is compared again to tell an exact match there from a miss. For example, with
			// texts ["A", "B(1)"] and name "C", the counter ends at 1, "B(1)" differs and the
			// result is -1. With "B" the prefix test had already returned 1. An empty list leaves
			// -1.
			if (List.Count > 0 && index == List.Count - 1)
			{
				if ((List[List.Count - 1] as PdfAnnotationWidget).Text != name)
				{
					index = -1;
				}
			}
			return index;
		}
		/// <summary>
		/// Turns the page's dictionary at this index into an annotation object. It classifies the
		/// dictionary, reads its bounds and an optional text, and dispatches on the type to a
		/// factory; a null result is skipped by the constructor.
		/// </summary>
		PdfAnnotation CreateWidget(int index)
		{
			PdfDictionary dic = ownerPage.TerminalAnnotation[index];
			PdfCrossTable cTable = ownerPage.CrossTable;
			PdfAnnotation annotation = null;
			PdfName literalName = PdfAnnotationWidget.GetLiteralDictionary(dic, cTable, PdfNamedAction.DecodeString("", 5), true) as PdfName;
			PdfAnnotationWidgetTypes type = GetWidgetType(literalName, dic, cTable);
			PdfArray replaceDictionary = PdfCrossTable.UnwrapReference(dic.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfArray;
			// Without a rectangle array there are no bounds, so the entry yields null instead of a
			// partly built annotation.
			if (replaceDictionary == null)
			{
				return annotation;
			}
			RectangleF el = replaceDictionary.ToRectangle();
			string text = string.Empty;
			// The text comes from a string entry through ReadText or from a name entry through
			// EncodedValue; any other value type leaves it empty.
			if (dic.HasName(PdfNamedAction.DecodeString("", 5)))
			{
				IStatusHolder value = dic.GetValue(PdfNamedAction.DecodeString("", 5));
				if (value is PdfString)
				{
					text = (value as PdfString).ReadText();
				}
				else if (value is PdfName)
				{
					text = (value as PdfName).EncodedValue;
				}
			}
			switch (type)
			{
				// The four markup kinds share one factory that receives the bounds.
				case PdfAnnotationWidgetTypes.Highlight:
				case PdfAnnotationWidgetTypes.Underline:
				case PdfAnnotationWidgetTypes.StrikeOut:
				case PdfAnnotationWidgetTypes.Squiggly:
					annotation = CreateTextMarkupAnnotationWidget(dic, cTable, el);
					break;
				case PdfAnnotationWidgetTypes.AnnotationStates:
					// This overload receives no bounds and builds a new PdfTextMarkupAnnotation.
					annotation = CreateTextMarkupAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.TextAnnotation:
					annotation = CreateTextAnnotationWidget(dic, cTable, el, text);
					break;
				case PdfAnnotationWidgetTypes.LinkAnnotation:
					annotation = CreateUriAnnotationWidget(dic, cTable, el, text);
					break;
				case PdfAnnotationWidgetTypes.DocumentLinkAnnotation:
					{
						annotation = CreateDocumentLinkAnnotationWidget(dic, cTable, el);
						break;
					}
				// The file name is reached by one of two routes. If the entry is a reference, it
				// is resolved to a dictionary, a nested dictionary is read from it, and the
				// referenced dictionary itself is used when the nested one is missing. Otherwise a
				// direct dictionary entry is used. In both routes the name may be a direct string
				// or a reference to one, and when no route applies the annotation stays null and
				// is skipped.
				case PdfAnnotationWidgetTypes.FileLinkAnnotation:
					{
						PdfReference reference = dic.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfReference;
						if (reference != null)
						{
							PdfDictionary action = reference.ResolvedObject as PdfDictionary;
							action = PdfCrossTable.UnwrapReference(action.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfDictionary;
							// Falls back to the resolved dictionary so that the lookups below have
							// a dictionary to search when there is no nested one.
							if (action == null)
							{
								action = reference.ResolvedObject as PdfDictionary;
							}
							PdfString fileName;
							if (action.HasName(PdfNamedAction.DecodeString("", 5)))
							{
								if (action.GetValue(PdfNamedAction.DecodeString("", 5)) is PdfString)
								{
									fileName = action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
								}
								else
								{
									fileName = (action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfReference).ResolvedObject as PdfString;
								}
								annotation = CreateFileAnnotationWidget(dic, cTable, el, fileName.ReadText());
							}
							else if (action.HasName(PdfNamedAction.DecodeString("", 5)))
							{
								if (action.GetValue(PdfNamedAction.DecodeString("", 5)) is PdfString)
								{
									fileName = action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
								}
								else
								{
									fileName = (action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfReference).ResolvedObject as PdfString;
								}
								annotation = CreateFileAnnotationWidget(dic, cTable, el, fileName.ReadText());
							}
						}
						else if (dic.HasName(PdfNamedAction.DecodeString("", 5)))
						{
							PdfDictionary action = dic.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfDictionary;
							if (action.HasName(PdfNamedAction.DecodeString("", 5)))
							{
								if (action.GetValue(PdfNamedAction.DecodeString("", 5)) is PdfDictionary)
								{
									action = PdfCrossTable.UnwrapReference(action.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfDictionary;
								}
								else if (action.GetValue(PdfNamedAction.DecodeString("", 5)) is PdfReference)
								{
									action = (action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfReference).ResolvedObject as PdfDictionary;
								}
								PdfString fileName = action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
								// A second key is tried only when the first did not give a string.
								if (fileName == null && action.HasName(PdfNamedAction.DecodeString("", 5)))
								{
									if (action.GetValue(PdfNamedAction.DecodeString("", 5)) is PdfString)
									{
										fileName = action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
									}
									else
									{
										fileName = (action.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfReference).ResolvedObject as PdfString;
									}
								}
								annotation = CreateFileAnnotationWidget(dic, cTable, el, fileName.ReadText());
							}
						}
						break;
					}
				case PdfAnnotationWidgetTypes.FreeTextAnnotation:
					annotation = CreateFreeTextAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.LineAnnotation:
					annotation = CreateLineAnnotationWidget(dic, cTable, el, text);
					break;
				case PdfAnnotationWidgetTypes.SquareandCircleAnnotation:
					annotation = CreateEllipseAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.PolygonandPolylineAnnotation:
					annotation = CreatePolygonAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.TextMarkupAnnotation:
					annotation = CreateMarkupAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.CaretAnnotation:
					annotation = CreateCaretAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.RubberStampAnnotation:
					annotation = CreateRubberStampAnnotationWidget(dic, cTable, el, text);
					break;
				// The launch target is read through two nested dictionaries, and its first
				// character is dropped before it becomes the file name; for example, a text of
				// "abc" is passed on as "bc".
				case PdfAnnotationWidgetTypes.LnkAnnotation:
					{
						PdfString target = null;
						if (dic.HasName(PdfNamedAction.DecodeString("", 5)))
						{
							PdfDictionary action = PdfCrossTable.UnwrapReference(dic.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfDictionary;
							PdfDictionary launch = PdfCrossTable.UnwrapReference(action.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfDictionary;
							target = launch.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
						}
						annotation = CreateLnkAnnotationWidget(dic, cTable, el, target.ReadText().Substring(1));
						break;
					}
				case PdfAnnotationWidgetTypes.PopupAnnotation:
					annotation = CreatePopupAnnotationWidget(dic, cTable, el, text);
					break;
				case PdfAnnotationWidgetTypes.FileAttachmentAnnotation:
					{
						PdfDictionary apddiction = PdfCrossTable.UnwrapReference(dic.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfDictionary;
						PdfString name = PdfCrossTable.UnwrapReference(apddiction.GetValue(PdfNamedAction.DecodeString("", 5))) as PdfString;
						string label;
						// A missing or non-string label becomes an empty string, so the attachment
						// is still created.
						if (name != null)
						{
							label = name.ReadText();
						}
						else
						{
							label = string.Empty;
						}
						annotation = CreateAttachmentAnnotationWidget(dic, cTable, el, label);
						break;
					}
				case PdfAnnotationWidgetTypes.SoundAnnotation:
					annotation = CreateSoundAnnotationWidget(dic, cTable, el);
					break;
				case PdfAnnotationWidgetTypes.MovieAnnotation:
					annotation = CreateMovieAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.ScreenAnnotation:
					annotation = CreateScreenAnnotationWidget(dic, cTable, el);
					break;
				case PdfAnnotationWidgetTypes.WidgetAnnotation:
					// The field factory builds a new AutomaticFieldItem and does not read the
					// dictionary.
					annotation = CreateFieldAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.PrinterMarkAnnotation:
					annotation = CreatePrinterMarkAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.TrapNetworkAnnotation:
					annotation = CreateTrapNetworkAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.WatermarkAnnotation:
					annotation = CreateWatermarkAnnotationWidget(dic, cTable);
					break;
				case PdfAnnotationWidgetTypes.TextWebLinkAnnotation:
					annotation = CreateTextWebLinkAnnotationWidget(dic, cTable, text);
					break;
			}
			// Only results of type PdfAnnotationWidget get the rename check; other annotation
			// types are returned without it.
			PdfAnnotationWidget counter = annotation as PdfAnnotationWidget;
			if (counter != null)
			{
				counter.BeforeNameChanges += OnBeforeNameChanges;
			}
			return annotation;
		}

		/// <summary>
		/// A null name yields Null. The name is lower-cased before the table lookup, so the match
		/// ignores case, and a name missing from the table also yields Null.
		/// </summary>
		PdfAnnotationWidgetTypes GetWidgetType(PdfName literalName, PdfDictionary dictionary, PdfCrossTable crossTable)
		{
			if (PdfName.AreSameName(literalName, null))
			{
				return PdfAnnotationWidgetTypes.Null;
			}
			string label = literalName.EncodedValue;
			PdfAnnotationWidgetTypes types = PdfAnnotationWidgetTypes.Null;
			string subtype = label.ToLower();
			if (subtypeIndexes == null)
			{
                // The capacity matches the thirteen entries. Dictionary.Add throws on a duplicate
                // key, so the thirteen keys must differ from one another.
                Dictionary<string, int> dict = new Dictionary<string, int>(13);
                dict.Add(PdfNamedAction.DecodeString("", 10), 0);
                dict.Add(PdfNamedAction.DecodeString("", 10), 1);
                dict.Add(PdfNamedAction.DecodeString("", 10), 2);
                dict.Add(PdfNamedAction.DecodeString("", 10), 3);
                dict.Add(PdfNamedAction.DecodeString("", 10), 4);
                dict.Add(PdfNamedAction.DecodeString("", 10), 5);
                dict.Add(PdfNamedAction.DecodeString("", 10), 6);
                dict.Add(PdfNamedAction.DecodeString("", 10), 7);
                dict.Add(PdfNamedAction.DecodeString("", 10), 8);
                dict.Add(PdfNamedAction.DecodeString("", 10), 9);
                dict.Add(PdfNamedAction.DecodeString("", 10), 10);
                dict.Add(PdfNamedAction.DecodeString("", 10), 11);
                dict.Add(PdfNamedAction.DecodeString("", 10), 12);
                // The shared field is assigned only after every entry has been added.
                subtypeIndexes = dict;
			}
			int index;
			if (!subtypeIndexes.TryGetValue(subtype, out index))
			{
				return types;
			}
			switch (index)
			{
				case 0:
					return PdfAnnotationWidgetTypes.SoundAnnotation;

				case 1:
					return PdfAnnotationWidgetTypes.TextAnnotation;

				case 2:
					return PdfAnnotationWidgetTypes.PopupAnnotation;

				// Case 3 needs more checks than the others. If the key is present, the name in a
				// nested dictionary picks the kind of link, and the border array picks between the
				// text web link and the plain link. Without the key, a destination name may pick a
				// document link. Any other combination returns Null.
				case 3:
					if (dictionary.HasName(PdfNamedAction.DecodeString("", 10)))
					{
						PdfDictionary posiDictionary = PdfCrossTable.UnwrapReference(dictionary.GetValue(PdfNamedAction.DecodeString("", 10))) as PdfDictionary;
						literalName = posiDictionary.GetValue(PdfNamedAction.DecodeString("", 10)) as PdfName;
						PdfArray border = dictionary.GetValue(PdfNamedAction.DecodeString("", 10)) as PdfArray;
						// ValidateStructure returns true only when no number in the array is
						// positive, so an all-zero border selects TextWebLinkAnnotation.
						bool isTrue = ValidateStructure(border);
						if (literalName.EncodedValue == PdfNamedAction.DecodeString("", 10))
						{
							if (isTrue)
							{
								return PdfAnnotationWidgetTypes.TextWebLinkAnnotation;
							}
							return PdfAnnotationWidgetTypes.LinkAnnotation;
						}
						if (literalName.EncodedValue == PdfNamedAction.DecodeString("", 10))
						{
							return PdfAnnotationWidgetTypes.FileLinkAnnotation;
						}
					}
					else
					{
						PdfName destination = dictionary.GetValue(PdfNamedAction.DecodeString("", 10)) as PdfName;
						if (destination.EncodedValue == PdfNamedAction.DecodeString("", 10))
						{
							return PdfAnnotationWidgetTypes.DocumentLinkAnnotation;
						}
					}
					return types;

				case 4:
					return PdfAnnotationWidgetTypes.FileAttachmentAnnotation;

				case 5:
					return PdfAnnotationWidgetTypes.LineAnnotation;

				case 6:
					return PdfAnnotationWidgetTypes.WidgetAnnotation;

				case 7:
					return PdfAnnotationWidgetTypes.Highlight;

				case 8:
					return PdfAnnotationWidgetTypes.Underline;

				case 9:
					return PdfAnnotationWidgetTypes.StrikeOut;

				case 10:
					return PdfAnnotationWidgetTypes.Squiggly;

				case 11:
					return PdfAnnotationWidgetTypes.RubberStampAnnotation;

				case 12:
					return PdfAnnotationWidgetTypes.FreeTextAnnotation;
			}
			return types;
		}
		/// <summary>
		/// Each factory below builds one annotation kind and binds it to the owner page with
		/// SetPage before returning it, so results from CreateWidget already belong to this page.
		/// </summary>
		PdfAnnotation CreateTextWebLinkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, string text)
		{

				PdfAnnotation widgetAnnotation = new PdfTextWebLinkAnnotationWidget(dict, cTable, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
		}
		PdfAnnotation CreateDocumentLinkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds)
		{
			
				PdfAnnotation widgetAnnotation = new PdfDocumentLinkAnnotationWidget(dict, cTable, bounds);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
		}

		PdfAnnotation CreateFileAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string FileName)
		{
			
				PdfAnnotation widgetAnnotation = new PdfFileLinkAnnotationWidget(dict, cTable, bounds, FileName);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
		}

		PdfAnnotation CreateFieldAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				// Returns a new AutomaticFieldItem bound to the owner page.
				PdfAnnotation widgetAnnotation = new AutomaticFieldItem();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateWatermarkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateTrapNetworkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateMarkupAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateEllipseAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateSoundAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds)
		{
			
				PdfAnnotation widgetAnnotaion = new PdfSoundAnnotationWidget(dict, cTable, bounds);
				widgetAnnotaion.SetPage(ownerPage);
				return widgetAnnotaion;
			
		}

		PdfAnnotation CreateScreenAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds)
		{
			
				// Screen annotations use the same PdfTextMarkupAnnotationWidget class as the
				// highlight kinds, built from the dictionary and bounds.
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotationWidget(dict, cTable, bounds);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateRubberStampAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfRubberStampAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreatePrinterMarkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreatePopupAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfPopupAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}
		
        PdfAnnotation CreateTextAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreatePolygonAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateMovieAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateTextMarkupAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotationWidget(dict, cTable, bounds);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;			
		}

		PdfAnnotation CreateLnkAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string FileName)
		{
			
				// Lnk annotations share the PdfFileLinkAnnotationWidget class with file links;
				// only the way the file name is found in CreateWidget differs.
				PdfAnnotation widgetAnnotation = new PdfFileLinkAnnotationWidget(dict, cTable, bounds, FileName);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}
		
        PdfAnnotation CreateUriAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfUriAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}
		
        PdfAnnotation CreateLineAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfLineAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateFreeTextAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
				PdfAnnotation widgetAnnotation = new PdfFreeTextAnnotationWidget(dict, cTable);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
		}

		PdfAnnotation CreateAttachmentAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable, RectangleF bounds, string text)
		{
			
				PdfAnnotation widgetAnnotation = new PdfAttachmentAnnotationWidget(dict, cTable, bounds, text);
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
		}

		PdfAnnotation CreateCaretAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}

		PdfAnnotation CreateTextMarkupAnnotationWidget(PdfDictionary dict, PdfCrossTable cTable)
		{
			
				// This overload builds a new PdfTextMarkupAnnotation for the AnnotationStates
				// case.
				PdfAnnotation widgetAnnotation = new PdfTextMarkupAnnotation();
				widgetAnnotation.SetPage(ownerPage);
				return widgetAnnotation;
			
		}
		#endregion

	    /// <summary>
	    /// Accepts positions 0 to Count, where Count appends at the end. Null is checked only after
	    /// both bounds.
	    /// </summary>
	    protected override void DoInsert(int index, PdfAnnotation annot)
		{
			if (index < 0)
			{
				throw new IndexOutOfRangeException();
			}
			else if (index > List.Count)
			{
				throw new IndexOutOfRangeException();
			}
			else if (annot == null)
			{
				throw new ArgumentNullException("annotation");
			}
			annot.SetPage(ownerPage);
			// For non-widget annotations, a reference is inserted at the same position in "Annots"
			// as in the list. Widget annotations are inserted into the list only and leave
			// "Annots" as it is.
			if (!(annot is PdfAnnotationWidget))
			{
				bool annots = ownerPage.Dictionary.HasName("Annots");
				PdfArray cTable = null;
				if (annots)
				{
					cTable = ownerPage.CrossTable.ResolveReference(ownerPage.Dictionary.GetValue("Annots")) as PdfArray;
				}
				else
				{
					cTable = new PdfArray();
				}
				PdfReference hoder = new PdfReference(annot);
				cTable.Insert(index, hoder);
				ownerPage.Dictionary.SetOrRemove("Annots", cTable);
			}
			base.DoInsert(index, annot);
		}

		/// <summary>
		/// Passes every widget item to the page's SyncAnnotationDictionary; items of other types
		/// are skipped by the pattern test.
		/// </summary>
		protected override void DoClear()
		{
			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				if (!(List[i] is PdfAnnotationWidget annot))
				{
					continue;
				}
				ownerPage.SyncAnnotationDictionary(annot);
			}
		}

		/// <summary>
		/// Widgets and text markup annotations are synced with the page dictionary before the base
		/// removal. Other types are removed from the list only.
		/// </summary>
		protected override void DoRemoveAt(int index)
		{
			if (index < 0)
			{
				throw new IndexOutOfRangeException();
			}
			else if (index > List.Count)
			{
				throw new IndexOutOfRangeException();
			}
			else
			{
				PdfAnnotation annotation = InnerList[index] as PdfAnnotation;
				if (annotation is PdfAnnotationWidget)
				{
					ownerPage.SyncAnnotationDictionary(annotation);
				}
				else if(annotation is LanvoDex.Annotations.PdfTextMarkupAnnotation)
				{
					ownerPage.SyncAnnotationDictionary(annotation);
				}
				base.DoRemoveAt(index);
			}
		}

		/// <summary>
		/// Any non-null annotation is synced with the page before the base removal, whatever its
		/// type.
		/// </summary>
		protected override void DoRemove(PdfAnnotation annot)
		{
			if (annot == null)
			{
				throw new ArgumentNullException("annotation");
			}
			ownerPage.SyncAnnotationDictionary(annot);
			base.DoRemove(annot);
		}
		/// <summary>
		/// Returns true only when every number, at the top level or one array deep, is zero or
		/// less. A null array gives false and an empty array gives true. For example, [0 0 0] gives
		/// true, [0 0 1] gives false, and [0 0 [3 2]] gives false because 3 is positive.
		/// </summary>
		internal bool ValidateStructure(PdfArray array)
		{
			if (array == null)
			{
				return false;
			}
			for (int i = 0; i < array.Count; i++)
			{
				if (array[i] is PdfArray)
				{
					PdfArray inner = array[i] as PdfArray;
					for (int j = 0; j < inner.Count; j++)
					{
						if ((inner[j] as NumericPrimitive).IntValue > 0)
						{
							return false;
						}
					}
				}
				else if ((array[i] as NumericPrimitive).IntValue > 0)
				{
					return false;
				}
			}
			return true;
		}
	
	}
}
