/*
 * Maps view-model types to the view types that display them, then creates and shows a view for a
 * given view model. Register must run for a view-model type before ShowWindow receives one. The
 * lookup uses the exact runtime type, and the dictionary indexer throws KeyNotFoundException for
 * an unregistered type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Controls.Menus;
using System.Windows.Controls;
using BRASATEC.Windows.Application;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Simulation;
using BRASATEC.Conjoint;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    public static class WindowViewLoadService
    {
        static Dictionary<Type, Type> dicVMViewMappings = new Dictionary<Type, Type>();
        static Dictionary<Type, string> dicViewKeys = new Dictionary<Type, string>();

        /// <summary>
        /// Registering the same view-model type again replaces its view and key. A null or empty
        /// key means the window's state is not attached to the WindowStateManager.
        /// </summary>
        public static void Register(Type view, Type viewmodel, string key = null)
        {
            dicVMViewMappings[viewmodel] = view;
            dicViewKeys[viewmodel] = key;
        }

        public static ContentControl ShowWindow(object viewmodel, bool modal = true, System.Windows.Window owner = null)
        {
            // The view type needs a public parameterless constructor.
            var view = Activator.CreateInstance(dicVMViewMappings[viewmodel.GetType()]);

            if (view is System.Windows.Window)
            {
                var viewwindow = (System.Windows.Window)view;

                var key = dicViewKeys[viewmodel.GetType()];
                if (owner != null)
                {
                    viewwindow.Owner = owner;
                }

                if (string.IsNullOrEmpty(key) == false)
                {
                    ((IWPFApplicationSettings)SimulatorApp.AppSettings).WindowStateManager.Attach(key, viewwindow);
                }
                // Only window views receive the view model as DataContext and get shown. Any other
                // view is returned as created, or as null if it is not a ContentControl.
                viewwindow.DataContext = viewmodel;
                if (modal)
                {
                    // ShowDialog blocks until the window closes, and the owner is then reactivated
                    // to bring it back to the front.
                    viewwindow.ShowDialog();
                    if (owner != null)
                    {
                        owner.Activate();
                    }
                }
                else
                {
                    viewwindow.Show();
                }
            }

            return view as System.Windows.Controls.ContentControl;
        }
    }
}
