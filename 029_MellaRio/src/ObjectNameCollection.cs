/*
 * Keeps an ordered list of NamedStyle entries for one WorkbookContext, together with a text value
 * and a base name for the collection itself. The text value is stored either as a recognised
 * FunctionCode2 or as the raw string, and Text converts a stored code back to its name so callers
 * get a string back. Entries are added through three Add methods that differ only in which flag
 * they clear before appending. FindEntry looks entries up by name, ignoring case. CreateByKind and
 * CreateByCategory build styles from the owning context through two factories and return them
 * without adding them to the list.
 */
using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// Marks Item as the type's default member, so languages that honour default members, such as
/// Visual Basic, can index the collection directly; C# code still calls Item explicitly.
/// </summary>
[DefaultMember("Item")]
internal class ObjectNameCollection : CollectionBase
{
	/// <summary>
	/// Owning workbook context; it is passed to every factory call in CreateByKind and
	/// CreateByCategory and is returned by Owner.
	/// </summary>
	private WorkbookContext context;
	/// <summary>
	/// Holds either a boxed FunctionCode2 or a plain string; SetText decides which, and Text reads
	/// it back by checking the runtime type.
	/// </summary>
	private object textValue;
	private string baseName;


	/// <summary>
	/// If the stored value is a code, its name comes from FunctionCodeConverter.GetName; otherwise
	/// the stored string is returned unchanged. Right after construction the value is SlidePreset,
	/// so a first call returns that code's name rather than an empty string.
	/// </summary>
	internal string Text()
	{
		if (textValue is FunctionCode2)
		{
			return FunctionCodeConverter.GetName((FunctionCode2)textValue);
		}
		return (string)textValue;
	}


	internal void SetText(string value)
	{
		// The string is parsed first. A result of Unknown or None means it is not a usable code,
		// so the original string is kept instead. For example, text that parses to Style3 is
		// stored as the enum value, and a later Text call returns GetName(Style3) rather than the
		// exact text passed in. Text that parses to Unknown or None is stored verbatim.
		FunctionCode2 code = FunctionCodeConverter.Parse(value);
		if (code != FunctionCode2.Unknown && code != FunctionCode2.None)
		{
			textValue = code;
		}
		else
		{
			textValue = value;
		}
	}


	internal string BaseName()
	{
		return baseName;
	}

	/// <summary>
	/// Stores the value without any check; a null is accepted, and BaseName will then return null.
	/// </summary>
	internal void SetBaseName(string value)
	{
		baseName = value;
	}


	internal WorkbookContext Owner()
	{
		return context;
	}

	/// <summary>
	/// Starts with SlidePreset as the text value and an empty base name. The owner is stored as
	/// given with no null check, and it is what the factory methods later receive.
	/// </summary>
	internal ObjectNameCollection(WorkbookContext owner)
	{
		textValue =  FunctionCode2.SlidePreset;
		baseName = "";
		context = owner;
	}


	/// <summary>
	/// Creates a NamedStyle with this collection and the name, switches it off through
	/// SetIsEnabled(false), and appends it. The returned index is Count - 1 read right after the
	/// append, so the first entry in an empty collection gets 0. There is no duplicate check:
	/// adding the same name twice yields two entries, and FindEntry then returns the earlier one.
	/// </summary>
	public int AddEntry(string name)
	{
		NamedStyle style = new NamedStyle(this, name);
		style.SetIsEnabled(false);
		InnerList.Add(style);
		return base.Count - 1;
	}


	/// <summary>
	/// Same as AddEntry, except that it clears the locked flag instead of the enabled flag; the
	/// enabled flag is left as the NamedStyle constructor set it.
	/// </summary>
	public int AddEntryLinked(string name)
	{
		NamedStyle style = new NamedStyle(this, name);
		style.SetIsLocked(false);
		InnerList.Add(style);
		return base.Count - 1;
	}


	/// <summary>
	/// Appends the entry with neither flag changed, so both keep whatever values the NamedStyle
	/// constructor gives them.
	/// </summary>
	internal int AddEntryPlain(string name)
	{
		NamedStyle style = new NamedStyle(this, name);
		InnerList.Add(style);
		return base.Count - 1;
	}


	/// <summary>
	/// The index is zero-based; a value outside 0 to Count - 1 makes the underlying ArrayList throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public NamedStyle Item(int index)
	{
		return (NamedStyle)InnerList[index];
	}


