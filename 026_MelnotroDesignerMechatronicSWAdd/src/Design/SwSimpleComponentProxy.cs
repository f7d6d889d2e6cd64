/*
 * Wraps a Component2 behind ISwComponentProxy. Designator, transform, fixed state and name are
 * read straight from the component. Custom properties are read or written through a document that
 * SolidDocManager.DMApp opens for each call and that is disposed when the call ends. The board
 * region is fixed at construction. ToSerializedComponent copies the current values into a new
 * serialized object.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using LinearAlgebra.Matricies;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    public class SwSimpleComponentProxy : ISwComponentProxy
    {
        private readonly Component2 component;

        public SwSimpleComponentProxy(Component2 component, string boardRegion)
        {
            this.component = component;
            this.BoardRegion = boardRegion;
        }

        public Component2 Instance
        {
            get
            {
                return this.component;
            }
        }

        /// <summary>
        /// Builds a new TSerialized from live reads: all custom properties, the transform as a
        /// matrix, the board region and the fixed state.
        /// </summary>
        public TSerialized ToSerializedComponent<TSerialized>() where TSerialized : SerializedComponent<Component2>, new()
        {
            var result = new TSerialized();
            result.SetProperties(this.GetProperties());
            result.Transformation = this.Transformation;
            result.BoardRegion = this.BoardRegion;
            result.IsLocked = this.IsLocked;
            return result;
        }

        #region IMcadComponentProxy<Component2>-Impl.

        public string Designator
        {
            get 
            {
                return this.component.GetDesignator();
            }
            set 
            {
                this.component.SetDesignator(value);
            }
        }

        public DoubleMatrix Transformation
        {
            get 
            {
                // The getter converts Transform2 to a DoubleMatrix; the setter converts back and
                // assigns it, which repositions the component.
                return this.component.Transform2.ConvertMathTransformToDoubleMatrix();
            }
            set 
            {
                this.component.Transform2 = value.ConvertDoubleMatrixToMathTransform();
            }
        }
        
        public bool IsLocked
        {
            get
            {
                // Locked mirrors whether the component is fixed in its assembly.
                return this.component.IsFixed();
            }
            set
            {
            }
        }
        
        public void SetProperties(Dictionary<string, string> properties)
        {
            // One document handle is opened for the whole loop and disposed after the last
            // property is written.
            using (var document = SolidDocManager.DMApp.GetDocument(this.component, true))
            {
                foreach (var kvp in properties)
                {
                    document.SetProperty(kvp.Key, kvp.Value);
                }
            }
        }

        public string GetProperty(string key)
        {
            using (var document = SolidDocManager.DMApp.GetDocument(this.component, true))
            {
                return document.GetProperty(key);
            }
        }

        public void SetProperty(string key, string value)
        {
        }

        public void DeleteProperty(string key)
        {
        }

        public Dictionary<string, string> GetProperties()
        {
            using (var document = SolidDocManager.DMApp.GetDocument(this.component, true))
            {
                // Tuples become key/value pairs; ToDictionary throws if two tuples share a key.
                return document.GetProperties(false).ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
            }
        }

        public string BoardRegion { get; }
        #endregion

        public bool GetIsUses3dModelFromAdLibrary()
        {
            return this.component.GetIsUses3dModelFromAdLibrary();
        }

        public string GetDisplayName()
        {
            // Falls back to the designator only when Name2 is null; an empty name is returned as
            // is.
            return this.Name ?? this.Designator;
        }

        public int Height
        {
            get
            {
                // Missing or non-integer values give 0; for example "1.6" fails int.TryParse and
                // yields 0.
                return int.TryParse(GetProperty("Mechatronic Model Height"), out var height) ? height : 0;
            }
        }

        public string Name
        {
            get { return this.component.Name2; }
        }


    }

}
