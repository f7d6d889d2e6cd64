/*
 * Stores serialized SolidWorks components as document custom properties on a ModelDoc2. It gives
 * the base storage a chunk size and the property read and write accessors it calls.
 */
using SolidWorks.Interop.sldworks;
using Melnotro.Designer.Mechatronic.Contracts;
using System;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Serialization
{
    public class SerializedSwComponentsStorage : SerializedComponentStorage<ModelDoc2, Component2, SerializedSwComponent>
    {
        /// <summary>
        /// 2^18 = 262144; Math.Pow yields a double, so it is converted to int.
        /// </summary>
        protected override int ChunkSize { get; } = Convert.ToInt32(Math.Pow(2, 18));

        public SerializedSwComponentsStorage(ModelDoc2 part, IErrorHandlingService errorHandlingService) : base(part, errorHandlingService)
        {
            // A null part is only logged and construction continues; the accessors below then
            // return an empty string on reads and skip writes.
            if (part == null)
                errorHandlingService.Logger.Error("SerializedSwComponentsStorage initialized with null ModelDoc2");
        }

        protected override string GetProperty(ModelDoc2 part, string group, string name)
        {
            if (part == null)
            {
                return string.Empty;
            }
            return SwDocumentService.GetDocumentCustomProperty(part, name);
        }

        protected override void SetProperty(ModelDoc2 part, string group, string name, string value)
        {
            if (part == null)
            {
                return;
            }
            SwDocumentService.SetDocumentCustomProperty(part, name, value);
        }
    }
}
