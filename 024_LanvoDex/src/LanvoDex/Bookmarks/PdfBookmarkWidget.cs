/*
 * Presents an outline entry loaded from an existing PDF dictionary as a PdfBookmark, computing
 * most properties on demand from that dictionary and its cross table. Title, color, style and
 * destination come from entries whose keys are produced by PdfNamedAction.DecodeString, with
 * indirect values resolved through CrossTable.ResolveReference. Sibling navigation tries the
 * parent collection's list first and only then follows the dictionary's own links, wrapping the
 * linked dictionary in a new widget. The destination is built on first read and kept in
 * base.Destination, so later reads return that same object; the color and style setters write into
 * the dictionary, while the other setters defer to the base class.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex.Bookmarks {
	public class PdfBookmarkWidget : PdfBookmark {
		internal PdfBookmarkWidget ( PdfDictionary dictionary, PdfCrossTable crossTable ) : base ( dictionary, crossTable ) {
		}
		public override PdfDestination Destination {
			get {
				// Once GetDestination has stored a destination in base.Destination, every later
				// read returns that stored object without parsing the dictionary again.
				return GetDestination ( );
			}
			set {
				// Assigning goes to the base class; after that, GetDestination sees a non-null
				// base.Destination and returns it.
				base.Destination = value;
			}
		}
		public override string Title {
			get {
				// Returns string.Empty when the entry is absent, and an empty string when the
				// resolved value is not a PdfString.
				return GetTitle ( );
			}
			set {
				base.Title = value;
			}
		}
		public override PdfRGBColor Color {
			get {
				return GetColor ( );
			}
			set {
				SetColor ( value );
			}
		}
		public override PdfTextStyle DisplayStyle {
			get {
				return GetDisplayStyle ( );
			}
			set {
				SetDisplayStyle ( value );
			}
		}
		internal override PdfBookmark Next {
			get {
				// The getter never reads base.Next, so the result comes from the parent list or
				// the dictionary, not from a value stored through the setter.
				return GetNext ( );
			}
			set {
				base.Next = value;
			}
		}
		internal override PdfBookmark Previous {
			get {
				// Like Next, the getter works from the parent list or the dictionary rather than
				// from base.Previous.
				return GetPrevious ( );
			}
			set {
				base.Previous = value;
			}
		}
		internal override PdfBookmarkCollection Parent {
			get {
				return base.Parent;
			}
		}
		internal override System.Collections.Generic.List<PdfBookmarkCollection> List {
			get {
				// The base list is inspected first; when it is empty, LoadChildren is called
				// before that same list instance is returned.
				System.Collections.Generic.List<PdfBookmarkCollection> children = base.List;
				if ( children.Count == 0 ) {
					LoadChildren ( );
				}
				return children;
			}
		}
		private string GetTitle ( ) {
			int seed = 17;
			string title = string.Empty;
			if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", seed ) ) ) {
				// The entry may be an indirect reference, so it is resolved before the type test.
				PdfString text = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", seed ) ) ) as PdfString;
				if ( text == null ) {
					title = "";
				} else {
					title = text.ReadText ( );
				}
			}
			return title;
		}
		private PdfRGBColor GetColor ( ) {
			int seed = 8;
			// Black is returned when the dictionary has no color entry.
			PdfRGBColor color = new PdfRGBColor ( ( byte ) 0, ( byte ) 0, ( byte ) 0 );
			if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", seed ) ) ) {
				// The resolved entry is read as an array whose first three items are numeric; each
				// component is the value returned by Priority on that item.
				PdfArray components = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", seed ) ) ) as PdfArray;
				float red = ( components.GetItem ( 0 ) as NumericPrimitive ).Priority ( );
				float green = ( components.GetItem ( 1 ) as NumericPrimitive ).Priority ( );
				float blue = ( components.GetItem ( 2 ) as NumericPrimitive ).Priority ( );
				color = new PdfRGBColor ( red, green, blue );
			}
			return color;
		}
		private PdfTextStyle GetDisplayStyle ( ) {
			int seed = 16;
			PdfTextStyle style = PdfTextStyle.Regular;
			if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", seed ) ) ) {
				NumericPrimitive flags = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", seed ) ) ) as NumericPrimitive;
				int value = flags.IntValue ( );
				// The stored integer is combined with PdfTextStyle.Regular by bitwise OR and the
				// result is cast back to the enum.
				style = ( PdfTextStyle ) ( ( int ) style | value );
			}
			return style;
		}
		private PdfBookmark GetNext ( ) {
			int seed = 7;
			PdfBookmark next = null;
			// Example: with three siblings and this entry at index 2, index becomes 3, which is
			// not less than Count, so the dictionary link is used instead. If this entry is not in
			// the list, IndexOf gives -1 and the first sibling is returned.
			int index = Parent.List.IndexOf ( this );
			index++;
			if ( index < Parent.List.Count ) {
				next = Parent.List [ index ] as PdfBookmark;
			} else if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", seed ) ) ) {
				PdfDictionary nextDictionary = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", seed ) ) ) as PdfDictionary;
				// Each call creates a new wrapper, so two reads of Next do not return the same
				// object.
				next = new PdfBookmarkWidget ( nextDictionary, CrossTable );
			}
			return next;
		}
		private PdfBookmark GetPrevious ( ) {
			int seed = 5;
			PdfBookmark previous = null;
			int index = Parent.List.IndexOf ( this );
			// Example: at index 0, index becomes -1, so the dictionary link is used; an entry
			// missing from the list gives -2 and also takes that path.
			index--;
			if ( index >= 0 ) {
				previous = Parent.List [ index ] as PdfBookmark;
			} else if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", seed ) ) ) {
				PdfDictionary previousDictionary = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", seed ) ) ) as PdfDictionary;
				previous = new PdfBookmarkWidget ( previousDictionary, CrossTable );
			}
			return previous;
		}
		private void SetColor ( PdfRGBColor color ) {
			int seed = 12;
			float [ ] components = new float [ ] { color.Red, color.Green, color.Blue };
			// The three components are stored as a numeric array through SetOrRemove.
			PdfArray array = new PdfArray ( components );
			Dictionary.SetOrRemove ( PdfNamedAction.DecodeString ( "", seed ), array );
		}
		private void SetDisplayStyle ( PdfTextStyle style ) {
			int seed = 19;
			// The new style is ORed into the style already stored, so flags that are already set
			// stay set after this call.
			int value = ( int ) GetDisplayStyle ( );
			value |= ( int ) style;
			Dictionary.SetInteger ( PdfNamedAction.DecodeString ( "", seed ), value );
		}
		private PdfDestination GetDestination ( ) {
			// This branch runs only while no destination is stored; each path through it ends with
			// a return.
			if ( Dictionary.HasName ( PdfNamedAction.DecodeString ( "", 0 ) ) && base.Destination == null ) {
				IStatusHolder target = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", 0 ) ) );
				PdfArray destination = target as PdfArray;
				PdfName destinationName = target as PdfName;
				PdfString destinationText = target as PdfString;
				// A name or string target is replaced by the array from the document's named
				// destinations, but only when the cross table belongs to a LoadedPdfDocument.
				LoadedPdfDocument document = CrossTable.Document ( ) as LoadedPdfDocument;
				if ( document != null ) {
					if ( destinationName != null ) {
						destination = document.GetNamedDestination ( destinationName );
					} else if ( destinationText != null ) {
						destination = document.GetNamedDestination ( destinationText );
					}
				}
				if ( destination == null ) {
					return base.Destination;
				}
				// Item 0 is either a page reference or a numeric page index; the index case is
				// handled first and returns on its own.
				PdfReference pageReference = destination.GetItem ( 0 ) as PdfReference;
				PdfPageBase page = null;
				if ( pageReference == null ) {
					if ( destination.GetItem ( 0 ) is NumericPrimitive ) {
						NumericPrimitive pageIndex = destination.GetItem ( 0 ) as NumericPrimitive;
						page = ( CrossTable.Document ( ) as LoadedPdfDocument ).Pages [ pageIndex.IntValue ( ) ];
						PdfName indexMode = destination.GetItem ( 1 ) as PdfName;
						// Without a mode name, the destination fits the whole page.
						if ( indexMode == null ) {
							if ( page != null ) {
								base.Destination = new PdfDestination ( page );
								base.Destination.Mode = PdfDestinationMode.FitToPage;
							}
						} else if ( indexMode.EncodedValue ( ) == PdfNamedAction.DecodeString ( "", 0 ) ) {
							NumericPrimitive indexLeft = destination.GetItem ( 2 ) as NumericPrimitive;
							NumericPrimitive indexTop = destination.GetItem ( 3 ) as NumericPrimitive;
							NumericPrimitive indexZoom = destination.GetItem ( 4 ) as NumericPrimitive;
							// The top value is flipped against the page height, for example a
							// height of 792 and a top of 700 give y = 92.
							float indexY = indexTop == null ? 0f : page.Size.Height - indexTop.Priority ( );
							float indexX = indexLeft == null ? 0f : indexLeft.Priority ( );
							base.Destination = new PdfDestination ( page, new System.Drawing.PointF ( indexX, indexY ) );
							if ( indexZoom != null ) {
								base.Destination.Zoom = indexZoom.Priority ( );
							}
							// When left, top or zoom is missing, the destination is marked as not
							// modified.
							if ( indexLeft == null || indexTop == null || indexZoom == null ) {
								base.Destination.SetModified ( false );
							}
						}
					}
					// This may still return null when the mode name matches neither case.
					return base.Destination;
				}
				PdfDictionary pageDictionary = CrossTable.ResolveReference ( pageReference ) as PdfDictionary;
				if ( pageDictionary != null ) {
					// The page reference is resolved to its dictionary, which is then looked up in
					// the document's page collection.
					page = ( CrossTable.Document ( ) as LoadedPdfDocument ).Pages.FindPage ( pageDictionary );
				}
				PdfName mode = destination.GetItem ( 1 ) as PdfName;
				if ( mode == null ) {
					if ( page != null ) {
						base.Destination = new PdfDestination ( page );
						base.Destination.Mode = PdfDestinationMode.FitToPage;
					}
					return base.Destination;
				}
				if ( mode.EncodedValue ( ) == PdfNamedAction.DecodeString ( "", 0 ) ) {
					NumericPrimitive left = destination.GetItem ( 2 ) as NumericPrimitive;
					NumericPrimitive top = destination.GetItem ( 3 ) as NumericPrimitive;
					// Zoom is read only when the array has more than four items, so a shorter
					// array never indexes past its end.
					NumericPrimitive zoom = destination.GetCount ( ) > 4 ? destination.GetItem ( 4 ) as NumericPrimitive : null;
					float y;
					// Without a known page the top value is used as it stands, because there is no
					// height to flip it against.
					if ( top == null ) {
						y = 0f;
					} else if ( page == null ) {
						y = top.Priority ( );
					} else {
						y = page.Size.Height - top.Priority ( );
					}
					float x = left == null ? 0f : left.Priority ( );
					base.Destination = new PdfDestination ( page, new System.Drawing.PointF ( x, y ) );
					if ( zoom != null ) {
						base.Destination.Zoom = zoom.Priority ( );
					}
					if ( left == null || top == null || zoom == null ) {
						base.Destination.SetModified ( false );
					}
				} else if ( mode.EncodedValue ( ) == PdfNamedAction.DecodeString ( "", 0 ) ) {
					base.Destination = new PdfDestination ( page );
					base.Destination.Mode = PdfDestinationMode.FitH;
				}
				return base.Destination;
			}
			// Reached only when the first test fails; the stored destination is returned when the
			// key is absent or a destination already exists.
			if ( !Dictionary.HasName ( PdfNamedAction.DecodeString ( "", 0 ) ) || base.Destination != null ) {
				return base.Destination;
			}
			IStatusHolder action = CrossTable.ResolveReference ( Dictionary.GetValue ( PdfNamedAction.DecodeString ( "", 0 ) ) );
			PdfDictionary actionDictionary = action as PdfDictionary;
			// The resolved entry is treated as a dictionary, and its own entry holds the target,
			// which can be an array, a name or a string.
			IStatusHolder actionTarget = actionDictionary.GetValue ( PdfNamedAction.DecodeString ( "", 0 ) );
			if ( actionTarget is PdfReference ) {
				// A direct reference is replaced by its ResolvedObject before the type tests
				// below.
				actionTarget = ( actionTarget as PdfReference ).ResolvedObject;
			}
			PdfArray actionDestination = actionTarget as PdfArray;
			PdfName actionName = actionTarget as PdfName;
			PdfString actionText = actionTarget as PdfString;
			LoadedPdfDocument actionDocument = CrossTable.Document ( ) as LoadedPdfDocument;
			if ( actionDocument != null ) {
				if ( actionName != null ) {
					actionDestination = actionDocument.GetNamedDestination ( actionName );
				} else if ( actionText != null ) {
					actionDestination = actionDocument.GetNamedDestination ( actionText );
				}
			}
			if ( actionDestination == null ) {
				return base.Destination;
			}
			PdfReference actionPageReference = actionDestination.GetItem ( 0 ) as PdfReference;
			PdfPageBase actionPage = null;
			if ( actionPageReference != null ) {
				PdfDictionary actionPageDictionary = CrossTable.ResolveReference ( actionPageReference ) as PdfDictionary;
				if ( actionPageDictionary != null ) {
					actionPage = ( CrossTable.Document ( ) as LoadedPdfDocument ).Pages.FindPage ( actionPageDictionary );
				}
			}
			PdfName actionMode = actionDestination.GetItem ( 1 ) as PdfName;
			if ( actionMode == null ) {
				// Unlike the first branch, a missing mode name here leaves the destination unset.
				return base.Destination;
			}
			if ( actionMode.EncodedValue ( ) == PdfNamedAction.DecodeString ( "", 0 ) ) {
				NumericPrimitive offset = actionDestination.GetItem ( 2 ) as NumericPrimitive;
				// Only a vertical position is taken from item 2, flipped against the page height;
				// x stays 0.
				float offsetY = offset == null ? 0f : actionPage.Size.Height - offset.Priority ( );
				base.Destination = new PdfDestination ( actionPage, new System.Drawing.PointF ( 0f, offsetY ) );
				if ( offset == null ) {
					base.Destination.SetModified ( false );
				}
			} else if ( actionMode.EncodedValue ( ) == PdfNamedAction.DecodeString ( "", 0 ) ) {
				NumericPrimitive actionLeft = actionDestination.GetItem ( 2 ) as NumericPrimitive;
				NumericPrimitive actionTop = actionDestination.GetItem ( 3 ) as NumericPrimitive;
				NumericPrimitive actionZoom;
				// Zoom defaults to a NumericPrimitive of 0 unless the array has exactly five
				// items, so it is non-null on that path.
				if ( actionDestination.GetCount ( ) != 5 ) {
					actionZoom = new NumericPrimitive ( 0 );
				} else {
					actionZoom = actionDestination.GetItem ( 4 ) as NumericPrimitive;
				}
				if ( actionPage == null ) {
					// Without a page, no position destination is created and the stored value is
					// returned.
					return base.Destination;
				}
				float actionY = actionTop == null ? 0f : actionPage.Size.Height - actionTop.Priority ( );
				float actionX = actionLeft == null ? 0f : actionLeft.Priority ( );
				base.Destination = new PdfDestination ( actionPage, new System.Drawing.PointF ( actionX, actionY ) );
				if ( actionZoom != null ) {
					base.Destination.Zoom = actionZoom.Priority ( );
				}
				if ( actionLeft == null || actionTop == null || actionZoom == null ) {
					base.Destination.SetModified ( false );
				}
			} else if ( actionPage != null ) {
				// Any other mode with a known page falls back to fitting the whole page.
				base.Destination = new PdfDestination ( actionPage );
				base.Destination.Mode = PdfDestinationMode.FitToPage;
			}
			return base.Destination;
		}
	}
}
