/*
 * Reads one shape element from the document's token reader into a ShapeObject2. Attribute names
 * are mapped through a shared name-to-number table, and most of them become property writes on the
 * shape keyed by a numeric id. Text, the 4155 value, and line positions and ends are held in
 * locals and applied only after every attribute is read, because pairs of them decide together
 * what is written. Child elements are then mapped through a second table to helper writers that
 * read from the same reader. Children that match nothing become nested shapes under a Group shape
 * and are passed back to the reader otherwise.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal partial class ClipboardCodec {
	private static void WriteShape(DocumentModel document, ShapeObject2 shape) {
		// The same key goes into every table-string lookup in this method: both tables and the
		// value written at 348.
		int stringKey = 14;
		TokenReader reader = document.__n6b86b273ff34fce19d6b804e();
		// The element name is taken before any attribute is read, so the child loop at 297 can
		// stop when the reader leaves this element.
		string elementName = reader.__n670671cd97404156226e5079();
		// These six locals are only collected in the attribute loop; the code after the loop
		// decides what they write.
		string mainText = null;
		string overrideText = null;
		string explicitValue = null;
		string lookupKey = null;
		NameValuePair[] positions = null;
		NameValuePair[] lineEnds = null;

		// Each pass reads the value first and then the name; an attribute with a null name is
		// skipped.
		while (reader.__naea92132c4cbeb263e6ac2bf()) {
			string value = reader.__n5f9c4ab08cac7457e9111a30();
			string name = reader.__n670671cd97404156226e5079();
			if (name == null) {
				continue;
			}
			// The table is built once, on first use, and kept in static LookupTables.wcd for later
			// calls. Dictionary.Add throws on a duplicate key, so the 50 strings must all be
			// distinct.
			if (LookupTables.wcd == null) {
				Dictionary<string, int> attributeTable = new Dictionary<string, int>(50);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 0);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 1);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 2);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 3);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 4);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 5);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 6);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 7);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 8);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 9);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 10);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 11);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 12);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 13);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 14);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 15);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 16);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 17);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 18);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 19);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 20);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 21);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 22);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 23);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 24);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 25);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 26);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 27);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 28);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 29);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 30);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 31);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 32);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 33);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 34);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 35);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 36);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 37);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 38);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 39);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 40);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 41);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 42);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 43);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 44);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 45);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 46);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 47);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 48);
				attributeTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 49);
				LookupTables.wcd = attributeTable;
			}
			int attribute;
			// Attribute names that are not in the table are ignored.
			if (!LookupTables.wcd.TryGetValue(name, out attribute)) {
				continue;
			}
			switch (attribute) {
			case 0:
				mainText = value;
				break;
			case 1:
				overrideText = value;
				break;
			case 2:
				explicitValue = value;
				break;
			case 3:
				lookupKey = value;
				break;
			case 4:
				shape.eph(1280, (object)EnumConverter.gxq(value));
				break;
			case 5:
				shape.eph(897, (object)value);
				break;
			case 6:
				WriteNode(shape, value, document, reader);
				break;
			// Cases 7 and 49 match a name but write nothing, so that attribute is dropped.
			case 7:
				break;
			case 8:
				// Ids 4106 to 4109 each get a frame built from the attribute value; child cases 19
				// to 22 write to the same four ids through WriteFrameProperties.
				shape.eph(4106, (object)CreateFrameFromSpec(value));
				break;
			case 9:
				shape.eph(4107, (object)CreateFrameFromSpec(value));
				break;
			case 10:
				shape.eph(4108, (object)CreateFrameFromSpec(value));
				break;
			case 11:
				shape.eph(4109, (object)CreateFrameFromSpec(value));
				break;
			case 12:
				WriteBooleanFlag(shape, 944, value);
				break;
			case 13:
				WriteBooleanFlag(shape, 950, value);
				break;
			case 14:
				// A position is written only when TextHelper's check accepts the value. Missing
				// coordinates become 0, so a parsed array {5} gives Point(5, 0).
				if (TextHelper.__n4fc82b26aecb47d2868c4efb(value)) {
					int[] coordinates = ParseIntArray(value);
					int x = coordinates.Length > 0 ? coordinates[0] : 0;
					int y = coordinates.Length > 1 ? coordinates[1] : 0;
					shape.eph(new Point(x, y));
				}
				break;
			case 15: {
				Size size;
				// A size is always written, unlike a position: a rejected value falls back to 1000
				// by 1000, and an array {300} gives Size(300, 0).
				if (TextHelper.__n4fc82b26aecb47d2868c4efb(value)) {
					int[] dimensions = ParseIntArray(value);
					int width = dimensions.Length > 0 ? dimensions[0] : 0;
					int height = dimensions.Length > 1 ? dimensions[1] : 0;
					size = new Size(width, height);
				} else {
					size = new Size(1000, 1000);
				}
				shape.epj(size);
				break;
			}
			case 16:
				WriteIndexedStrings(shape, value);
				break;
			case 17:
				WriteExtents(shape, value);
				break;
			case 18:
				WritePath(shape, value);
				break;
			case 19:
				WriteBooleanFlag(shape, 827, value);
				break;
			// Cases 20 and 21 both write flag 443, so whichever of the two attributes comes later
			// wins.
			case 20:
			case 21:
				WriteBooleanFlag(shape, 443, value);
				break;
			case 22:
				// A value that is a key in the document's color scheme is swapped for the scheme's
				// entry before parsing; any other value is parsed as given. Case 27 does the same.
				if (shape.Document.ColorScheme.ContainsKey(value)) {
					value = shape.Document.ColorScheme[value];
				}
				shape.eph(385, (object)ColorStringConverter.ParseColor(value));
				break;
			case 23:
				// Cases 23 and 24 ignore value and read an integer straight from the reader, which
				// is then cast to the layout or kind enum.
				shape.eph(777, (object)(WelriTec.Fields.Shape.DiagramNodeLayout)reader.__n0b918943df0962bc7a1824c0());
				break;
			case 24:
				shape.eph(778, (object)(WelriTec.Fields.Shape.DiagramNodeKind)reader.__n0b918943df0962bc7a1824c0());
				break;
			case 25:
				shape.eph(771, (object)EnumConverter.gxo(value));
				break;
			case 26:
				WriteBooleanFlag(shape, 508, value);
				break;
			case 27:
				if (shape.Document.ColorScheme.ContainsKey(value)) {
					value = shape.Document.ColorScheme[value];
				}
				shape.eph(448, (object)ColorStringConverter.ParseColor(value));
				break;
			case 28:
				WriteInt(shape, 459, value);
				break;
			case 29:
				WriteBooleanFlag(shape, 505, value);
				break;
			case 30:
				shape.eph(898, (object)value);
				break;
			case 31:
				shape.eph(4120, (object)value);
				break;
			case 32:
				shape.eph(909, (object)value);
				break;
			case 33:
				WriteBooleanFlag(shape, 945, value);
				break;
			case 34:
				WriteBooleanFlag(shape, 956, value);
				break;
			case 35:
				WriteBooleanFlag(shape, 826, value);
				break;
			case 36:
				shape.eph(772, (object)EnumConverter.gwq(value));
				break;
			case 37:
				shape.eph(773, (object)EnumConverter.gwq(value));
				break;
			case 38:
				shape.eph(774, (object)EnumConverter.gwq(value));
				break;
			case 39:
				WriteBooleanFlag(shape, 948, value);
				break;
			case 40:
				WriteBooleanFlag(shape, 946, value);
				break;
			case 41:
				WriteBooleanFlag(shape, 947, value);
				break;
			case 42:
				WriteString(shape, 915, value);
				break;
			case 43:
				shape.eph(916, (object)EnumConverter.gws(value));
				break;
			case 44:
				// The shape type is checked when the attribute is read, so positions and line ends
				// are kept only if the shape is already a Line at that point.
				if (shape.ept() == WelriTec.Fields.Shape.ShapeType.Line) {
					positions = SplitValues(value);
				}
				break;
			case 45:
				if (shape.ept() == WelriTec.Fields.Shape.ShapeType.Line) {
					lineEnds = SplitValues(value);
				}
				break;
			case 46:
				WriteScaledNumber(shape, value);
				break;
			case 47: {
				// Case 47 calls the value read again rather than using value. A null result from
				// ParsePairs writes nothing.
				PathPoint[] points = ParsePairs(reader.__n5f9c4ab08cac7457e9111a30());
				if (points != null) {
					shape.eph(899, (object)points);
				}
				break;
			}
			case 48:
				// The text is stored as UTF-8 bytes.
				shape.eph(780, (object)Encoding.UTF8.GetBytes(value));
				break;
			case 49:
				break;
			}
		}

		// Both blocks index [0] and [1], so SplitValues must return at least two entries. Each
		// position entry is written only when its fml() is true.
		if (positions != null) {
			if (positions[0].fml()) {
				shape.__n7902699be42c8a8e46fbbb45(positions[0].fmr());
			}
			if (positions[1].fml()) {
				shape.eqk(positions[1].fmr());
			}
		}
		if (lineEnds != null) {
			ApplyLineStart(lineEnds[0], shape);
			ApplyLineEnd(lineEnds[1], shape);
		}

		// An explicit value wins. Without one, a lookup key whose attribute set holds 4155 has
		// that value copied; otherwise the key itself is written through WriteIntProperty.
		if (TextHelper.__n4fc82b26aecb47d2868c4efb(explicitValue)) {
			WriteIntProperty(shape, 4155, explicitValue);
		} else if (TextHelper.__n4fc82b26aecb47d2868c4efb(lookupKey)) {
			ShapeAttributeSet attributes = document.__nef2d127de37b942baad06145(lookupKey);
			if (attributes != null && attributes.Contains(4155)) {
				shape.eph(4155, attributes.isa(4155));
			} else {
				WriteIntProperty(shape, 4155, lookupKey);
			}
		}

		// When both texts are present, the override text goes to 4124 and the main text to epl.
		// When only the main text is present, it goes to 4124.
		if (TextHelper.__n4fc82b26aecb47d2868c4efb(overrideText)) {
			WriteIntProperty(shape, 4124, overrideText);
			if (TextHelper.__n4fc82b26aecb47d2868c4efb(mainText)) {
				shape.epl(mainText);
			}
		} else if (TextHelper.__n4fc82b26aecb47d2868c4efb(mainText)) {
			WriteIntProperty(shape, 4124, mainText);
		}
		// Whichever branch ran above, a main text that passes the check is also registered with
		// the document against this shape.
		if (TextHelper.__n4fc82b26aecb47d2868c4efb(mainText)) {
			document.__n5feceb66ffc86f38d952786c(mainText, shape);
		}

		// This loop runs until the reader leaves elementName, which was taken before the
		// attributes were read.
		while (reader.__ne7f6c011776e8db7cd330b54(elementName)) {
			string childName = reader.__n670671cd97404156226e5079();
			if (childName != null) {
				// The child-element table is built lazily like the attribute table, with 23
				// entries that must be distinct.
				if (LookupTables.wce == null) {
					Dictionary<string, int> elementTable = new Dictionary<string, int>(23);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 0);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 1);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 2);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 3);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 4);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 5);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 6);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 7);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 8);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 9);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 10);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 11);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 12);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 13);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 14);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 15);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 16);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 17);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 18);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 19);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 20);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 21);
					elementTable.Add(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 22);
					LookupTables.wce = elementTable;
				}
				int element;
				if (LookupTables.wce.TryGetValue(childName, out element)) {
					// Every matched case ends with continue, so the Group or reader step below
					// runs only for null names, names not in the table, or the default case.
					switch (element) {
					case 0:
						WriteEncodedValue(shape, document);
						continue;
					case 1:
						document.__nd4735e3a265e16eee03f5971();
						continue;
					case 2:
						ApplyGradientAttributes(shape, document);
						continue;
					case 3:
						ApplyFillSourceAttributes(shape, document);
						continue;
					case 4:
					case 5:
						// Cases 4 and 5 act only when epu() is false, and the cast needs the
						// shape's runtime type to be ShapeObject. A shape with a text frame and
						// type 0 also gets 4155 set.
						if (!shape.epu()) {
							ShapeObject shapeObject = (ShapeObject)shape;
							ApplyShapeFillAttributes(shapeObject, document);
							if (shapeObject.HasTextFrame() && shape.ept() == 0) {
								WriteIntProperty(shape, 4155, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
							}
						}
						continue;
					case 6:
						WriteStyleProperties(shape, reader);
						continue;
					case 7:
						ApplyStrokeAttributes(shape, reader);
						continue;
					case 8:
						WriteCharacterProperties(shape, reader);
						continue;
					case 9:
						WriteTabStops(shape, reader);
						continue;
					case 10:
						WriteSectionProperties(shape, reader);
						continue;
					case 11:
						WriteFlags(shape, reader);
						continue;
					case 12:
						WriteWrapEntries(shape, reader);
						continue;
					case 13:
						WriteShapeFields(shape, reader);
						continue;
					case 14:
						WriteSectionProperties(document, shape);
						continue;
					case 15:
						WriteNamedOptions(shape, reader);
						continue;
					case 16:
						WriteParagraphProperties(shape, reader);
						continue;
					case 17:
						WriteTextWrapping(shape, reader);
						continue;
					case 18:
						// Here the child element's presence alone sets 4099 to true.
						shape.eph(4099, (object)true);
						continue;
					case 19:
						WriteFrameProperties(shape, 4106, reader);
						continue;
					case 20:
						WriteFrameProperties(shape, 4107, reader);
						continue;
					case 21:
						WriteFrameProperties(shape, 4108, reader);
						continue;
					case 22:
						WriteFrameProperties(shape, 4109, reader);
						continue;
					default:
						break;
					}
				}
			}
			// A Group shape reads the unmatched child as a nested shape through ReadChildShape and
			// appends it when the result is not null. Any other shape hands the child back to the
			// reader and builds nothing.
			if (shape.ept() == WelriTec.Fields.Shape.ShapeType.Group) {
				ShapeObject2 child = ReadChildShape(document);
				if (child != null) {
					shape.__na665a45920422f9d417e4867().Add(child);
				}
			} else {
				reader.__n19581e27de7ced00ff1ce50b();
			}
		}

		// This last step runs after all attributes and children are read, and only when epo() is
		// true.
		if (shape.epo()) {
			shape.epp();
		}
	}
}
