using System.Collections;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

internal interface IFlagged
{
	bool IsActive { get; }
	/// <summary>
	/// Returns the next element in the chain.
	/// </summary>
	IFlagged Chain();
}

#if WELRITEC_IVALUESOURCE_UNUSED // IValueSource: named only by TextLayouter.cs (out); ValueWrapper is declared nowhere
internal interface IValueSource
{
	ValueWrapper Value { get; }
}
#endif

/// <summary>
/// Indexing returns surfaces by position. IndexOf locates an item within the same ordering.
/// </summary>
internal interface IIndexedCollection : IRenderSurface
{
	int Count { get; }
	IRenderSurface this[int index] { get; }
	int IndexOf(IDocumentObject item);
}

internal interface IAttributeApplier
{
	void ApplyAttribute(FormatBase attributes, int key, object value);
}

internal interface IDocumentPart
{
	Document ActiveDocument { get; }
	FieldValueWriter Owner { get; }
	bool IsLinked { get; set; }
	string GetTextAt(int index);
	string ResolveText(string text);
	int Length();
	void ApplyHeaderFooter(HeaderFooter headerFooter);
	void ApplyAttributes(FormatBase attributes, bool inherit);
}

internal interface ISplittable : ILayoutWidget
{
	/// <summary>
	/// Splits the widget at the given offset and height into pieces that fit the available size.
	/// </summary>
	ISplittable[] Split(FontResolver context, SizeF size, float offset, float height);

	SizeF Measure(FontResolver context);
}

internal interface ILookupCollection : IEnumerable
{
	bool Contains(object item);
}

internal interface IBinarySerializable
{
	void WriteTo(BinaryWriter writer);
}

internal interface IChainedFlag : IFlagged
{
	/// <summary>
	/// Merge returns the combined flag, while Apply modifies this one.
	/// </summary>
	IChainedFlag Merge(IChainedFlag other);
	void Apply(IChainedFlag other);
}

#if WELRITEC_IRENDERSURFACE_COPY
internal interface IRenderSurface
{
	LayoutParent Parent();
	// The layout data of the item (cell, tab, paragraph layout data ...); the table layouter tests it against the kind it expects.
	object Indexer();
	void Render(spr᪼ context, LayoutElement element);
	void Arrange(spr᪼ context, LayoutElement element);
}
#endif

internal interface IDataStore
{
	object GetData(int key);
	object GetDataByName(int key);
	object GetDefault(int key);
	void SetData(int key, object value);
	void RemoveData(int key);
}

internal interface ITextMeasurer
{
	SizeF MeasureText(FontResolver context, string text);
}

internal interface ITextWidget : ISplittable, ITextMeasurer
{
	string Text { get; set; }
	void Draw(FontResolver context, LayoutElement element, string text);
	/// <summary>
	/// Fit returns an int count for the text that fits within width.
	/// </summary>
	int Fit(FontResolver context, double width, string text, string suffix, float offset, float height, bool wrap);
	double GetBaseline(FontResolver context);
	FontMetrics GetMetrics(FontResolver context);
	FontMetrics GetMetrics(FontResolver context, bool includeSpacing);
}

#if WELRITEC_ICONTENTFORMATTER
internal interface IContentFormatter
{
	string FormatIndex(int index);
	string FormatBytes(byte[] data);
	string FormatText(string text);
	ArrayList Items { get; }
	DocumentWriter2 Source { get; }
	string Title { get; }
	string Description { get; }
	bool IsReadOnly { get; set; }
}
#endif

#if WELRITEC_IFLOATINGITEM_UNUSED // IFloatingItem: named only by FrameLayout.4 (out); its LayoutContext and FloatingContainer types are declared nowhere
internal interface IFloatingItem
{
	LayoutContext Shape { get; }
	RectangleF Bounds { get; set; }
	FloatingContainer ParentContainer { get; }
	int ZOrder { get; set; }
	void Attach(LayoutElement element);
}
#endif
