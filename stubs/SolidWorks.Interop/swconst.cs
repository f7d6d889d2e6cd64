// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.swconst: the enumerations the add-in names, with the members it uses.
namespace SolidWorks.Interop.swconst
{
    public enum swAddComponentConfigOptions_e
    {
        swAddComponentConfigOptions_CurrentSelectedConfig
    }

    public enum swAssociatedEntityStates_e
    {
        swIsEntityAmbiguous,
        swIsEntityDeleted,
        swIsEntityInvalid,
        swIsEntitySuppressed
    }

    public enum swAttributeEntityState_e
    {
        swIsEntityAmbiguous,
        swIsEntityDeleted,
        swIsEntityInvalid,
        swIsEntitySuppressed
    }

    public enum swBendAllowanceTypes_e
    {
        swBendAllowanceKFactor
    }

    public enum swBodyType_e
    {
        swAllBodies,
        swSolidBody
    }

    public enum swCommandTabButtonTextDisplayStyle_e
    {
        swCommandTabButton_TextHorizontal
    }

    public enum swComponentSuppressionState_e
    {
        swComponentFullyLightweight = 4,
        swComponentFullyResolved = 2,
        swComponentLightweight = 1,
        swComponentSuppressed = 0
    }

    public enum swConnectionPointType_e
    {
        DefaultConnectionPoint
    }

    public enum swConstrainedCornerAction_e
    {
        swConstrainedCornerKeepGeometry
    }

    public enum swConstrainedStatus_e
    {
        swFullyConstrained,
        swUnderConstrained,
        swUnknownConstraint
    }

    public enum swConstraintType_e
    {
        swConstraintType_COINCIDENT
    }

    public enum swCurveTypes_e
    {
        BCURVE_TYPE,
        CIRCLE_TYPE,
        ELLIPSE_TYPE,
        LINE_TYPE,
        SPCURVE_TYPE,
        swCURVE_LINE = LINE_TYPE
    }

    public enum swCustomInfoType_e
    {
        swCustomInfoText
    }

    public enum swDeleteSelectionOptions_e
    {
        swDelete_Absorbed,
        swDelete_Children
    }

    public enum swDocTemplateTypes_e
    {
        swDocTemplateTypePART
    }

    public enum swDocTypes_e
    {
        swDocASSEMBLY
    }

    public enum swDocumentTypes_e
    {
        swDocASSEMBLY,
        swDocPART
    }

    public enum swEditPartCommandStatus_e
    {
        swEditPartSuccessful
    }

    public enum swEndConditions_e
    {
        swEndCondBlind,
        swEndCondThroughAll
    }

    public enum swFeatureError_e
    {
        swFeatureErrorNone
    }

    public enum swFeatureFilletProfileType_e
    {
        swFeatureFilletCircular
    }

    public enum swFeatureSuppressionAction_e
    {
        swSuppressFeature,
        swUnSuppressDependent,
        swUnSuppressFeature
    }

    public enum swFileLocations_e
    {
        swFileLocationsNoSave
    }

    public enum swInConfigurationOpts_e
    {
        swAllConfiguration
    }

    public enum swInsertNewAssemblyErrorCode_e
    {
        swInsertNewAssemblyError_NoError
    }

    public enum swLoadAddinError_e
    {
        swAddinAlreadyLoaded,
        swSuccess
    }

    public enum swMateAlign_e
    {
        swMateAlignALIGNED,
        swMateAlignANTI_ALIGNED
    }

    public enum swMateType_e
    {
        swMateANGLE,
        swMateCOORDINATE,
        swMateDISTANCE
    }

    public enum swMoveLocation_e
    {
        swMoveBefore
    }

    public enum swMoveRollbackBarTo_e
    {
        swMoveRollbackBarTo_BeforeFeature,
        swMoveRollbackBarTo_End
    }

    public enum swOpenDocOptions_e
    {
        swOpenDocOptions_LoadLightweight,
        swOpenDocOptions_LoadModel,
        swOpenDocOptions_ReadOnly,
        swOpenDocOptions_Silent
    }

