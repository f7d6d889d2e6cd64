/*
 * Builds a designer on ComponentAddChange for a host and user control. The constructor captures a
 * Hashtable from the control through ComponentTracker. Initialize calls the base Uninitialize,
 * then passes that stored table to ConstructorImageCollection, and Uninitialize calls the base
 * Initialize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Spire.Designer
{
    internal class CachedDesigner : ComponentAddChange
    {
        private Hashtable ImageCollectionConstructorHandler;

        public CachedDesigner(IDesignerHost designerHost, Object userControl)
            : base(designerHost, userControl)
        {
            // The table is captured once here, so every later Initialize call passes the same
            // Hashtable object.
            this.ImageCollectionConstructorHandler = ComponentTracker.CaptureProperties(userControl);           
        }

        /// <summary>
        /// 默认设计器
        /// </summary>
        public override void Initialize()
        {
            base.Uninitialize();
            
            this.ConstructorImageCollection(this.ImageCollectionConstructorHandler);
        }

        /// <summary>
        /// 卸载设计器
        /// </summary>
        public override void Uninitialize()
        {
            base.Initialize();
        }
    }
}