	/// <summary>
	/// Compares the upper-cased forms of both names, so a search for "header" finds an entry named
	/// "Header". The scan is linear and returns the first match in insertion order. It returns null
	/// when nothing matches or the collection is empty.
	/// </summary>
	public NamedStyle FindEntry(string name)
	{
		// A null name throws NullReferenceException here. ToUpper uses the current culture, so
		// whether two names match can depend on the thread's culture settings.
		name = name.ToUpper();
		
		for (int i = 0 ; i < InnerList.Count; i++)
		{
			NamedStyle style = (NamedStyle)InnerList[i];
			// Each stored name is upper-cased on every comparison, so the cost grows with both the
			// entry count and the name lengths.
			if (style.Name().ToUpper() == name)
			{
				return style;
			}
		}
		return null;
	}


	/// <summary>
	/// Maps a FunctionCode2 value to the matching AnimationPresetFactory builder and passes the
	/// owning context. The built style is returned to the caller and is not appended to this
	/// collection. The result does not depend on the text value stored through SetText.
	/// </summary>
	public NamedStyle CreateByKind(FunctionCode2 kind)
	{
		switch (kind)
		{
			case FunctionCode2.Style1:
				return AnimationPresetFactory.CreateNeutralPreset(context);
			case FunctionCode2.Style2:
				return AnimationPresetFactory.CreateAccent1Preset(context);
			case FunctionCode2.Style3:
				return AnimationPresetFactory.CreateAccent2Preset(context);
			case FunctionCode2.Style4:
				return AnimationPresetFactory.CreateAccent3Preset(context);
			case FunctionCode2.Style5:
				return AnimationPresetFactory.CreateAccent4Preset(context);
			case FunctionCode2.Style6:
				return AnimationPresetFactory.CreateAccent5Preset(context);
			case FunctionCode2.Style7:
				return AnimationPresetFactory.CreateAccent6Preset(context);
			case FunctionCode2.Style8:
				return AnimationPresetFactory.CreateNeutralBorderedPreset(context);
			case FunctionCode2.Style9:
				return AnimationPresetFactory.CreateAccent1BorderedPreset(context);
			case FunctionCode2.StyleSet1:
				return AnimationPresetFactory.BuildStyleSet1(context);
			case FunctionCode2.StyleSet2:
				return AnimationPresetFactory.BuildStyleSet2(context);
			case FunctionCode2.StyleSet3:
				return AnimationPresetFactory.BuildStyleSet3(context);
			case FunctionCode2.StyleSet4:
				return AnimationPresetFactory.BuildStyleSet4(context);
			case FunctionCode2.StyleSet5:
				return AnimationPresetFactory.BuildStyleSet5(context);
			case FunctionCode2.StyleSet6:
				return AnimationPresetFactory.BuildStyleSet6(context);
			case FunctionCode2.StyleSet7:
				return AnimationPresetFactory.BuildStyleSet7(context);
			case FunctionCode2.StyleSet8:
				return AnimationPresetFactory.BuildStyleSet8(context);
			case FunctionCode2.Layout1:
				return AnimationPresetFactory.CreateLayout1(context);
			case FunctionCode2.Layout2:
				return AnimationPresetFactory.CreateLayout2(context);
			case FunctionCode2.Layout3:
				return AnimationPresetFactory.CreateLayout3(context);
			case FunctionCode2.Layout4:
				return AnimationPresetFactory.CreateLayout4(context);
			case FunctionCode2.Layout5:
				return AnimationPresetFactory.CreateLayout5(context);
			case FunctionCode2.Layout6:
				return AnimationPresetFactory.CreateLayout6(context);
			case FunctionCode2.Layout7:
				return AnimationPresetFactory.CreateLayout7(context);
			case FunctionCode2.Layout8:
				return AnimationPresetFactory.CreateLayout8(context);
			case FunctionCode2.SpinPreset:
				return AnimationPresetFactory.CreateSpinPreset(context);
			case FunctionCode2.ZoomPreset:
				return AnimationPresetFactory.CreateZoomPreset(context);
			case FunctionCode2.FadePreset:
				return AnimationPresetFactory.CreateFadePreset(context);
			case FunctionCode2.WipePreset:
				return AnimationPresetFactory.CreateWipePreset(context);
			case FunctionCode2.SlidePreset:
				return AnimationPresetFactory.CreateSlidePreset(context);
			case FunctionCode2.BouncePreset:
				return AnimationPresetFactory.CreateBouncePreset(context);
			case FunctionCode2.PulsePreset:
				return AnimationPresetFactory.CreatePulsePreset(context);
			case FunctionCode2.GrowPreset:
				return AnimationPresetFactory.CreateGrowPreset(context);
			case FunctionCode2.ChartTemplate19A:
				return AnimationPresetFactory.BuildChartTemplate19A(context);
			case FunctionCode2.ChartTemplate0:
				return AnimationPresetFactory.BuildChartTemplate0(context);
			case FunctionCode2.ChartTemplate5:
				return AnimationPresetFactory.BuildChartTemplate5(context);
			case FunctionCode2.ChartTemplate1:
				return AnimationPresetFactory.BuildChartTemplate1(context);
			case FunctionCode2.ChartTemplate19B:
				return AnimationPresetFactory.BuildChartTemplate19B(context);
			case FunctionCode2.ChartTemplate2:
				return AnimationPresetFactory.BuildChartTemplate2(context);
			case FunctionCode2.ChartTemplate18:
				return AnimationPresetFactory.BuildChartTemplate18(context);
			case FunctionCode2.ChartTemplate1B:
				return AnimationPresetFactory.BuildChartTemplate1B(context);
			case FunctionCode2.TemplateStyle1:
				return AnimationPresetFactory.CreateBackgroundStyle(context);
			case FunctionCode2.ChartTemplate9:
				return AnimationPresetFactory.BuildChartTemplate9(context);
			case FunctionCode2.TemplateStyle2:
				return AnimationPresetFactory.CreateAccent1Style(context);
			case FunctionCode2.TemplateStyle3:
				return AnimationPresetFactory.CreateAccent2Style(context);
			case FunctionCode2.TemplateStyle4:
				return AnimationPresetFactory.CreateAccent3Style(context);
			case FunctionCode2.TemplateStyle5:
				return AnimationPresetFactory.CreateAccent4Style(context);
			case FunctionCode2.TemplateStyle6:
				return AnimationPresetFactory.CreateAccent5Style(context);
			case FunctionCode2.TemplateStyle7:
				return AnimationPresetFactory.CreateAccent6Style(context);
			case FunctionCode2.TemplateStyle8:
				return AnimationPresetFactory.CreateTextStyle(context);
			case FunctionCode2.PresetOne:
				return AnimationPresetFactory.BuildPresetOne(context);
			case FunctionCode2.PresetTwo:
				return AnimationPresetFactory.BuildPresetTwo(context);
			case FunctionCode2.PresetThree:
				return AnimationPresetFactory.BuildPresetThree(context);
			case FunctionCode2.PresetFour:
				return AnimationPresetFactory.BuildPresetFour(context);
			case FunctionCode2.PresetFive:
				return AnimationPresetFactory.BuildPresetFive(context);
			case FunctionCode2.PresetSix:
				return AnimationPresetFactory.BuildPresetSix(context);
			case FunctionCode2.PresetSeven:
				return AnimationPresetFactory.BuildPresetSeven(context);
			case FunctionCode2.PresetEight:
				return AnimationPresetFactory.BuildPresetEight(context);
			case FunctionCode2.PresetNine:
				return AnimationPresetFactory.BuildPresetNine(context);
			case FunctionCode2.DefaultStyles:
				return AnimationPresetFactory.BuildDefaultStyles(context);
		}
		// Any kind without a case, including Unknown and None, reaches this line and yields null,
		// so callers need to check the result before using it.
		return null;
	}


