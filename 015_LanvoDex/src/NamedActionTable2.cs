using System;
using System.Collections;

#pragma warning disable 1591

internal class NamedActionTable2 : Hashtable
{
	#region Methods

	public void PutEntry(int key, string value)
	{
		base[key] = value;
	}

	public string GetEntry(int key)
	{
		return (string)base[key];
	}

	public void SetEntry(int key, string value)
	{
		base[key] = value;
	}

	protected void SetOctalEntry(string octalKey, string value)
	{
		int key = Convert.ToInt32(octalKey, 8);
		this.SetEntry(key, value);
	}

	public void InitializeActions()
	{
#if LANVODEX_READABLE_ACTION_NAMES
		// The readable copy's entry names: an enum no file holds (the names are not glyph names).
		this.SetEntry((int)PdfActionType.AccidentalDeletion, PdfActionType.AccidentalDeletion.ToString());
		this.SetEntry((int)PdfActionType.AccessToOriginalFile, PdfActionType.AccessToOriginalFile.ToString());
		this.SetEntry((int)PdfActionType.AddOrDeletePages, PdfActionType.AddOrDeletePages.ToString());
		this.SetEntry((int)PdfActionType.AlertBells, PdfActionType.AlertBells.ToString());

		this.SetEntry((int)PdfActionType.AlertReferences, PdfActionType.AlertReferences.ToString());
		this.SetEntry((int)PdfActionType.All, PdfActionType.All.ToString());
		this.SetEntry((int)PdfActionType.AllowThisAction, PdfActionType.AllowThisAction.ToString());
		this.SetEntry((int)PdfActionType.Allowed, PdfActionType.Allowed.ToString());

		this.SetEntry((int)PdfActionType.Always, PdfActionType.Always.ToString());
		this.SetEntry((int)PdfActionType.AlwaysISO90001, PdfActionType.AlwaysISO90001.ToString());
		this.SetEntry((int)PdfActionType.AppliationsCausingPrinting, PdfActionType.AppliationsCausingPrinting.ToString());

		this.SetEntry((int)PdfActionType.ApplyPrepressSeetings, PdfActionType.ApplyPrepressSeetings.ToString());
		this.SetEntry((int)PdfActionType.AsStructuredText, PdfActionType.AsStructuredText.ToString());
		this.SetEntry((int)PdfActionType.Attachments, PdfActionType.Attachments.ToString());

		this.SetEntry((int)PdfActionType.BatchCommands, PdfActionType.BatchCommands.ToString());
		this.SetEntry((int)PdfActionType.BookmarksAndLinks, PdfActionType.BookmarksAndLinks.ToString());
		this.SetEntry((int)PdfActionType.BothDepthNotat, PdfActionType.BothDepthNotat.ToString());

		this.SetEntry((int)PdfActionType.BothTonalNitation, PdfActionType.BothTonalNitation.ToString());
		this.SetEntry((int)PdfActionType.ChangeOrCreateSeperationNames, PdfActionType.ChangeOrCreateSeperationNames.ToString());
		this.SetEntry((int)PdfActionType.ChangeAllowed, PdfActionType.ChangeAllowed.ToString());

		this.SetEntry((int)PdfActionType.ChangeDepthTolerances, PdfActionType.ChangeDepthTolerances.ToString());
		this.SetEntry((int)PdfActionType.ChangeDocuLayout, PdfActionType.ChangeDocuLayout.ToString());
		this.SetEntry((int)PdfActionType.ChangeDocumentLayout, PdfActionType.ChangeDocumentLayout.ToString());

		this.SetEntry((int)PdfActionType.ChangeEditingPreffered, PdfActionType.ChangeEditingPreffered.ToString());
		this.SetEntry((int)PdfActionType.ChangePageActions, PdfActionType.ChangePageActions.ToString());
		this.SetEntry((int)PdfActionType.ChangePageLayout, PdfActionType.ChangePageLayout.ToString());

		this.SetEntry((int)PdfActionType.ChangePageTemplates, PdfActionType.ChangePageTemplates.ToString());
		this.SetEntry((int)PdfActionType.ChangeProcessSeperations, PdfActionType.ChangeProcessSeperations.ToString());
		this.SetEntry((int)PdfActionType.ChangeSoftProofingConditions, PdfActionType.ChangeSoftProofingConditions.ToString());

		this.SetEntry((int)PdfActionType.ChangeSpotNames, PdfActionType.ChangeSpotNames.ToString());
		this.SetEntry((int)PdfActionType.ChangeTholdSettingsOfHalftoneScreens, PdfActionType.ChangeTholdSettingsOfHalftoneScreens.ToString());
		this.SetEntry((int)PdfActionType.ChangePages, PdfActionType.ChangePages.ToString());

		this.SetEntry((int)PdfActionType.ComplexNotation, PdfActionType.ComplexNotation.ToString());
		this.SetEntry((int)PdfActionType.ComplexTonalNotation, PdfActionType.ComplexTonalNotation.ToString());
		this.SetEntry((int)PdfActionType.CompressedTextAndLineArt, PdfActionType.CompressedTextAndLineArt.ToString());

		this.SetEntry((int)PdfActionType.ConsideredFree, PdfActionType.ConsideredFree.ToString());
		this.SetEntry((int)PdfActionType.ContinuousTonalNotat, PdfActionType.ContinuousTonalNotat.ToString());
		this.SetEntry((int)PdfActionType.ContentCopying, PdfActionType.ContentCopying.ToString());

		this.SetEntry((int)PdfActionType.CopyContent, PdfActionType.CopyContent.ToString());
		this.SetEntry((int)PdfActionType.ChangesResultInPagesRemap, PdfActionType.ChangesResultInPagesRemap.ToString());
		this.SetEntry((int)PdfActionType.DefiningSeperations, PdfActionType.DefiningSeperations.ToString());

		this.SetEntry((int)PdfActionType.DelayPrintingUntilFinished, PdfActionType.DelayPrintingUntilFinished.ToString());
		this.SetEntry((int)PdfActionType.DeleteDocumentLayout, PdfActionType.DeleteDocumentLayout.ToString());
		this.SetEntry((int)PdfActionType.DependantArtwork, PdfActionType.DependantArtwork.ToString());

		this.SetEntry((int)PdfActionType.DeselectAllSperations, PdfActionType.DeselectAllSperations.ToString());
		this.SetEntry((int)PdfActionType.DeviceA2B, PdfActionType.DeviceA2B.ToString());
		this.SetEntry((int)PdfActionType.DeviceB2A, PdfActionType.DeviceB2A.ToString());

		this.SetEntry((int)PdfActionType.DeviceClut, PdfActionType.DeviceClut.ToString());
		this.SetEntry((int)PdfActionType.Display, PdfActionType.Display.ToString());
		this.SetEntry((int)PdfActionType.DowlandContentOnMachine, PdfActionType.DowlandContentOnMachine.ToString());

		this.SetEntry((int)PdfActionType.DownSample, PdfActionType.DownSample.ToString());
		this.SetEntry((int)PdfActionType.DownsamplingAboveMaxRes, PdfActionType.DownsamplingAboveMaxRes.ToString());
		this.SetEntry((int)PdfActionType.DownsamplingBelowMiniRes, PdfActionType.DownsamplingBelowMiniRes.ToString());

		this.SetEntry((int)PdfActionType.DownsamplingMultiChanColorImages, PdfActionType.DownsamplingMultiChanColorImages.ToString());
		this.SetEntry((int)PdfActionType.DownSamplingMultiChannelImages, PdfActionType.DownSamplingMultiChannelImages.ToString());
		this.SetEntry((int)PdfActionType.DownsampleHighResImages, PdfActionType.DownsampleHighResImages.ToString());

		this.SetEntry((int)PdfActionType.Drag, PdfActionType.Drag.ToString());
		this.SetEntry((int)PdfActionType.Drop, PdfActionType.Drop.ToString());
		this.SetEntry((int)PdfActionType.Duplex, PdfActionType.Duplex.ToString());

		this.SetEntry((int)PdfActionType.EnableAccessibility, PdfActionType.EnableAccessibility.ToString());
		this.SetEntry((int)PdfActionType.EnableSystemTrapProcessing, PdfActionType.EnableSystemTrapProcessing.ToString());
		this.SetEntry((int)PdfActionType.EnableTrapPreseeting, PdfActionType.EnableTrapPreseeting.ToString());

		this.SetEntry((int)PdfActionType.Eyeyropper, PdfActionType.Eyeyropper.ToString());
		this.SetEntry((int)PdfActionType.FillFormFields, PdfActionType.FillFormFields.ToString());
		this.SetEntry((int)PdfActionType.FullResolution, PdfActionType.FullResolution.ToString());

		this.SetEntry((int)PdfActionType.GamutInvalent, PdfActionType.GamutInvalent.ToString());
		this.SetEntry((int)PdfActionType.GetTransferFunction, PdfActionType.GetTransferFunction.ToString());
		this.SetEntry((int)PdfActionType.HalfToneLegacy, PdfActionType.HalfToneLegacy.ToString());

		this.SetEntry((int)PdfActionType.HalfToneTypeIngnored, PdfActionType.HalfToneTypeIngnored.ToString());
		this.SetEntry((int)PdfActionType.HintValsExtraction, PdfActionType.HintValsExtraction.ToString());
		this.SetEntry((int)PdfActionType.ImageMode, PdfActionType.ImageMode.ToString());

		this.SetEntry((int)PdfActionType.ImagePixelType, PdfActionType.ImagePixelType.ToString());
		this.SetEntry((int)PdfActionType.ImageTyeA2B, PdfActionType.ImageTyeA2B.ToString());
		this.SetEntry((int)PdfActionType.ImageTypeB2A, PdfActionType.ImageTypeB2A.ToString());

		this.SetEntry((int)PdfActionType.ImportSeperations, PdfActionType.ImportSeperations.ToString());
		this.SetEntry((int)PdfActionType.InLowResolution, PdfActionType.InLowResolution.ToString());
		this.SetEntry((int)PdfActionType.IncludeDocumentMetadata, PdfActionType.IncludeDocumentMetadata.ToString());

		this.SetEntry((int)PdfActionType.IncludeMetadata, PdfActionType.IncludeMetadata.ToString());
		this.SetEntry((int)PdfActionType.InitialScanLineSize, PdfActionType.InitialScanLineSize.ToString());
		this.SetEntry((int)PdfActionType.InitialScanLineSize2, PdfActionType.InitialScanLineSize2.ToString());

		this.SetEntry((int)PdfActionType.InsertDeleteOrRotatePages, PdfActionType.InsertDeleteOrRotatePages.ToString());
		this.SetEntry((int)PdfActionType.InsertDeleteRotatePages, PdfActionType.InsertDeleteRotatePages.ToString());
		this.SetEntry((int)PdfActionType.InterpImage, PdfActionType.InterpImage.ToString());

		this.SetEntry((int)PdfActionType.InterveneDuringDownSampling, PdfActionType.InterveneDuringDownSampling.ToString());
		this.SetEntry((int)PdfActionType.InterveneDuringSeperationImport, PdfActionType.InterveneDuringSeperationImport.ToString());
		this.SetEntry((int)PdfActionType.JobTemplat, PdfActionType.JobTemplat.ToString());

		this.SetEntry((int)PdfActionType.LostAllTrapSettings, PdfActionType.LostAllTrapSettings.ToString());
		this.SetEntry((int)PdfActionType.ManipulationChangesColorMapping, PdfActionType.ManipulationChangesColorMapping.ToString());
		this.SetEntry((int)PdfActionType.MaxSubSamplingDifference, PdfActionType.MaxSubSamplingDifference.ToString());

		this.SetEntry((int)PdfActionType.MetaDataRemoved, PdfActionType.MetaDataRemoved.ToString());
		this.SetEntry((int)PdfActionType.Metadata, PdfActionType.Metadata.ToString());
		this.SetEntry((int)PdfActionType.MetadataManip, PdfActionType.MetadataManip.ToString());

		this.SetEntry((int)PdfActionType.MetadataManipulationHidden, PdfActionType.MetadataManipulationHidden.ToString());
		this.SetEntry((int)PdfActionType.MetadataRemovalPropagationNotRecommended, PdfActionType.MetadataRemovalPropagationNotRecommended.ToString());
		this.SetEntry((int)PdfActionType.MetadataWillBeHidden, PdfActionType.MetadataWillBeHidden.ToString());

		this.SetEntry((int)PdfActionType.MetadataWillBeRemoved, PdfActionType.MetadataWillBeRemoved.ToString());
		this.SetEntry((int)PdfActionType.MisMatchHT, PdfActionType.MisMatchHT.ToString());
		this.SetEntry((int)PdfActionType.MisMatchTransferFn, PdfActionType.MisMatchTransferFn.ToString());

		this.SetEntry((int)PdfActionType.ModifyAndMeasureWithSwatches, PdfActionType.ModifyAndMeasureWithSwatches.ToString());

		this.SetEntry((int)PdfActionType.Move, PdfActionType.Move.ToString());
		this.SetEntry((int)PdfActionType.NamedHTEncountered, PdfActionType.NamedHTEncountered.ToString());
		this.SetEntry((int)PdfActionType.NamedTransferFn, PdfActionType.NamedTransferFn.ToString());

		this.SetEntry((int)PdfActionType.NoMetadataUncertainity, PdfActionType.NoMetadataUncertainity.ToString());
		this.SetEntry((int)PdfActionType.None, PdfActionType.None.ToString());
		this.SetEntry((int)PdfActionType.NotAllowed, PdfActionType.NotAllowed.ToString());

		this.SetEntry((int)PdfActionType.PerformAdditionalEdits, PdfActionType.PerformAdditionalEdits.ToString());
		this.SetEntry((int)PdfActionType.PerformSigning, PdfActionType.PerformSigning.ToString());
		this.SetEntry((int)PdfActionType.PrintBooklet, PdfActionType.PrintBooklet.ToString());

		this.SetEntry((int)PdfActionType.PrintingHints, PdfActionType.PrintingHints.ToString());
		this.SetEntry((int)PdfActionType.PrintingSteps, PdfActionType.PrintingSteps.ToString());
		this.SetEntry((int)PdfActionType.PrintingSteps, PdfActionType.PrintingSteps.ToString());

		this.SetEntry((int)PdfActionType.ProofPriniting, PdfActionType.ProofPriniting.ToString());
		this.SetEntry((int)PdfActionType.PromotionalPrinting, PdfActionType.PromotionalPrinting.ToString());
		this.SetEntry((int)PdfActionType.Read, PdfActionType.Read.ToString());

		this.SetEntry((int)PdfActionType.ReadAnnotationText, PdfActionType.ReadAnnotationText.ToString());
		this.SetEntry((int)PdfActionType.ReadFormFields, PdfActionType.ReadFormFields.ToString());
		this.SetEntry((int)PdfActionType.ReadTextAndGraphics, PdfActionType.ReadTextAndGraphics.ToString());

		this.SetEntry((int)PdfActionType.ReadingOutlinesAndThumbnails, PdfActionType.ReadingOutlinesAndThumbnails.ToString());
		this.SetEntry((int)PdfActionType.RemoveContent, PdfActionType.RemoveContent.ToString());
		this.SetEntry((int)PdfActionType.RemoveMetadata, PdfActionType.RemoveMetadata.ToString());

		this.SetEntry((int)PdfActionType.RemoveMetadataStream, PdfActionType.RemoveMetadataStream.ToString());
		this.SetEntry((int)PdfActionType.ReplaceCropedEdits, PdfActionType.ReplaceCropedEdits.ToString());
		this.SetEntry((int)PdfActionType.Resample, PdfActionType.Resample.ToString());

		this.SetEntry((int)PdfActionType.ResampleBelowThres, PdfActionType.ResampleBelowThres.ToString());
		this.SetEntry((int)PdfActionType.ResetOnSourceModification, PdfActionType.ResetOnSourceModification.ToString());
		this.SetEntry((int)PdfActionType.RichContent, PdfActionType.RichContent.ToString());

		this.SetEntry((int)PdfActionType.RubberStamps, PdfActionType.RubberStamps.ToString());
		this.SetEntry((int)PdfActionType.SamplingConversionRequired, PdfActionType.SamplingConversionRequired.ToString());
		this.SetEntry((int)PdfActionType.SamplingConvRequired, PdfActionType.SamplingConvRequired.ToString());

		this.SetEntry((int)PdfActionType.Scaling, PdfActionType.Scaling.ToString());
		this.SetEntry((int)PdfActionType.ScreenDerivation, PdfActionType.ScreenDerivation.ToString());
		this.SetEntry((int)PdfActionType.SelectIgnoreWhilePriniting, PdfActionType.SelectIgnoreWhilePriniting.ToString());

		this.SetEntry((int)PdfActionType.SeprationText, PdfActionType.SeprationText.ToString());
		this.SetEntry((int)PdfActionType.SetDuplex, PdfActionType.SetDuplex.ToString());
		this.SetEntry((int)PdfActionType.SetSaturationOnControlStrip, PdfActionType.SetSaturationOnControlStrip.ToString());

		this.SetEntry((int)PdfActionType.SetToneOnControlStrip, PdfActionType.SetToneOnControlStrip.ToString());
		this.SetEntry((int)PdfActionType.SettingsMaintained, PdfActionType.SettingsMaintained.ToString());
		this.SetEntry((int)PdfActionType.ShareFileDigitally, PdfActionType.ShareFileDigitally.ToString());

		this.SetEntry((int)PdfActionType.ShowAlertOnReprinting, PdfActionType.ShowAlertOnReprinting.ToString());
		this.SetEntry((int)PdfActionType.ShowLayerContent, PdfActionType.ShowLayerContent.ToString());
		this.SetEntry((int)PdfActionType.ShowMsgWhilePrinting, PdfActionType.ShowMsgWhilePrinting.ToString());

		this.SetEntry((int)PdfActionType.ShowName, PdfActionType.ShowName.ToString());
		this.SetEntry((int)PdfActionType.ShowNameOfPrinter, PdfActionType.ShowNameOfPrinter.ToString());
		this.SetEntry((int)PdfActionType.ShowRippedNameTag, PdfActionType.ShowRippedNameTag.ToString());

		this.SetEntry((int)PdfActionType.ShowTime, PdfActionType.ShowTime.ToString());
		this.SetEntry((int)PdfActionType.SkipResolutionExclusion, PdfActionType.SkipResolutionExclusion.ToString());
		this.SetEntry((int)PdfActionType.SkipThold, PdfActionType.SkipThold.ToString());

		this.SetEntry((int)PdfActionType.SkipTholdExclusion, PdfActionType.SkipTholdExclusion.ToString());
		this.SetEntry((int)PdfActionType.SpotColorsAllowed, PdfActionType.SpotColorsAllowed.ToString());
		this.SetEntry((int)PdfActionType.StopProcessing, PdfActionType.StopProcessing.ToString());

		this.SetEntry((int)PdfActionType.StripeSenparationNmaes, PdfActionType.StripeSenparationNmaes.ToString());
		this.SetEntry((int)PdfActionType.StripText, PdfActionType.StripText.ToString());
		this.SetEntry((int)PdfActionType.Subsampled, PdfActionType.Subsampled.ToString());

		this.SetEntry((int)PdfActionType.Subsampling, PdfActionType.Subsampling.ToString());
		this.SetEntry((int)PdfActionType.TemplatePages, PdfActionType.TemplatePages.ToString());
		this.SetEntry((int)PdfActionType.ThresholdBitmaps, PdfActionType.ThresholdBitmaps.ToString());

		this.SetEntry((int)PdfActionType.TransferFuncEncoutered, PdfActionType.TransferFuncEncoutered.ToString());
		this.SetEntry((int)PdfActionType.UntaggedTabOrderPlaceOrderPageWarning, PdfActionType.UntaggedTabOrderPlaceOrderPageWarning.ToString());
		this.SetEntry((int)PdfActionType.UserDefindName, PdfActionType.UserDefindName.ToString());

		this.SetEntry((int)PdfActionType.VectorIntervention, PdfActionType.VectorIntervention.ToString());
		this.SetEntry((int)PdfActionType.VectorRasterization, PdfActionType.VectorRasterization.ToString());
		this.SetEntry((int)PdfActionType.WorkFlowHints, PdfActionType.WorkFlowHints.ToString());
#else
		// The same standard-names table, filled from its compiled copy (024 ColorTables2).
		ColorTables2 table = new ColorTables2();
		table.PopulateActions();
		foreach (DictionaryEntry entry in table)
			this.SetEntry((int)entry.Key, (string)entry.Value);
#endif
	}

	#endregion
}
