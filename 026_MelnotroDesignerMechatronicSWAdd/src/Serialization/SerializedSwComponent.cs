/*
 * Adapts a serialized component record over a SolidWorks Component2 to ISwComponentProxy, with its
 * data held as named string properties. Height is parsed from a stored property. The two update
 * methods write model and component-type identifiers back through SetPropertyInternal, and log
 * warnings through the supplied error-handling service when input is missing.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Serialization
{
    public class SerializedSwComponent : SerializedComponent<Component2>, ISwComponentProxy
    {
        public override int Height
        {
            get
            {
                int height;
                // A missing or non-numeric value fails TryParse, so Height falls back to 0 instead
                // of throwing.
                if (!int.TryParse(GetProperty("Mechatronic Model Height"), out height))
                {
                    return 0;
                }
                return height;
            }
        }

        public void Update3dModelData(ComponentBodyShape componentTypeBodyShape, IErrorHandlingService errorHandlingService)
        {
            // The null-conditional covers both a null shape and a shape whose ModelData is null;
            // either case logs and leaves all three model properties unchanged.
            if (componentTypeBodyShape?.ModelData == null)
            {
                errorHandlingService.Logger.Warn($"Attempted to update model data for serialized component with designator {Designator} with null ModelData");
                return;
            }
            SetPropertyInternal("Mechatronic Model ID on Server", componentTypeBodyShape.ModelData.ModelIdOnServer);
            SetPropertyInternal("Mechatronic Model Display Name", componentTypeBodyShape.ModelData.ModelDisplayName);
            SetPropertyInternal("Mechatronic Model File Hash", componentTypeBodyShape.ModelData.ModelFileHash);
        }

        public void UpdateComponentTypeId(string componentTypeId, IErrorHandlingService errorHandlingService)
        {
            // Unlike Update3dModelData, an empty id only logs a warning and is still written
            // below, replacing any previously stored type id.
            if (string.IsNullOrEmpty(componentTypeId))
            {
                errorHandlingService.Logger.Warn($"Attempted to update component type Id for serialized component with designator {Designator} with empty componentTypeId");
            }
            SetPropertyInternal("Mechatronic Component Type ID", componentTypeId);
        }
    }
}
