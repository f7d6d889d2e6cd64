/*
 * Hosts the spreadsheet grid as a WPF control that registers its own default style key, runs a
 * permission check when constructed and starts with a new GridModel.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
    [DesignTimeVisible(true)]
    internal class GridControl : GridControlBase
    {
        static GridControl()
        {
            // Overriding the default style key makes WPF apply this type's theme style instead of
            // the base control's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GridControl), new FrameworkPropertyMetadata(typeof(GridControl)));
        }

        public GridControl() : base()
        {
            if (IsSecurityGranted == true)
            {
                InitializeSecurityState();
            }

            this.Model = new GridModel();
        }

        internal static bool IsSecurityGranted
        {
            get
            {
                // Demands unrestricted SecurityPermission; any exception from the demand, not only
                // a security exception, leaves the result false.
                System.Security.Permissions.SecurityPermission sp = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.PermissionState.Unrestricted);
                bool will = false;
                try
                {
                    sp.Demand();
                    will = true;
                }
                catch (Exception)
                {
                }
                return will;
            }
        }

        internal static void InitializeSecurityState()
        {
        }

        public override void Dispose2(bool disposing)
        {
            base.Dispose2(disposing);
            // Called after base cleanup so the object is not queued for finalization.
            GC.SuppressFinalize(this);
        }
    }
}
