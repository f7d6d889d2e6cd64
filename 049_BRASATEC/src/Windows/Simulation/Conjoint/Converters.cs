/*
 * Provides WPF binding converters that turn simulator permissions, license state and enum values
 * into visibility or check state for controls. The permission converters read a comma-separated
 * list of SimulatorPermission names from the converter parameter and look each one up on an
 * ISimulatorPermissions value. The license converter adds bracketed license flags to that same
 * parameter and combines both tests. The enum converter maps an enum property onto
 * radio-button-style booleans. The visibility converters are one-way and throw on ConvertBack.
 */
using System;
using System.Linq;

using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application.Licensing;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    ///  convert a permissions object into a visiblity.  
    ///  paramater must be a list of SimulatorPermission enums separated by commas.
    /// </summary>
    internal class MultiPermissionVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// A null permissions object leaves the element Visible. Otherwise the element is Visible
        /// as soon as one listed permission is anything other than Hide, and Collapsed only when
        /// every listed permission is Hide. For example, with two names where the first is Hide and
        /// the second is not, the loop returns Visible on the second.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var parms = (parameter as string).Split(',').Select(s => EnumerationExtensions.FromString<SimulatorPermission>(s)).ToList();
                ISimulatorPermissions permissions = value as ISimulatorPermissions;

                //if there are multiple things that can be shown, the entire module should be show so that 
                //they can see they can at least see the buttons they have permission to interact with... 
                foreach (var parm in parms)
                {
                    if (permissions[parm] != PermissionLevel.Hide)
                    {
                        return Visibility.Visible;
                    }
                }

                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    ///  convert a permissions object into a visiblity.  
    ///  paramater must be a list of SimulatorPermission enums separated by commas.
    /// </summary>
    internal class MultiPermissionInverseVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Mirrors the converter above, for content shown in place of the permitted controls. A
        /// null permissions object gives Collapsed, any listed permission that is not Hide gives
        /// Collapsed, and only all-Hide gives Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var parms = (parameter as string).Split(',').Select(s => EnumerationExtensions.FromString<SimulatorPermission>(s)).ToList();
                ISimulatorPermissions permissions = value as ISimulatorPermissions;

                foreach (var parm in parms)
                {
                    if (permissions[parm] != PermissionLevel.Hide)
                    {
                        return Visibility.Collapsed;
                    }
                }

                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Decides visibility from license flags and, when available, simulator permissions. The
    /// single-value Convert wraps its value in a one-element array and defers to the multi-value
    /// Convert.
    /// </summary>
    internal class LicensePermissionVisibilityConverter : System.Windows.Data.IValueConverter, System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(new object[] {value}, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var permission = null as ISimulatorPermissions;
            var project = null as IConjointProject;

            // Values are matched by type, not position, so a multi-binding may supply them in any
            // order. If two values of the same type appear, the later one wins, and values of
            // neither type are ignored.
            foreach (var value in values)
            {
                if (value is ISimulatorPermissions)
                {
                    permission = value as ISimulatorPermissions;
                }
                else if (value is IConjointProject)
                {
                    project = value as IConjointProject;
                }
            }

            var parms = (parameter as string).Split(',');

            // Parameter entries in square brackets are license flags, and every other entry is
            // treated as a SimulatorPermission name further down. Entries are not trimmed, so a
            // flag matches its case label only when written exactly, with no surrounding spaces.
            var licenseflags = parms.Where(f => f.StartsWith("[") && f.EndsWith("]")).ToArray();

            var visibility = Visibility.Visible;

            // Flags combine as an AND: any failing flag collapses the element, and no later flag
            // makes it visible again. A bracketed flag with no matching case has no effect. The
            // size checks pass the bound project to LicensingHelpers, and that project stays null
            // when no IConjointProject value was supplied.
            foreach (var licflag in licenseflags)
            {
                switch (licflag)
                {
                    case "[IsUserSignedIn]":
                        if (Licensing.IsUserSignedIn == false)
                        {
                            visibility = Visibility.Collapsed;
                        }
                        break;
                    case "[HasSimLicense]":
                        if (Licensing.IsUserSignedIn == false || Licensing.IsCurrentProduct("SIMS") == false)
                        {
                            visibility = Visibility.Collapsed;
                        }
                        break;
                    case "[HasClientSimBuilderLicense]":
                        if (Licensing.IsUserSignedIn == false || Licensing.IsCurrentProduct("CLIENTSIMBLDRS") == false)
                        {
                            visibility = Visibility.Collapsed;
                        }
                        break;
                    case "[HasAdvancedSize]":
                        if (Licensing.IsUserSignedIn == false || LicensingHelpers.GetLicenseSize(project) != "Advanced")
                        {
                            visibility = Visibility.Collapsed;
                        }
                        break;
                    case "[HasAcademicSize]":
                        if (LicensingHelpers.GetLicenseSize(project) != "Academic" && LicensingHelpers.GetLicenseSize(project) != "Academic Research")
                        {
                            visibility = Visibility.Collapsed;
                        }
                        break;
                }
            }

            // Without a permissions value, the license result alone decides and any permission
            // names are ignored.
            if (permission != null)
            {
                //license says show it, let the permissions override
                var simflags = parms.Where(f => !licenseflags.Contains(f)).ToArray();
                var simparms = simflags.Select(s => EnumerationExtensions.FromString<SimulatorPermission>(s)).ToList();

                // This starts as Collapsed. So when permissions are present but the parameter
                // lists only bracketed flags, the result is Collapsed even if every license flag
                // passed.
                var permissionvis = Visibility.Collapsed;

                //if there are multiple things that can be shown, the entire module should be show so that 
                //they can see they can at least see the buttons they have permission to interact with... 
                foreach (var parm in simparms)
                {
                    if (permission[parm] != PermissionLevel.Hide)
                    {
                        permissionvis = Visibility.Visible;
                    }
                }

                return visibility == Visibility.Visible ? permissionvis : Visibility.Collapsed;
            }

            return visibility;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Binds an enum property to a group of radio buttons or check boxes, each naming one enum
    /// member in its converter parameter.
    /// </summary>
    internal class EnumBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Converts the enumeration value into a boolean.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targettype">The targettype.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object Convert(Object value, Type targettype, Object parameter, System.Globalization.CultureInfo culture)
        {
            string parm = parameter as string;
            if (parm == null)
                return DependencyProperty.UnsetValue;

            // An undefined value, such as a cast number with no matching member, gives UnsetValue
            // instead of a check state.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            // The parameter is parsed into the value's enum type and compared with the value. The
            // named member gives true, and every other member gives false.
            return Enum.Parse(value.GetType(), parm).Equals(value);
        }
        /// <summary>
        /// Converts the boolean value back to an enumeration value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targettype">The targettype.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object ConvertBack(Object value, Type targettype, Object parameter, System.Globalization.CultureInfo culture)
        {
            string parm = parameter as string;
            bool ischecked = (bool)value;
            // Unchecking a control, or having no parameter, selects the member whose numeric value
            // is zero, since Enum.Parse accepts numeric strings. If the target type cannot parse
            // it, the binding receives UnsetValue instead of an exception.
            if (parm == null || ischecked == false)
            {
                try
                {
                    return Enum.Parse(targettype, "0");
                }
                catch (Exception)
                {
                    return DependencyProperty.UnsetValue;
                }
            }

            return Enum.Parse(targettype, parm);

        }
    }
}
