// The simulator's dialogs that no part holds (MainWindow registers them with WindowViewLoadService,
// which sets the view model as DataContext), in their plainest working form: the view model's error
// text and OK/Cancel buttons bound to its close commands with the window as parameter; the
// attribute window shows AttributeInfoView, which has its own buttons. The view models that no
// part holds and that no caller asks anything of stand here as empty types.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
	abstract class SimpleDialogWindow : ModalWindowBase
	{
		protected SimpleDialogWindow(string title, string okcommand = "CloseWindowSaveCommand", string cancelcommand = "CloseWindowCancelCommand")
		{
			Title = title;
			SizeToContent = SizeToContent.WidthAndHeight;
			var panel = new StackPanel { Margin = new Thickness(10) };
			var error = new TextBlock { Foreground = System.Windows.Media.Brushes.Red };
			error.SetBinding(TextBlock.TextProperty, "ErrorText");
			panel.Children.Add(error);
			var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
			buttons.Children.Add(CommandButton("OK", okcommand, true));
			if (cancelcommand != null) buttons.Children.Add(CommandButton("Cancel", cancelcommand, false));
			panel.Children.Add(buttons);
			Content = panel;
		}

		private Button CommandButton(string text, string command, bool isdefault)
		{
			var button = new Button { Content = text, IsDefault = isdefault, IsCancel = !isdefault, MinWidth = 75, Margin = new Thickness(5, 0, 0, 0) };
			button.SetBinding(Button.CommandProperty, command);
			button.CommandParameter = this;
			return button;
		}
	}

	class LevelLabelsAndValuesOverrideWindow : SimpleDialogWindow { public LevelLabelsAndValuesOverrideWindow() : base("Level Labels and Values", "ApplyNewValuesCommand", "RejectNewValuesCommand") { } }
	class IncompatibleUtilityRunWindow : SimpleDialogWindow { public IncompatibleUtilityRunWindow() : base("Incompatible Utility Run", "CloseCommand", null) { } }
	class SimpleExponentSettingsWindow : SimpleDialogWindow { public SimpleExponentSettingsWindow() : base("Exponent") { } }
	class AttributeInfoWindow : ModalWindowBase { public AttributeInfoWindow() { Title = "Attribute Information"; Width = 700; Height = 500; Content = new AttributeInfoView(); } }
	class ConditionalPricingWindow : SimpleDialogWindow { public ConditionalPricingWindow() : base("Conditional Pricing") { } }
	class ProhibitionsWindow : SimpleDialogWindow { public ProhibitionsWindow() : base("Prohibitions") { } }
	class SelectScenariosWindow : SimpleDialogWindow { public SelectScenariosWindow() : base("Select Scenarios", "CloseWindowOKCommand") { } }
	class ExcelReportSettingsWindow : SimpleDialogWindow { public ExcelReportSettingsWindow() : base("Excel Report Settings") { } }
	class CreateSimPackageWindow : SimpleDialogWindow { public CreateSimPackageWindow() : base("Create Simulator Package") { } }
	class CreateExcelSimulatorWindow : SimpleDialogWindow { public CreateExcelSimulatorWindow() : base("Create Excel Simulator", "CreateCommand", "CancelCommand") { } }
	class NettedSharesWindow : SimpleDialogWindow { public NettedSharesWindow() : base("Netted Shares") { } }
	class RandomizedFirstChoiceSettingsWindow : SimpleDialogWindow { public RandomizedFirstChoiceSettingsWindow() : base("Randomized First Choice Settings") { } }
	class ShareOfPreferenceSettingsWindow : SimpleDialogWindow { public ShareOfPreferenceSettingsWindow() : base("Share of Preference Settings") { } }
	class ShareAdjustmentSettingsWindow : SimpleDialogWindow { public ShareAdjustmentSettingsWindow() : base("Share Adjustment Settings") { } }
	class MultistoreSettingsWindow : SimpleDialogWindow { public MultistoreSettingsWindow() : base("Multistore Settings") { } }
	class SensitivitySettingsWindow : SimpleDialogWindow { public SensitivitySettingsWindow() : base("Sensitivity Settings") { } }

	class UtilityReportViewModel : ViewModelBase { }
	class CreateSimPackageViewModel : ViewModelBase { }
	class NettedSharesViewModel : ViewModelBase { }
	class RandomizedFirstChoiceSettingsViewModel : ViewModelBase { }
	class ShareOfPreferenceSettingsViewModel : ViewModelBase { }
	class ShareAdjustmentSettingsViewModel : ViewModelBase { }
	class ProductAwarenessSettingsViewModel : ViewModelBase { }

	/// <summary>Shown after the main window first renders while ShowGettingStarted is set; the check box turns it off.</summary>
	class GettingStartedWindow : ModalWindowBase
	{
		public GettingStartedWindow()
		{
			Title = "Getting Started";
			SizeToContent = SizeToContent.WidthAndHeight;
			var panel = new StackPanel { Margin = new Thickness(10) };
			panel.Children.Add(new TextBlock { Text = "Open a simulator file (.sim) or create a new project from utility files (.hbu) in the File menu, then add products to a scenario and simulate it." , TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
			var show = new CheckBox { Content = "Show at startup", IsChecked = SimulatorApp.AppSettings.ShowGettingStarted, Margin = new Thickness(0, 10, 0, 0) };
			var close = new Button { Content = "Close", IsCancel = true, IsDefault = true, MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right };
			close.Click += (s, e) => { SimulatorApp.AppSettings.ShowGettingStarted = show.IsChecked == true; Close(); };
			panel.Children.Add(show);
			panel.Children.Add(close);
			Content = panel;
		}
	}
}

namespace BRASATEC.Windows.Simulation.Conjoint.View
{
	class ProductAwarenessSettingsWindow : BRASATEC.Windows.Simulation.Conjoint.SimpleDialogWindow { public ProductAwarenessSettingsWindow() : base("Product Awareness Settings") { } }
}
