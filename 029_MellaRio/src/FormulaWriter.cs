using System;
using System.Runtime.CompilerServices;

using System.Text;

internal partial class FormulaWriter
{

	internal int SortIndex = -1;

	/// <summary>
	/// getter
	/// </summary>
	/// <returns>ItemKind</returns>
	[SpecialName]
	public ItemKind HorizontalAlign()
	{
		return this.horizontalAlign;
	}
	/// <summary>
	/// setter
	/// </summary>
	/// <param name="A_0">ItemKind
	/// </param>
	[SpecialName]
	public void HorizontalAlign(ItemKind A_0)
	{
		this.horizontalAlign = A_0;
		this.ShowHeader = false;
	}

	internal bool IsDirty;

	/// <summary>
	/// getter
	/// </summary>
	/// <returns>ItemKind</returns>
	[SpecialName]
	public ItemKind VerticalAlign()
	{
		return this.verticalAlign;
	}
	/// <summary>
	/// setter
	/// </summary>
	/// <param name="A_0">ItemKind
	/// </param>
	[SpecialName]
	public void VerticalAlign(ItemKind A_0)
	{
		this.verticalAlign = A_0;
		this.ShowFooter = false;
	}

	internal LockMode Fallback = LockMode.Default;

	internal CellStyle8 CurrentFormatting;

	internal bool IsComplete;

	internal System.Collections.ArrayList Entries;

	internal string Prefix;

	internal string Label;

	private ItemKind horizontalAlign = ItemKind.General;
	private ItemKind verticalAlign = ItemKind.Bottom;