	/// <summary>
	/// Follows the same pattern as CreateByKind, but switches on CellKind3 and uses
	/// ChartStyleFactory; the built style is returned without being added to the list.
	/// </summary>
	internal NamedStyle CreateByCategory(CellKind3 category)
	{
		switch (category)
		{
			case CellKind3.BlackBorderSet:
				return ChartStyleFactory.BuildBlackBorderSet(context);
			case CellKind3.StylePresetThree:
				return ChartStyleFactory.BuildStylePresetThree(context);
			case CellKind3.ChartStyle1:
				return ChartStyleFactory.CreateChartStyle1(context);
			case CellKind3.ExtendedShapeSetStyle5:
				return ChartStyleFactory.BuildExtendedShapeSetStyle5(context);
			case CellKind3.ExtendedShapeSetStyle6:
				return ChartStyleFactory.BuildExtendedShapeSetStyle6(context);
			case CellKind3.SeriesSetA:
				return ChartStyleFactory.BuildSeriesSetA(context);
			case CellKind3.SeriesSetB:
				return ChartStyleFactory.BuildSeriesSetB(context);
			case CellKind3.SeriesSetC:
				return ChartStyleFactory.BuildSeriesSetC(context);
			case CellKind3.SeriesSetD:
				return ChartStyleFactory.BuildSeriesSetD(context);
			case CellKind3.BaseStyle:
				return ChartStyleFactory.CreateBaseStyle(context);
			case CellKind3.StylePresetFour:
				return ChartStyleFactory.BuildStylePresetFour(context);
			case CellKind3.VariantSix:
				return ChartStyleFactory.CreateVariantSix(context);
			case CellKind3.VariantSeven:
				return ChartStyleFactory.CreateVariantSeven(context);
			case CellKind3.VariantEight:
				return ChartStyleFactory.CreateVariantEight(context);
			case CellKind3.VariantNine:
				return ChartStyleFactory.CreateVariantNine(context);
			case CellKind3.EffectSequence15:
				return ChartStyleFactory.BuildEffectSequence15(context);
			case CellKind3.EffectSequence5:
				return ChartStyleFactory.BuildEffectSequence5(context);
			case CellKind3.EffectSequence3:
				return ChartStyleFactory.BuildEffectSequence3(context);
			case CellKind3.EffectSequence4:
				return ChartStyleFactory.BuildEffectSequence4(context);
			case CellKind3.EffectSequence10:
				return ChartStyleFactory.BuildEffectSequence10(context);
			case CellKind3.ChartStyle2:
				return ChartStyleFactory.CreateChartStyle2(context);
			case CellKind3.ChartStyle3:
				return ChartStyleFactory.CreateChartStyle3(context);
			case CellKind3.ChartStyle4:
				return ChartStyleFactory.CreateChartStyle4(context);
			case CellKind3.ChartStyle5:
				return ChartStyleFactory.CreateChartStyle5(context);
			case CellKind3.ChartStyle6:
				return ChartStyleFactory.CreateChartStyle6(context);
			case CellKind3.ShapeSetStyle6:
				return ChartStyleFactory.BuildShapeSetStyle6(context);
			case CellKind3.ShapeSetStyle7:
				return ChartStyleFactory.BuildShapeSetStyle7(context);
			case CellKind3.ShapeSetStyle8:
				return ChartStyleFactory.BuildShapeSetStyle8(context);
			case CellKind3.ShapeSetStyle9:
				return ChartStyleFactory.BuildShapeSetStyle9(context);
			case CellKind3.AlternateStyle:
				return ChartStyleFactory.CreateAlternateStyle(context);
			case CellKind3.BarChartTemplate:
				return ChartStyleFactory.CreateBarChartTemplate(context);
			case CellKind3.SixthStyle:
				return ChartStyleFactory.CreateSixthStyle(context);
			case CellKind3.StyleSetVariant4:
				return ChartStyleFactory.BuildStyleSetVariant4(context);
			case CellKind3.StyleSetVariant12:
				return ChartStyleFactory.BuildStyleSetVariant12(context);
			case CellKind3.StyleSetVariant9:
				return ChartStyleFactory.BuildStyleSetVariant9(context);
			case CellKind3.StyleSetVariant0:
				return ChartStyleFactory.BuildStyleSetVariant0(context);
			case CellKind3.PrimaryTemplate:
				return ChartStyleFactory.BuildPrimaryTemplate(context);
			case CellKind3.AlternateTemplate:
				return ChartStyleFactory.BuildAlternateTemplate(context);
			case CellKind3.MutedStyle:
				return ChartStyleFactory.CreateMutedStyle(context);
			case CellKind3.AccentStyle:
				return ChartStyleFactory.CreateAccentStyle(context);
			case CellKind3.LightTableStyle:
				return ChartStyleFactory.BuildLightTableStyle(context);
			case CellKind3.MediumTableStyle:
				return ChartStyleFactory.BuildMediumTableStyle(context);
			case CellKind3.DarkTableStyle:
				return ChartStyleFactory.BuildDarkTableStyle(context);
			case CellKind3.AccentTableStyle:
				return ChartStyleFactory.BuildAccentTableStyle(context);
			case CellKind3.DefaultStyleSet:
				return ChartStyleFactory.CreateDefaultStyleSet(context);
			case CellKind3.StyleSetVariant3:
				return ChartStyleFactory.CreateStyleSetVariant3(context);
			case CellKind3.StyleSetVariant18:
				return ChartStyleFactory.CreateStyleSetVariant18(context);
			case CellKind3.StyleSetVariant6:
				return ChartStyleFactory.CreateStyleSetVariant6(context);
			case CellKind3.PieChartTemplate:
				return ChartStyleFactory.CreatePieChartTemplate(context);
			case CellKind3.StackedBarTemplate:
				return ChartStyleFactory.CreateStackedBarTemplate(context);
			case CellKind3.LineChartTemplate:
				return ChartStyleFactory.CreateLineChartTemplate(context);
			case CellKind3.AreaChartTemplate:
				return ChartStyleFactory.CreateAreaChartTemplate(context);
			case CellKind3.FirstStyle:
				return ChartStyleFactory.CreateFirstStyle(context);
			case CellKind3.SecondStyle:
				return ChartStyleFactory.CreateSecondStyle(context);
			case CellKind3.ThirdStyle:
				return ChartStyleFactory.CreateThirdStyle(context);
			case CellKind3.FourthStyle:
				return ChartStyleFactory.CreateFourthStyle(context);
			case CellKind3.FifthStyle:
				return ChartStyleFactory.CreateFifthStyle(context);
			case CellKind3.SeriesOne:
				return ChartStyleFactory.BuildSeriesOne(context);
			case CellKind3.ChartTemplate9:
				return ChartStyleFactory.BuildChartTemplate9(context);
			case CellKind3.PresetTwo:
				return ChartStyleFactory.BuildPresetTwo(context);
			case CellKind3.PresetThree:
				return ChartStyleFactory.BuildPresetThree(context);
			case CellKind3.PresetFour:
				return ChartStyleFactory.BuildPresetFour(context);
			case CellKind3.PresetFive:
				return ChartStyleFactory.BuildPresetFive(context);
			case CellKind3.PresetSix:
				return ChartStyleFactory.BuildPresetSix(context);
			case CellKind3.StylePresetOne:
				return ChartStyleFactory.BuildStylePresetOne(context);
			case CellKind3.StylePresetTwo:
				return ChartStyleFactory.BuildStylePresetTwo(context);
			case CellKind3.SeriesTwo:
				return ChartStyleFactory.BuildSeriesTwo(context);
			case CellKind3.SeriesThree:
				return ChartStyleFactory.BuildSeriesThree(context);
			case CellKind3.TableStyle1:
				return ChartStyleFactory.BuildTableStyle1(context);
			case CellKind3.TableStyle2:
				return ChartStyleFactory.BuildTableStyle2(context);
			case CellKind3.TableStyle3:
				return ChartStyleFactory.BuildTableStyle3(context);
			case CellKind3.TableStyle4:
				return ChartStyleFactory.BuildTableStyle4(context);
			case CellKind3.ChartTemplate6:
				return ChartStyleFactory.BuildChartTemplate6(context);
			case CellKind3.ChartTemplate8:
				return ChartStyleFactory.BuildChartTemplate8(context);
			case CellKind3.ChartTemplate16:
				return ChartStyleFactory.BuildChartTemplate16(context);
			case CellKind3.ChartTemplate0:
				return ChartStyleFactory.BuildChartTemplate0(context);
			case CellKind3.ChartTemplate1:
				return ChartStyleFactory.BuildChartTemplate1(context);
			case CellKind3.LayoutPresetOne:
				return ChartStyleFactory.CreateLayoutPresetOne(context);
			case CellKind3.LayoutPresetTwo:
				return ChartStyleFactory.CreateLayoutPresetTwo(context);
			case CellKind3.LayoutPresetThree:
				return ChartStyleFactory.CreateLayoutPresetThree(context);
			case CellKind3.LayoutPresetFour:
				return ChartStyleFactory.CreateLayoutPresetFour(context);
			case CellKind3.LayoutPresetFive:
				return ChartStyleFactory.CreateLayoutPresetFive(context);
			case CellKind3.LayoutPresetSix:
				return ChartStyleFactory.CreateLayoutPresetSix(context);
			case CellKind3.LayoutPresetSeven:
				return ChartStyleFactory.CreateLayoutPresetSeven(context);
			case CellKind3.PresetOne:
				return ChartStyleFactory.BuildPresetOne(context);
			}
			// Categories without a case fall through to here and yield null.
			return null;
	}
}
