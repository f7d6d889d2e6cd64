using System.Collections;

/// <summary>
/// Flattens several element kinds into one shape so later drawing and export stages treat them
/// alike. Kind and Border start as General and Thin; a factory that never sets them leaves these
/// defaults.
/// </summary>
internal class ElementDescriptor
{
	internal Alignment7 Kind = Alignment7.General;
	internal BorderStyle6 Border = BorderStyle6.Thin;
	internal FontFormat Content;
	internal string Text;
	internal ArrayList Items;
	internal Workbook3 Owner;
	internal bool IsDeferred;
	internal KeyedStore Origin;

	internal static ElementDescriptor Create(TextBoxFormat A_0, Workbook3 A_1)
	{
		ElementDescriptor result = new ElementDescriptor();
		result.Kind = A_0.GetFillStyle();
		result.Border = A_0.GetBorder();
		// Content is built only when a source resolves or the index is set; an index of -1 with no
		// source leaves Content null.
		if (A_0.ResolveContent() != null || A_0.GetIndex() != -1) {
			result.Content = A_0.BuildContent();
		}
		result.Text = A_0.BuildLabel();
		// Entries are copied only when both entries and label exist, because the label length
		// sizes the copy.
		if (A_0.GetEntries() != null && A_0.BuildLabel() != null) {
			ArrayCopier.Copy(A_0.GetEntries(), A_0.BuildLabel().Length, A_0.BuildContent(), true);
			result.Items = A_0.GetEntries();
		}
		result.Owner = A_1;
		return result;
	}

	internal static ElementDescriptor Create(AttributeSet A_0, Workbook3 A_1)
	{
		ElementDescriptor result = new ElementDescriptor();
		result.Kind = A_0.GetKind();
		result.Border = A_0.GetBorder();
		if (A_0.GetIndex() != -1 || A_0.ResolveContent() != null) {
			result.Content = A_0.BuildContent();
		}
		result.Text = A_0.GetText();
		if (A_0.GetEntries() != null && A_0.GetText() != null) {
			ArrayCopier.Copy(A_0.GetEntries(), A_0.GetText().Length, A_0.BuildContent(), true);
			result.Items = A_0.GetEntries();
		}
		result.Owner = A_1;
		return result;
	}

#if MELLARIO_CELLSTYLE9_SHAPE // over SheetRow, the text store of the shape CellStyle9 (out, project file); called only by the out ShapeXmlWriter4.cs
	internal static ElementDescriptor Create(SheetRow A_0, Workbook3 A_1)
	{
		ElementDescriptor result = new ElementDescriptor();
		result.Kind = A_0.StartKind;
		result.Content = A_0.BuildTable();
		result.Text = A_0.Name;
		// Overlaps are resolved only when runs exist; Items may still be null.
		if (A_0.Runs != null) {
			A_0.ResolveOverlaps();
		}
		result.Items = A_0.Runs;
		result.Owner = A_1;
		result.Origin = A_0.Layout;
		return result;
	}
#endif

#if MELLARIO_CELLSTYLE9_SHAPE // over PageNode, a shape CellStyle9 subclass (out, project file); called only by the out ShapeXmlWriter4.cs
	internal static ElementDescriptor Create(PageNode A_0, Workbook3 A_1)
	{
		// Delegates to the attribute-set factory, then marks the result deferred when a formula is
		// present.
		ElementDescriptor result = Create(A_0.EnsureStore(), A_1);
		if (A_0.Formula() != null) {
			result.IsDeferred = true;
		}
		return result;
	}
#endif

	internal static ElementDescriptor Create(ShapeFormat2 A_0, Workbook3 A_1)
	{
		ElementDescriptor result = new ElementDescriptor();
		result.Kind = A_0.HorizontalAlignment();
		result.Border = A_0.Border();
		if (A_0.GetIndex() != -1) {
			result.Content = A_0.BuildContent();
		}
		result.Text = A_0.Text();
		result.Owner = A_1;
		return result;
	}
}
