internal partial class ShapeImporter
{
	private static void ApplyShapeProperties(DocumentContext context, WelriTec.Fields.Shape.ShapeBase shape, bool flag)
	{
		DocumentReader reader = context.GetReader();
		string elementName = reader.jhl();
		string shapeName = null;
		string alternateName = null;
		string shapeTypeValue = null;
		string typeReference = null;
		MeasurementParser[] fromValues = null;
		MeasurementParser[] toValues = null;

		while (reader.jhw())
		{
			string value = reader.jhn();
			string attributeName = reader.jhl();
			if (attributeName == null)
			{
				continue;
			}
			if (LookupTables.aibf == null)
			{
				System.Collections.Generic.Dictionary<string, int> attributeIndices = new System.Collections.Generic.Dictionary<string, int>(50);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 0);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 1);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 2);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 3);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 4);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 5);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 6);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 7);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 8);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 9);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 10);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 11);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 12);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 13);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 14);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 15);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 16);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 17);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 18);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 19);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 20);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 21);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 22);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 23);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 24);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 25);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 26);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 27);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 28);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 29);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 30);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 31);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 32);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 33);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 34);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 35);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 36);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 37);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 38);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 39);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 40);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 41);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 42);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 43);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 44);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 45);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 46);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 47);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 48);
				attributeIndices.Add(WelriTec.BookmarkStart.b("", 4), 49);
				LookupTables.aibf = attributeIndices;
			}
			int attributeIndex;
			if (!LookupTables.aibf.TryGetValue(attributeName, out attributeIndex))
			{
				continue;
			}
			switch (attributeIndex)
			{
			case 0:
				shapeName = value;
				break;
			case 1:
				alternateName = value;
				break;
			case 2:
				shapeTypeValue = value;
				break;
			case 3:
				typeReference = value;
				break;
			case 4:
				shape.__n5feceb66ffc86f38d952786c(1280, ShapeEnumConverter.ParseEditAs(value));
				break;
			case 5:
				shape.__n5feceb66ffc86f38d952786c(897, value);
				break;
			case 6:
				ApplyShapeEntries(shape, value, context, reader, flag);
				break;
			case 8:
				shape.ShapePr.GetBorders().Top.Color = CssColorCodec.ParseColor(value);
				break;
			case 9:
				shape.ShapePr.GetBorders().Left.Color = CssColorCodec.ParseColor(value);
				break;
			case 10:
				shape.ShapePr.GetBorders().Bottom.Color = CssColorCodec.ParseColor(value);
				break;
			case 11:
				shape.ShapePr.GetBorders().Right.Color = CssColorCodec.ParseColor(value);
				break;
			case 12:
				SetBooleanAttribute(shape, 944, value);
				break;
			case 13:
				SetBooleanAttribute(shape, 950, value);
				break;
			case 14:
				if (Utilities.IsNonEmptyString(value))
				{
					int[] origin = ParseRoundedInts(value);
					int originX = origin.Length > 0 ? origin[0] : 0;
					int originY = origin.Length > 1 ? origin[1] : 0;
					shape.CoordOrigin = new System.Drawing.Point(originX, originY);
				}
				break;
			case 15:
			{
				System.Drawing.Size coordSize;
				if (Utilities.IsNonEmptyString(value))
				{
					int[] size = ParseRoundedInts(value);
					int width = size.Length > 0 ? size[0] : 0;
					int height = size.Length > 1 ? size[1] : 0;
					coordSize = new System.Drawing.Size(width, height);
				}
				else
				{
					coordSize = new System.Drawing.Size(1000, 1000);
				}
				shape.CoordSize = coordSize;
				break;
			}
			case 16:
				ApplyIndexedAttributes(shape, value);
				break;
			case 17:
				ApplyPositionAttributes(shape, value);
				break;
			case 18:
				ApplyCoordinateList(shape, value);
				break;
			case 19:
				SetBooleanAttribute(shape, 827, value);
				break;
			case 20:
			case 21:
				SetBooleanAttribute(shape, 443, value);
				break;
			case 22:
				if (shape.Document.ColorScheme.ContainsKey(value))
				{
					value = shape.Document.ColorScheme[value];
				}
				shape.__n5feceb66ffc86f38d952786c(385, CssColorCodec.ParseColor(value));
				break;
			case 23:
				shape.__n5feceb66ffc86f38d952786c(777, (ProtectionType2)reader.jho());
				break;
			case 24:
				shape.__n5feceb66ffc86f38d952786c(778, (ResultCode)reader.jho());
				break;
			case 25:
				shape.__n5feceb66ffc86f38d952786c(771, ShapeEnumConverter.ParseConnectorType(value));
				break;
			case 26:
				SetBooleanAttribute(shape, 508, value);
				break;
			case 27:
				if (shape.Document.ColorScheme.ContainsKey(value))
				{
					value = shape.Document.ColorScheme[value];
				}
				shape.__n5feceb66ffc86f38d952786c(448, CssColorCodec.ParseColor(value));
				break;
			case 28:
				SetTextAttribute(shape, 459, value);
				break;
			case 29:
				SetBooleanAttribute(shape, 505, value);
				break;
			case 30:
				shape.__n5feceb66ffc86f38d952786c(898, value);
				break;
			case 31:
				shape.__n5feceb66ffc86f38d952786c(4120, value);
				break;
			case 32:
				shape.__n5feceb66ffc86f38d952786c(909, value);
				break;
			case 33:
				SetBooleanAttribute(shape, 945, value);
				break;
			case 34:
				SetBooleanAttribute(shape, 956, value);
				break;
			case 35:
				SetBooleanAttribute(shape, 826, value);
				break;
			case 36:
				shape.__n5feceb66ffc86f38d952786c(772, ShapeEnumConverter.ParseBWMode(value));
				break;
			case 37:
				shape.__n5feceb66ffc86f38d952786c(773, ShapeEnumConverter.ParseBWMode(value));
				break;
			case 38:
				shape.__n5feceb66ffc86f38d952786c(774, ShapeEnumConverter.ParseBWMode(value));
				break;
			case 39:
				SetBooleanAttribute(shape, 948, value);
				break;
			case 40:
				SetBooleanAttribute(shape, 946, value);
				break;
			case 41:
				SetBooleanAttribute(shape, 947, value);
				break;
			case 42:
				SetMeasuredAttribute(shape, 915, value);
				break;
			case 43:
				shape.__n5feceb66ffc86f38d952786c(916, ShapeEnumConverter.ParseShapeHorizontalAlignment(value));
				break;
			case 44:
				if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Line)
				{
					fromValues = ParseValueList(value);
				}
				break;
			case 45:
				if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Line)
				{
					toValues = ParseValueList(value);
				}
				break;
			case 46:
				ApplyWidthPercent(shape, value);
				break;
			case 47:
			{
				PathPoint2[] points = SplitPairs(reader.jhn());
				if (points != null)
				{
					shape.__n5feceb66ffc86f38d952786c(899, points);
				}
				break;
			}
			case 48:
				shape.__n5feceb66ffc86f38d952786c(780, System.Text.Encoding.UTF8.GetBytes(value));
				break;
			}
		}

		if (fromValues != null)
		{
			if (fromValues[0].IsKnownUnit)
			{
				shape.Left = fromValues[0].ToPoints();
			}
			if (fromValues[1].IsKnownUnit)
			{
				shape.Top = fromValues[1].ToPoints();
			}
		}
		if (toValues != null)
		{
			ClampShapeLeft(toValues[0], shape);
			ClampShapeTop(toValues[1], shape);
		}

		if (Utilities.IsNonEmptyString(shapeTypeValue))
		{
			SetIntProperty(shape, 4155, shapeTypeValue);
		}
		else if (Utilities.IsNonEmptyString(typeReference))
		{
			ShapeAttributes typeProperties = context.__n6b86b273ff34fce19d6b804e(typeReference);
			if (typeProperties != null && typeProperties.HasKey(4155))
			{
				shape.__n5feceb66ffc86f38d952786c(4155, typeProperties.GetAttr(4155));
			}
			else
			{
				SetIntProperty(shape, 4155, typeReference);
			}
			if (typeProperties != null)
			{
				if (typeProperties.HasKey(120))
				{
					shape.__n5feceb66ffc86f38d952786c(120, typeProperties.GetAttr(120));
				}
				if (typeProperties.HasKey(124))
				{
					shape.__n5feceb66ffc86f38d952786c(124, typeProperties.GetAttr(124));
				}
				if (typeProperties.HasKey(125))
				{
					shape.__n5feceb66ffc86f38d952786c(125, typeProperties.GetAttr(125));
				}
				if (typeProperties.HasKey(828))
				{
					shape.__n5feceb66ffc86f38d952786c(828, typeProperties.GetAttr(828));
				}
			}
		}

		if (Utilities.IsNonEmptyString(alternateName))
		{
			SetIntProperty(shape, 4124, alternateName);
			if (Utilities.IsNonEmptyString(shapeName))
			{
				shape.Name = shapeName;
			}
		}
		else if (Utilities.IsNonEmptyString(shapeName))
		{
			SetIntProperty(shape, 4124, shapeName);
			shape.Name = shapeName;
		}
		if (Utilities.IsNonEmptyString(shapeName))
		{
			context.__n5feceb66ffc86f38d952786c(shapeName, shape);
		}

		while (reader.jht(elementName))
		{
			string childName = reader.jhl();
			int elementIndex = -1;
			if (childName != null)
			{
				if (LookupTables.aibg == null)
				{
					System.Collections.Generic.Dictionary<string, int> elementIndices = new System.Collections.Generic.Dictionary<string, int>(23);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 0);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 1);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 2);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 3);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 4);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 5);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 6);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 7);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 8);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 9);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 10);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 11);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 12);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 13);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 14);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 15);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 16);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 17);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 18);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 19);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 20);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 21);
					elementIndices.Add(WelriTec.BookmarkStart.b("", 4), 22);
					LookupTables.aibg = elementIndices;
				}
				if (!LookupTables.aibg.TryGetValue(childName, out elementIndex))
				{
					elementIndex = -1;
				}
			}
			switch (elementIndex)
			{
			case 0:
				ApplyShapeData(shape, context);
				break;
			case 1:
				context.ReadUnsupportedElement();
				break;
			case 2:
				WriteShapeOptions(shape, context);
				break;
			case 3:
				WriteFillOptions(shape, context);
				break;
			case 4:
			case 5:
				if (!shape.IsGroup)
				{
					global::ShapeObject picture = (global::ShapeObject)shape;
					WritePictureOptions(picture, context);
					if (picture.HasImage && shape.ShapeType == WelriTec.Fields.Shape.ShapeType.NonPrimitive)
					{
						SetIntProperty(shape, 4155, WelriTec.BookmarkStart.b("", 4));
					}
				}
				break;
			case 6:
				ApplyShapeOptions(shape, reader);
				break;
			case 7:
				ApplyShadowOptions(shape, reader);
				break;
			case 8:
				ApplyExtrusionOptions(shape, reader);
				break;
			case 9:
				ApplyFormulas(shape, reader);
				break;
			case 10:
				ApplyShapeAttributes(shape, reader);
				break;
			case 11:
				ApplyShapeProperties(shape, reader);
				break;
			case 12:
				ApplyShapeEntries(shape, reader);
				break;
			case 13:
				WriteAttribute(shape, reader);
				break;
			case 14:
				WriteShapeStyle(context, shape);
				break;
			case 15:
				ParseFlags(shape, reader);
				break;
			case 16:
				WriteShapeProperties(shape, reader);
				break;
			case 17:
				ApplyTextWrapping(shape, reader);
				break;
			case 18:
				shape.__n5feceb66ffc86f38d952786c(4099, true);
				break;
			case 19:
				ApplyBorder(shape, 4106, reader);
				break;
			case 20:
				ApplyBorder(shape, 4107, reader);
				break;
			case 21:
				ApplyBorder(shape, 4108, reader);
				break;
			case 22:
				ApplyBorder(shape, 4109, reader);
				break;
			default:
				if (shape.ShapeType != WelriTec.Fields.Shape.ShapeType.Group)
				{
					reader.jht();
				}
				else
				{
					WelriTec.Fields.Shape.ShapeBase child = ImportShapeElement(context, true);
					if (child != null)
					{
						if (child.ShapeType != WelriTec.Fields.Shape.ShapeType.TextBox)
						{
							shape.ChildObjects.Add(child);
						}
						else
						{
							WelriTec.Fields.TextBox textBox = ((global::ShapeObject)child).InternerTextbox;
							shape.ChildObjects.Add(textBox);
						}
					}
				}
				break;
			}
		}

#if WELRITEC_UNSETTLED_SHAPEFINALIZE // ShapeBase.uo/up held nowhere: RequiresFinalize/FinalizeShape (ShapeAttributeApplier.2:398), ur/us (ShapeImporter2:474), ut/uu (ShapeAttributeMapper.7:488), no body
		if (shape.uo())
		{
			shape.up();
		}
#endif
	}
}
