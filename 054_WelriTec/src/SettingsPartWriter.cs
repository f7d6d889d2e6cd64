using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SettingsPartWriter
{
	private SettingsPartWriter()
	{
	}

	internal static void WriteDocument(WordMlWriter host)
	{
		const int key = 18;
		Document document = ((IWriterContext)host).ᜀ();
		SettingsModel settings = document.Settings;
		Utf8RtfWriter writer = ((IWriterContext)host).ᜁ();
		writer.ᜊ(BookmarkStart.b("", key));
		writer.WriteText(BookmarkStart.b("", key), EnumNameMapper2.FormatDocumentViewType(document.ViewSetup.DocumentViewType));
		WriteZoom(document.ViewSetup, writer);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.RemovePersonalInformation);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), document.ViewSetup.DoNotDisplayPageBoundaries);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), document.ViewSetup.DisplayBackgroundShape);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.PrintFormData);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.EmbedTrueTypeFonts);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.SubsetFonts);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.SaveFormData);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.MirrorMargins);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.AlignBordersAndEdges);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.BordersDoNotSurroundHeader);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.BordersDoNotSurroundFooter);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.GutterAtTop);
#if WELRITEC_UNSETTLED_SETTINGSFLAGS // its first value SettingsModel.ᜤ held nowhere (twins SettingsWriter.2:113 ᜤ, DocumentSettingsWriter:123 dno, none readable); the optional element is not written
		WriteFormattedPair(settings, writer);
#endif
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), document.ViewSetup.FormsDesign);
#if WELRITEC_UNSETTLED_SETTINGSFLAGS // SettingsModel.ᜦ held nowhere; twins SettingsWriter.2:32 ᜦ, DocumentSettingsWriter:37 dnq, none readable; a flag written only when set
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.ᜦ);
#endif
		writer.WriteText(BookmarkStart.b("", key), EnumNameMapper2.FormatBreakKind(settings.AutoFormatType));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.TrackRevisions);
		WriteProtection(document, writer);
		writer.WriteValue(BookmarkStart.b("", key), document.Settings.DefaultTabStop);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.AutoHyphenation);
		writer.WritePositiveInt(BookmarkStart.b("", key), settings.ConsecutiveHyphenLimit);
		writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.HyphenationZone, 360);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotHyphenateCaps);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.FacingPages);
		writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridHorizontalSpacing, 180);
		writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridVerticalSpacing, 180);
		writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridHorizontalEvery, 1);
		writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridVerticalEvery, 1);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !settings.GridFollowsMargins);
		if (!settings.GridFollowsMargins)
		{
			writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridOriginX, 1800);
			writer.WriteIntIfDifferent(BookmarkStart.b("", key), settings.GridOriginY, 1440);
		}
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotShadeFormData);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.KerningPunctuation);
		writer.WriteText(BookmarkStart.b("", key), EnumNameMapper2.FormatCharacterSpacing(settings.CharacterSpacingControl));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.TwoLinesInOne);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.UseKinsokuLevel);
#if WELRITEC_UNSETTLED_KINSOKU // DocumentPropertyWriter2.WriteLinkTargets takes the out DocumentSettings (languageTag/fontFamily) and is under #if; twins SettingsWriter.2:57 PropertyValueChecker.ᜀ, DocumentSettingsWriter:62 OptionWriter.wdn, none held; which SettingsModel text (NoLineBreaksBefore/After) each element takes is shown nowhere: the two optional kinsoku elements are not written
		DocumentPropertyWriter2.WriteLinkTargets(settings, writer, EnumTextMappings.GetLocaleName((int)settings.KinsokuLanguage, false));
#endif
		host.WriteAttributes(document.FootnoteOptions, true);
		host.WriteAttributes(document.EndnoteOptions, true);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotEmbedSystemFonts);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.MailEnvelopeVisible);
		writer.WriteFlag(BookmarkStart.b("", key), settings.ValidateXml);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.SaveInvalidXml);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.IgnoreMixedContent);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.ApplyCustomTransform);
#if WELRITEC_UNSETTLED_SETTINGSFLAGS // SettingsModel.ᝨ (a text) held nowhere; twins SettingsWriter.2:66 ᝨ, DocumentSettingsWriter:70 dqf, none readable; an element written only when the text is set
		if (CommonHelper.IsNotNullOrEmpty(settings.ᝨ))
		{
			writer.ᜊ(BookmarkStart.b("", key));
			writer.ᜇ(BookmarkStart.b("", key), settings.ᝨ);
			writer.ᜐ();
		}
