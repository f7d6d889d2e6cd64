// Stand-in for the Infragistics WPF ribbon window, dock manager, editors, themes and context
// menu: the types and members 049 uses, on WPF's own Window, menus, tab and text controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]
[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]
[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Menus")]

namespace Infragistics.Windows.Ribbon
{
	public class XamRibbonWindow : Window { }

	/// <summary>Shows its ribbon above its content, both in the window's tree.</summary>
	[ContentProperty("Content")]
	public class RibbonWindowContentHost : HeaderedContentControl
	{
		public XamRibbon Ribbon { get { return (XamRibbon)Header; } set { Header = value; } }
	}

	/// <summary>Shows its application menu above its tabs.</summary>
	public class XamRibbon : HeaderedItemsControl
	{
		public ApplicationMenu2010 ApplicationMenu2010 { get { return (ApplicationMenu2010)Header; } set { Header = value; } }
	}

	public class ApplicationMenu2010 : ItemsControl
	{
		public bool IsOpen { get; set; }
	}

	/// <summary>An item of the application menu: its header, its content, and the command a click on it runs
	/// (a click a control in its content takes runs only that control).</summary>
	public class ApplicationMenu2010Item : HeaderedContentControl
	{
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ApplicationMenu2010Item));

		public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (!e.Handled && Command != null && Command.CanExecute(null)) Command.Execute(null);
		}
	}

	public class RibbonTabItem : ItemsControl { }

	public class RibbonGroup : ItemsControl
	{
		public string Caption { get; set; }
	}

	public class ButtonTool : Button
	{
		public string Caption { get; set; }
	}

	public class CheckBoxTool : CheckBox
	{
		public string Caption { get; set; }
	}

	public class MenuTool : MenuItem
	{
		public string Caption { get { return Header as string; } set { Header = value; } }
		public System.Windows.Media.ImageSource SmallImage { get; set; }
		public bool IsOpen { get { return IsSubmenuOpen; } set { IsSubmenuOpen = value; } }
	}
}

namespace Infragistics.Windows.DockManager
{
	public class XamDockManager : ContentControl { }

	public class DocumentContentHost : ContentControl
	{
		public static readonly RoutedEvent ActiveDocumentChangedEvent = EventManager.RegisterRoutedEvent(
			"ActiveDocumentChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ContentPane>), typeof(DocumentContentHost));

		public event RoutedPropertyChangedEventHandler<ContentPane> ActiveDocumentChanged
		{
			add { AddHandler(ActiveDocumentChangedEvent, value); }
			remove { RemoveHandler(ActiveDocumentChangedEvent, value); }
		}
	}

	public class SplitPane : ItemsControl { }

	/// <summary>Shows each ContentPane on a PaneTabItem whose header template gets the pane as its data, and tells
	/// the DocumentContentHost above it which pane becomes the active document.</summary>
	public class TabGroupPane : TabControl
	{
		protected override DependencyObject GetContainerForItemOverride() { return new PaneTabItem(); }

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			((PaneTabItem)element).Header = item;
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			RaiseEvent(new RoutedPropertyChangedEventArgs<ContentPane>(e.RemovedItems.OfType<ContentPane>().FirstOrDefault(), SelectedItem as ContentPane, DocumentContentHost.ActiveDocumentChangedEvent));
		}
	}

	public class PaneTabItem : TabItem { }

	public class ContentPane : ContentControl
	{
		public object Header { get; set; }

		public bool Activate() { return Focus(); }
	}
}

namespace Infragistics.Windows.DockManager.Resources
{
	public static class Customizer
	{
		private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

		public static void SetCustomizedString(string name, string value) { strings[name] = value; }
	}
}

namespace Infragistics.Windows.Editors
{
	public abstract class ValueEditor : TextBox
	{
		public static readonly DependencyProperty FormatProviderProperty =
			DependencyProperty.Register("FormatProvider", typeof(IFormatProvider), typeof(ValueEditor));
	}

	public class XamMaskedEditor : ValueEditor
	{
		public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(XamMaskedEditor));
		public static readonly DependencyProperty TrimFractionalZerosProperty = DependencyProperty.Register("TrimFractionalZeros", typeof(bool), typeof(XamMaskedEditor));
		public static readonly DependencyProperty PromptCharProperty = DependencyProperty.Register("PromptChar", typeof(char), typeof(XamMaskedEditor));
		public static readonly DependencyProperty PadCharProperty = DependencyProperty.Register("PadChar", typeof(char), typeof(XamMaskedEditor));
		public static readonly DependencyProperty SpinIncrementProperty = DependencyProperty.Register("SpinIncrement", typeof(object), typeof(XamMaskedEditor));
	}

	public class XamNumericEditor : XamMaskedEditor { }
}

namespace Infragistics.Windows.Themes
{
	/// <summary>The editors' default styles of a theme; here WPF's own default TextBox style.</summary>
	public static class EditorsResourceSet<TLocator>
	{
		public static Style XamNumericEditor { get { return null; } }
	}

	public static class EditorsOffice2013
	{
		public class Locator { }
	}
}

namespace Infragistics.Controls.Menus
{
	public class OpenedEventArgs : EventArgs { }

	public class XamContextMenu : ContextMenu
	{
		public new event EventHandler<OpenedEventArgs> Opened;

		/// <summary>The element the menu opened for.</summary>
		public UIElement PlacementTargetResolved { get { return PlacementTarget; } }

		protected override void OnOpened(RoutedEventArgs e)
		{
			base.OnOpened(e);
			Opened?.Invoke(this, new OpenedEventArgs());
		}
	}
}
