// Type-name joins (global using aliases).
// WPFStringFormatFlags: the flags of WPFStringFormat.FormatFlags (FitBlackBox, NoWrap, LineLimit, NoClip, MeasureTrailingSpaces), the GDI+ string format flags .NET serves as System.Drawing.StringFormatFlags.
global using WPFStringFormatFlags = global::System.Drawing.StringFormatFlags;
// SolidPaintBrush: the 015 copy of the solid brush of one ArgbColor (base(PsBrushType.Solid), the colour, "is the colour empty" override) that 062 names SolidBrush2; 015 SolidPaintBrush.cs is out.
global using SolidPaintBrush = global::SolidBrush2;
// PenObject: the 015 copy of the WMF/EMF GDI pen object (the same fields, constructor defaults, SetPenStyle/SetBrush, ObjectType Pen, handle number, 16/32-bit and extended pen readers, native pen builder) that 062 names MfObjPenBase (its IGdiObject is what 015 ItemRegistry.2 registers); 015 PenObject.cs is out.
global using PenObject = global::MfObjPenBase;
// MathBase: the 015 name (MathOperations, MinimumCalculator, SlopeCalculator, CosineScaler; BinaryFormula(args, MathBase)) of the two-operand shape-guide formula step 062 names IBinaryOperation (Apply(first, second); 062 MaximumOperator/MinOperation/SkewHelper/CosineOperation are the same steps).
global using MathBase = global::IBinaryOperation;
// IListenerRegistry: 015 ShapeNode's and TableSource's name for the visitable item (Accept(Visitor) passes this to Visitor.Visit(VisitItem)) that 062 Visitor names VisitItem (VisitItem.cs).
global using IListenerRegistry = global::VisitItem;
// WarningSink: 015 SharedDefaults' and StyleBinding's name of the warning receiver (Warn(type, source, message[, extra])) 015 FenteRa.8 declares as IWarningSink; SharedDefaults is its do-nothing instance.
global using WarningSink = global::IWarningSink;
// MetafileBrush: the 015 copy of the WMF/EMF GDI brush object (the same fields and stock defaults, brush style/colour/hatch, 16/32-bit, texture and DIB pattern readers, the brush builder) that 062 names GdiBrushObject (the IGdiObject 015 ItemRegistry.2 registers); 015 MetafileBrush.cs is out, its property names in GdiBrushObject.CallerNames.cs.
global using MetafileBrush = global::GdiBrushObject;
// RectRegion2: 015 PageRenderer's and CanvasSnapshot's name of the EMF+ clip region (ctor(bounds), Reset, Combine(Region, CombineMode), Translate, Clone, GetClipRegion) that 015 names RectangleRegion.
global using RectRegion2 = global::RectangleRegion;
// CollectionBase2: 015's name (XmlContentWriter.ToDictionary(names); 015 ObjectSet/SortedObjectSet/ReadOnlyKeyCollection, KeyHelper.WrapDictionary) of the set of names 062 names IEnumerableWrapper (062 ObjectSet/SortedObjectSet implement it, CollectionHelper.Wrap makes it; 062 XmlStreamWriter.CreateUniqueNameMap takes it).
global using CollectionBase2 = global::IEnumerableWrapper;