#endif
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), document.WebSettings.Enabled);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.RelyOnVml);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.AllowPng);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotRelyOnCss);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), document.WebSettings.Hidden);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotOrganizeInFolder);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotUseLongFileNames);
		if (settings.PixelsPerInch != 96)
		{
			writer.WriteInt(BookmarkStart.b("", key), settings.PixelsPerInch);
		}
		if (settings.TargetScreenSize != ScreenSize.Size800x600)
		{
			writer.WriteText(BookmarkStart.b("", key), EmptyMarker.ScreenSizeName(settings.TargetScreenSize));
		}
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.AlwaysMergeEmptyNamespace);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.ShowPlaceholderText);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.BookFoldPrinting);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.BookFoldReversePrinting);
		if (settings.BookFoldPrinting || settings.BookFoldReversePrinting)
		{
			writer.WriteInt(BookmarkStart.b("", key), settings.BookFoldPrintingSheets);
		}
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.DoNotDemarcateInvalidXml);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.LinkStyles);
#if WELRITEC_UNSETTLED_SETTINGSFLAGS // SettingsModel.ixw/ixv held nowhere; twins SettingsWriter.2:93-94 iyo/iyn, DocumentSettingsWriter:101-102 dnd/dnc, none readable; flags written only when set
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.ixw);
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), settings.ixv);
#endif
		WriteCompatibility(settings.GetCompatibility(), writer);
		WriteVariables(document.Variables, writer);
		writer.ᜐ();
	}

	private static void WriteZoom(ViewSetup viewSetup, Utf8RtfWriter writer)
	{
		const int key = 13;
		writer.ᜊ(BookmarkStart.b("", key));
		if (viewSetup.ZoomType != ZoomType.None)
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), EnumNameMapper2.FormatZoomType(viewSetup.ZoomType));
		}
		writer.WriteIntElement(BookmarkStart.b("", key), viewSetup.ZoomPercent);
		writer.ᜐ();
	}

#if WELRITEC_UNSETTLED_SETTINGSFLAGS // its only caller is under the same label above
	private static void WriteFormattedPair(SettingsModel settings, Utf8RtfWriter writer)
	{
		const int key = 5;
		writer.WriteElement(BookmarkStart.b("", key), new object[]
		{
			BookmarkStart.b("", key),
			EnumNameMapper2.FormatToggleState(settings.ᜤ),
			BookmarkStart.b("", key),
			EnumNameMapper2.FormatToggleState(settings.GrammarState)
		});
	}
#endif

	private static void WriteProtection(Document document, Utf8RtfWriter writer)
	{
		const int key = 10;
		string edit = string.Empty;
		ProtectionType protectionType = document.ProtectionType;
		switch (protectionType)
		{
		case ProtectionType.AllowOnlyRevisions:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyComments:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyFormFields:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyReading:
			edit = BookmarkStart.b("", key);
			break;
		}
		if (edit != string.Empty)
		{
			writer.ᜊ(BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), edit);
			writer.WriteAttributeString(BookmarkStart.b("", key), document.Settings.EnforceStyleLock);
			string name = BookmarkStart.b("", key);
			string enforcement = document.EnforceDocProt ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			writer.WriteAttributeString(name, enforcement);
			writer.WriteAttributeString(BookmarkStart.b("", key), HtmlColorCodec.ObjectToHex(document.LegacyHash));
			writer.ᜐ();
		}
	}

	private static void WriteCompatibility(CompatibilityOptionSet options, Utf8RtfWriter writer)
	{
		const int key = 8;
		writer.ᜊ(BookmarkStart.b("", key));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.OrigWordTableRules));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.WPJust));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.NoTabForInd));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.NoExtLeading));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontMakeSpaceForUL));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.NoColumnBalance));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontBlnSbDbWid));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.TransparentMetafiles));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ExactOnTop));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.LeaveBackslashAlone));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontULTrlSpc));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.ExpShRtn));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.TruncDxaExpand));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.LineWrapLikeWord6));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.PrintBodyBeforeHdr));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.MapPrintTextColor));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.WPSpace));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ShowBreaksInFrames));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SubOnSize));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ExtraAfter));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SuppressTopSpacing));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SuppressTopSpacingMac5));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.F2ptExtLeadingOnly));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SuppressSpBfAfterPgBrk));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SwapBordersFacingPgs));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ConvMailMergeEsc));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.TruncFontHeight));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.MWSmallCaps));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.PrintMet));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.WW6BorderRules));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.WrapTrailSpaces));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.FtnLayoutLikeWW8));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.SpLayoutLikeWW8));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.AlignTablesRowByRow));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ForgetLastTabAlign));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontAdjustLineHeightInTable));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.UseAutospaceForFullWidthAlpha));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.NoSpaceRaiseLower));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.DontUseHTMLParagraphAutoSpacing));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.LayoutRawTableWidth));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.LayoutTableRowsApart));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.UseWord97LineBreakingRules));
		writer.WriteFlag(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontBreakWrappedTables));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontSnapToGridInCell));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.DontAllowFieldEndSelect));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.ApplyBreakingRules));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontWrapTextWithPunct));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.DontUseAsianBreakRules));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.UseWord2002TableStyleRules));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), !options.IsEnabled(CompatibilityOptions.GrowAutoFit));
		writer.WriteFlagIfTrue(BookmarkStart.b("", key), options.IsEnabled(CompatibilityOptions.UnderlineTabInNumList));
		writer.ᜐ();
	}

	private static void WriteVariables(WelriTec.Collections.VariableCollection variables, Utf8RtfWriter writer)
	{
		const int key = 11;
		if (variables.Count > 0)
		{
			writer.ᜊ(BookmarkStart.b("", key));
			foreach (KeyValuePair<string, string> current in variables.Items)
			{
				writer.WriteElement(BookmarkStart.b("", key), new object[]
				{
					BookmarkStart.b("", key),
					current.Key.ToString(),
					BookmarkStart.b("", key),
					current.Value.ToString()
				});
			}
			writer.ᜐ();
		}
	}
}