	internal bool ShowHeader = true;
	internal bool ShowFooter = true;
	/// <param name="A_0">string</param>
	/// <param name="A_1">string</param>
	internal void ParseBracedText(string A_0, string A_1)
	{
		this.Label = A_0;
		if (A_1 != null)
		{
			if (A_1.Length > 0 && A_1[0] == '{')
			{ 
				A_1 = A_1.Substring(1);
			}
			int num = A_1.Length;
			if (num > 0 && A_1[num - 1] == '}')
			{
				A_1 = A_1.Substring(0, num - 1);
			}
			this.ResetEntries(A_1);
		}
	}
	/// <returns>string</returns>
	[SpecialName]
	internal string JoinedText()
	{
		if (Entries != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < Entries.Count; i++)
			{
				ValidationPrompt entry = (ValidationPrompt)Entries[i];
				if (entry.Message != null)
				{
					stringBuilder.Append(entry.Message);
				}
			}
			return stringBuilder.ToString();
		}
		return null;
	}
	/// <param name="A_0">string</param>
	[SpecialName]
	internal void ResetEntries(string A_0)
	{
		if (A_0 == null)
		{ 
			return;
		}
		ValidationPrompt spr = new ValidationPrompt();
		spr.Message = A_0;
		this.Entries = new System.Collections.ArrayList();
		this.Entries.Add(spr);
	}
	/// <param name="A_0">SheetContext</param>
	/// <param name="A_1">bool</param>
	internal void ApplyScaledValue(SheetContext A_0, bool A_1)
	{
		double num;
		if (A_0 == null)
		{
			return;
		}
		CellStyle8 attributes = A_0.Reference.Target;
		if (attributes != null)
		{
			if (A_1)
			{
				num = 1.2;
			}
			else
			{
				num = 1.0;
			}

			this.CurrentFormatting.CopyFrom(attributes, num);
		}
	}
	/// <param name="A_0">CellStyle8</param>
	/// <param name="A_1">TextBlock2</param>
	/// <param name="A_2">WorkbookContext</param>
	/// <param name="A_3">bool</param>
	internal void WriteRuns(CellStyle8 A_0, TextBlock2 A_1, WorkbookContext A_2, bool A_3)
	{
		if (this.CurrentFormatting != null)
		{
			this.ApplyScaledValue(A_1.GetEnvironment(), A_3);
		}
		else
		{
			this.CurrentFormatting = A_0;
		}
		if (this.SortIndex != -1)
		{
			A_1.SetRotation(this.SortIndex);
		}
#if MELLARIO_UNSETTLED_TEXT_ROTATIONBASE // .xlsx load path (chart text): what TextBlock2.RotationBase is (the object whose presence steps the rotation down) is held nowhere
		else if (A_1.RotationBase != null)
		{
			A_1.SetRotation(A_1.GetRotation() - 1);
		}
#endif
		if (!this.ShowHeader)
		{
			A_1.SetTrailingStyle(this.HorizontalAlign());
		}
		if (!this.ShowFooter)
		{
			A_1.SetLeadingStyle(this.VerticalAlign());
		}
		if (this.Entries != null && this.Entries.Count > 0)
		{
			if (this.Entries.Count == 1)
			{
				ValidationPrompt firstEntry = (ValidationPrompt)this.Entries[0];
				CellStyle8 spr = firstEntry.Rule;
				if (spr != null)
				{
					spr.CopyFrom(this.CurrentFormatting, 1.0);
				}
				else
				{
					spr = this.CurrentFormatting;
				}
				FontInfo2 display = A_1.BuildDisplay();
				if (spr != null)
				{
					spr.ExportState(display);
				}
				A_1.AssignText(firstEntry.Message);
			}
			else
			{
				A_1.SetCharacterRuns(new System.Collections.ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int j = 0; j < this.Entries.Count; j++)
				{
					ValidationPrompt entry = (ValidationPrompt)this.Entries[j];
					if (entry.Message == null)
					{
						continue;
					}
					int length = entry.Message.Length;
					CellReference reference = new CellReference(position, length, A_2, true);
					CellStyle8 style = entry.Rule;
					if (style != null)
					{
						entry.Rule.CopyFrom(this.CurrentFormatting, 1.0);
					}
					else
					{
						style = this.CurrentFormatting;
					}
					FontInfo2 font = new FontInfo2(A_2, null, true);
					TextBlock2.ApplyTextStyle(A_1.GetEnvironment(), font, A_3);
					if (style != null)
					{
						style.ExportTo(font);
					}
					reference.Target(font);
					position += length;
					stringBuilder.Append(entry.Message);
					A_1.GetCharacterRuns().Add(reference);
				}
				A_1.AssignText(stringBuilder.ToString());
			}
		}
		if (this.Label != null)
		{
			A_1.SetFormulaText(this.Label);
		}
		A_1.SetAppearance(this.Fallback);
	}

	/// <param name="A_0">TextBlock2</param>
	/// <param name="A_1">WorkbookContext</param>
	/// <param name="A_2">bool</param>
	internal void WriteCells(TextBlock2 A_0, WorkbookContext A_1, bool A_2)
	{
		if (this.CurrentFormatting == null)
		{
			this.CurrentFormatting = new CellStyle8();
		}
		this.ApplyScaledValue(A_0.GetEnvironment(), A_2);
		if (A_2 && !this.CurrentFormatting.changeTracker.HasFlag(ChangeFlag.WidthUnits))
		{
			this.CurrentFormatting.WidthUnits = 360;
		}
		if (!this.CurrentFormatting.changeTracker.HasFlag(ChangeFlag.Italic))
		{
			this.CurrentFormatting.Italic = true;
		}
		if (A_0.ResolveDisplay() != null)
		{
			this.CurrentFormatting.ExportTo(A_0.BuildDisplay());
		}
		else
		{
			A_0.SetIndex(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_1));
		}
		if (this.SortIndex != -1)
		{
			A_0.SetRotation(this.SortIndex);
		}
		if (!this.ShowHeader)
		{
			A_0.SetTrailingStyle(this.HorizontalAlign());
		}
		if (!this.ShowFooter)
		{
			A_0.SetLeadingStyle(this.VerticalAlign());
		}
		if (this.Entries != null && this.Entries.Count > 0)
		{
			if (this.Entries.Count == 1)
			{
				ValidationPrompt firstEntry = (ValidationPrompt)this.Entries[0];
				CellStyle8 spr = firstEntry.Rule;
				if (spr == null)
				{
					spr = this.CurrentFormatting;
				}
				if (spr != null)
				{
					spr.ExportTo(A_0.BuildDisplay());
				}
				A_0.AssignText(firstEntry.Message);
			}
			else
			{
				A_0.SetCharacterRuns(new System.Collections.ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int i = 0; i < this.Entries.Count; i++)
				{
					ValidationPrompt entry = (ValidationPrompt)this.Entries[i];
					if (entry.Message == null)
					{
						continue;
					}
					int length = entry.Message.Length;
					CellReference reference = new CellReference(position, length, A_1, true);
					if (entry.Rule == null)
					{
						this.CurrentFormatting.ExportTo(reference.Target());
					}
					else
					{
						entry.Rule.CopyFrom(this.CurrentFormatting, 1.0);
						FontInfo2 font = new FontInfo2(A_1, null, true);
						entry.Rule.ExportTo(font);
						reference.Target(font);
					}
					position += length;
					stringBuilder.Append(entry.Message);
					A_0.GetCharacterRuns().Add(reference);
				}
				A_0.AssignText(stringBuilder.ToString());
			}
		}
		if (this.Label != null)
		{
			A_0.SetFormulaText(this.Label);
		}
		A_0.SetAppearance(this.Fallback);
	}
	/// <param name="A_0">CellFormat3</param>
	/// <param name="A_1">WorkbookContext</param>
	internal void WriteSegments(CellFormat3 A_0, WorkbookContext A_1)
	{
		if (this.Label != null && this.Label != "")
		{
			A_0.Payload(this.Label);
		}
		if (this.CurrentFormatting == null)
		{
			if (A_0.Owner3() is TabState)
			{
				if (this.Entries == null)
				{
					return;
				}
				if (this.Entries.Count == 1)
				{
					ValidationPrompt firstEntry = (ValidationPrompt)this.Entries[0];
					if (firstEntry.Message == null)
					{
						return;
					}
					A_0.Text2(firstEntry.Message);
					A_0.Visible(false);
					CellStyle8 spr = firstEntry.Rule;
					if (spr == null)
					{
						return;
					}
					if (A_0.ResolveDisplay() == null)
					{
						A_0.SetIndex(EnumTextConverter2.AddNewEntry(spr, A_1));
						return;
					}
					spr.ExportTo(A_0.BuildDisplay());
					return;
				}
				A_0.Children(new System.Collections.ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int i = 0; i < this.Entries.Count; i++)
				{
					ValidationPrompt token = (ValidationPrompt)this.Entries[i];
					if (token.Message == null)
					{
						continue;
					}
					int length = token.Message.Length;
					CellReference item = new CellReference(position, length, A_1, true);
					if (token.Rule != null)
					{
						FontInfo2 item2 = new FontInfo2(A_1, null, true);
						token.Rule.ExportTo(item2);
						item.Target(item2);
					}
					position += length;
					stringBuilder.Append(token.Message);
					A_0.Children().Add(item);
				}
				if (stringBuilder.Length > 0)
				{
					A_0.Visible(false);
				}
				A_0.Text2(stringBuilder.ToString());
				return;
			}
			this.CurrentFormatting = new CellStyle8();
		}
		this.ApplyScaledValue(A_0.GetEnvironment(), false);
		if (this.SortIndex != -1)
		{
			A_0.SetIndexChecked(this.SortIndex);
		}
		if (!this.ShowHeader)
		{
			A_0.VerticalAlignment(this.HorizontalAlign());
		}
		if (!this.ShowFooter)
		{
			A_0.Alignment(this.VerticalAlign());
		}
		if (this.Entries == null)
		{
			if (A_0.ResolveDisplay() == null)
			{
				A_0.SetIndex(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_1));
			}
			else
			{
				this.CurrentFormatting.ExportTo(A_0.BuildDisplay());
			}
		}
		else if (this.Entries.Count == 1)
		{
			ValidationPrompt firstEntry = (ValidationPrompt)this.Entries[0];
			if (firstEntry.Message != null)
			{
				A_0.Text2(firstEntry.Message);
				CellStyle8 spr = firstEntry.Rule;
				if (firstEntry.Rule == null)
				{
					spr = this.CurrentFormatting;
				}
				if (spr != null)
				{
					if (A_0.ResolveDisplay() == null)
					{
						A_0.SetIndex(EnumTextConverter2.AddNewEntry(spr, A_1));
					}
					else
					{
						spr.ExportTo(A_0.BuildDisplay());
					}
				}
			}
		}
		else
		{
			if (A_0.ResolveDisplay() == null)
			{
				A_0.SetIndex(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_1));
			}
			else
			{
				this.CurrentFormatting.ExportTo(A_0.BuildDisplay());
			}
			A_0.Children(new System.Collections.ArrayList());
			StringBuilder stringBuilder = new StringBuilder();
			int position = 0;
			for (int i = 0; i < this.Entries.Count; i++)
			{
				ValidationPrompt token = (ValidationPrompt)this.Entries[i];
				if (token.Message == null)
				{
					continue;
				}
				int length = token.Message.Length;
				CellReference item = new CellReference(position, length, A_1, true);
				if (token.Rule == null)
				{
					this.CurrentFormatting.ExportTo(item.Target());
				}
				else
				{
					token.Rule.CopyFrom(this.CurrentFormatting, 1.0);
					FontInfo2 item2 = new FontInfo2(A_1, null, true);
					token.Rule.ExportTo(item2);
					item.Target(item2);
				}
				position += length;
				stringBuilder.Append(token.Message);
				A_0.Children().Add(item);
			}
			A_0.Text2(stringBuilder.ToString());
		}
		A_0.Style(this.Fallback);
	}
	/// <param name="A_0">CellEditor</param>
	/// <param name="A_1">SheetContext</param>
	/// <param name="A_2">WorkbookContext</param>
	internal void WriteHeader(CellEditor A_0, SheetContext A_1, WorkbookContext A_2)
	{
		if (this.SortIndex != -1)
		{
			A_0.SetRotation(this.SortIndex);
		}
		if (this.CurrentFormatting != null)
		{
			this.ApplyScaledValue(A_1, false);
			A_0.SetSelectedIndex(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_2));
		}
		A_0.SetLockMode(this.Fallback);
	}

	/// <param name="A_0">RangeSegmenter</param>
	/// <param name="A_1">WorkbookContext</param>
	internal void WriteFormula(RangeSegmenter A_0, WorkbookContext A_1)
	{
		A_0.Kind(this.VerticalAlign());
		if (this.CurrentFormatting != null)
		{
			A_0.Span(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_1));
		}
		if (this.Entries != null)
		{
			if (A_0.Segments() == null)
			{
				A_0.Segments(new System.Collections.ArrayList());
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 0;
			if (A_0.Text() != null)
			{
				num = A_0.Text().Length;
			}
			for (int i = 0; i < this.Entries.Count; i++)
			{
				ValidationPrompt token = (ValidationPrompt)this.Entries[i];
				if (token.Message == null)
				{
					continue;
				}
				int num2 = token.Message.Length;
				CellReference item = new CellReference(num, num2, A_1, true);
				FontInfo2 font = null;
				CellStyle8 spr = token.Rule;
				if (token.Rule == null)
				{
					if (this.CurrentFormatting != null)
					{
						this.CurrentFormatting.ExportTo(item.Target());
					}
				}
				else
				{
					Workbook2 workbook = A_1.GetWorkbook();
					if (string.IsNullOrEmpty(spr.Value) && (!string.IsNullOrEmpty(spr.Title) || !string.IsNullOrEmpty(spr.Notes) || !string.IsNullOrEmpty(spr.Subtitle)))
					{
						if (workbook.Document().ActiveFormat() == 0)
						{
							string text = workbook.Locale.FontNames.GetLocaleNameWithSpec(token.Rule.Comment, token.Rule.Tag, spr);
							if (text != null)
							{
								token.Rule.Value = text;
							}
						}
						else
						{
							string text2 = workbook.Locale.FontNames.GetLanguageNameWithFallback(workbook.Document().ActiveFormat(), spr);
							if (text2 != null)
							{
								token.Rule.Value = text2;
							}
						}
					}
					else if (token.Rule.Value == null && A_0.Range().StyleName != null)
					{
						if (workbook.Document().ActiveFormat() == 0)
						{
							bool flag = true;
							if (A_0.Range().StyleName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
							{
								flag = false;
							}
							string text3 = workbook.Locale.FontNames.GetLocaleName(token.Rule.Comment, token.Rule.Tag, flag);
							if (text3 != null)
							{
								token.Rule.Value = text3;
							}
						}
						else
						{
							bool flag2 = true;
							if (A_0.Range().StyleName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
							{
								flag2 = false;
							}
							string text4 = workbook.Locale.FontNames.GetLanguageName(workbook.Document().ActiveFormat(), flag2);
							if (text4 != null)
							{
								token.Rule.Value = text4;
							}
						}
					}
					if (token.Rule.Border != null && token.Rule.Border.IsSystem())
					{
						token.Rule.Border = A_0.Range().formatData;
					}
					token.Rule.CopyFrom(this.CurrentFormatting, 1.0);
					font = new FontInfo2(A_1, null, true);
					token.Rule.ExportTo(font);
					item.Target(font);
				}
				num += num2;
				stringBuilder.Append(token.Message);
				A_0.Segments().Add(item);
				if (this.CurrentFormatting == null && i == 0 && font != null)
				{
					A_0.Span(EnumTextConverter2.AppendEntry(font, A_1));
				}
			}
			if (A_0.Text() == null)
			{
				A_0.UpdateText(stringBuilder.ToString());
			}
			else
			{
				A_0.UpdateText(A_0.Text() + stringBuilder.ToString());
			}
		}
		if (this.Prefix != null)
		{
			A_0.EnsureStyles().SetValue(ContentKind.Prefix, this.Prefix);
		}
	}

	/// <param name="A_0">ChartLabel</param>
	/// <param name="A_1">WorkbookContext</param>
	internal void WriteText(ChartLabel A_0, WorkbookContext A_1)
	{
		if (this.Label != null)
		{
			A_0.Refresh(this.Label);
		}
		if (this.CurrentFormatting == null)
		{
			this.CurrentFormatting = new CellStyle8();
		}
		this.ApplyScaledValue(A_0.GetEnvironment(), false);
		if (this.SortIndex != -1)
		{
			A_0.Rotation2 = this.SortIndex;
		}
		if (!this.ShowHeader)
		{
			A_0.LegendPosition(this.HorizontalAlign());
		}
		if (!this.ShowFooter)
		{
			A_0.LabelPosition(this.VerticalAlign());
		}
		if (this.Entries != null)
		{
			ValidationPrompt firstEntry = (ValidationPrompt)this.Entries[0];
			if (firstEntry.Message != null)
			{
				A_0.Text(firstEntry.Message);
				CellStyle8 spr = firstEntry.Rule;
				if (firstEntry.Rule == null)
				{
					spr = this.CurrentFormatting;
				}
				if (spr != null)
				{
					if (A_0.ResolveDisplay() == null)
					{
						A_0.SetIndex(EnumTextConverter2.AddNewEntry(spr, A_1));
					}
					else
					{
						spr.ExportTo(A_0.BuildDisplay());
					}
				}
			}
		}
		else if (A_0.ResolveDisplay() == null)
		{
			A_0.SetIndex(EnumTextConverter2.AddNewEntry(this.CurrentFormatting, A_1));
		}
		else
		{
			this.CurrentFormatting.ExportTo(A_0.BuildDisplay());
		}
		A_0.Format(this.Fallback);
	}
}