    public enum swParamType_e
    {
        swParamTypeInteger,
        swParamTypeString
    }

    public enum swPersistReferencedObjectStates_e
    {
        swPersistReferencedObject_Ok
    }

    public enum swRebuildOnActivation_e
    {
        swDontRebuildActiveDoc
    }

    public enum swRebuildOptions_e
    {
        swRebuildAll
    }

    public enum swRefPlaneReferenceConstraints_e
    {
        swRefPlaneReferenceConstraint_Coincident,
        swRefPlaneReferenceConstraint_Distance,
        swRefPlaneReferenceConstraint_OptionFlip,
        swRefPlaneReferenceConstraint_Perpendicular
    }

    public enum swReplaceComponentsConfiguration_e
    {
        swReplaceComponentsConfiguration_MatchName
    }

    public enum swSMBendReliefTypes_e
    {
        swSheetMetalBendReliefNone
    }

    public enum swSaveAsOptions_e
    {
        swSaveAsOptions_Silent
    }

    public enum swSaveAsVersion_e
    {
        swSaveAsCurrentVersion
    }

    public enum swSaveAsmAsPartOptions_e
    {
        swSaveAsmAsPart_ExteriorComponents
    }

    public enum swSelectOption_e
    {
        swSelectOptionDefault
    }

    public enum swSelectType_e
    {
        swSelCOMPONENTS,
        swSelDATUMPLANES,
        swSelFACES,
        swSelVERTICES
    }

    public enum swShellType_e
    {
        swShellTypeExternal
    }

    public enum swSketchChamferType_e
    {
        swSketchChamfer_DistanceDistance
    }

    public enum swSketchPointType_e
    {
        swSketchEndPoint
    }

    public enum swSketchRelationEntityTypes_e
    {
        swSketchRelationEntityType_Plane
    }

    public enum swSketchSegments_e
    {
        swSketchARC,
        swSketchLINE
    }

    public enum swSketchSlotCreationType_e
    {
        swSketchSlotCreationType_centerline
    }

    public enum swStartConditions_e
    {
        swStartOffset,
        swStartSketchPlane,
        swStartSurface
    }

    public enum swTempBodySelectOptions_e
    {
        swTempBodySelectOptionNone
    }

    public enum swThisSetOnly_e
    {
        swThisSetOnly_ThisConfigurationOnly
    }

    public enum swToolBoxPartsInterchangeMode_e
    {
        swToolBoxGenerateWithEmbeddedRefCopy
    }

    public enum swUserPreferenceDoubleOption_e
    {
        swAnimationDelay
    }

    public enum swUserPreferenceIntegerValue_e
    {
        swFileLocationsDocuments,
        swGenerateToolBoxPartsInterchangeMode,
        swSaveAssemblyAsPartOptions,
        swStepAP
    }

    public enum swUserPreferenceToggle_e
    {
        swAssemblyAddFeaturesToActiveComponent,
        swAutoRecoverSavedInSWDocumentOnClose,
        swCCAS_CREATE_IDENTICAL_ENTITIES_ON_NEW_SHEET,
        swFeatureManagerHideAll,
        swInputDimValOnCreate,
        swRebuildOnActivation,
        swSketchAutomaticInferences,
        swSketchInferencing,
        swSuppressUnknownRefMsg,
        swUseStartupNewDocument,
        swUseUserControl
    }

    public enum swUserUnitsType_e
    {
        swLengthUnit
    }

    public enum swWzdGeneralHoleTypes_e
    {
        swWzdCounterBore = 0,
        swWzdCounterSink = 1,
        swWzdHole = 2,
        swWzdPipeTap = 3,
        swWzdTap = 4,
        swWzdLegacy = 5
    }

    public enum swWzdHoleStandards_e
    {
        swStandardAnsiInch = 0,
        swStandardAnsiMetric = 1
    }

    public enum swWzdHoleStandardFastenerTypes_e
    {
        swStandardAnsiMetricDrillSizes = 39
    }
}
