/*
 * Builds a fixed 230×80 grey canvas with a caption label above an indeterminate progress bar, all
 * set up in the constructor.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Spire.DorveLioer.Wpf;
[ToolboxItem(false)]
internal class ProgressForm : Canvas {
	private ProgressBar progress;
	private Label lblPage;
	private IContainer components;

	private void InitializeComponent() {
		progress = new ProgressBar();
		lblPage = new Label();
		lblPage.Margin = new Thickness(8, 12, 0, 0);
		lblPage.Name = "Label";
		lblPage.RenderSize = new Size(220, 12);
		lblPage.TabIndex = 1;
		lblPage.Content = "Label";
		progress.Margin = new Thickness(7, 42, 0, 0);
		progress.Name = "ProBar";
		progress.Width = 220;
		progress.Height = 23;
		progress.RenderSize = new Size(220, 23);
		progress.IsIndeterminate = true;
		progress.TabIndex = 0;
		Width = 230;
		Height = 80;
		RenderSize = new Size(230, 80);
		Children.Add(progress);
		Children.Add(lblPage);
		Background = new SolidColorBrush(Color.FromArgb(255, 212, 208, 200));
	}

	public ProgressForm() {
		InitializeComponent();
	}
}
