/*
 * Shows a fixed-size password prompt built in code, with InitializeComponent placing the controls
 * on a canvas and wiring their handlers. Pressing OK or Enter accepts only a non-empty password
 * and sets DialogResult to true. Cancel clears the box and sets it to false. The caller reads the
 * result through GetPassWord.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Spire.DorveLioer.Wpf;
[ToolboxItem(false)]
public class PassWord : Window {
	private Grid grid1;
	private Canvas canvas1;
	private bool _showCancelBtn;
	private Label lblFileName;
	private Label lblPassword;
	private PasswordBox txtPassWord;
	private Button btnOk;
	private Button btnCancel;
	private string _fileName = "";
	public string FineName {
		set {
			_fileName = value;
			lblPassword.Content = _fileName;
		}
	}

	public PassWord() {
		InitializeComponent();
		txtPassWord.Focus();
	}

	private void InitializeComponent() {
		grid1 = new Grid();
		canvas1 = new Canvas();
		lblFileName = new Label();
		lblPassword = new Label();
		txtPassWord = new PasswordBox();
		btnOk = new Button();
		btnCancel = new Button();
		lblFileName.Margin = new Thickness(10, 8, 0, 0);
		lblFileName.Name = "lblFileName";
		lblFileName.RenderSize = new Size(305, 12);
		lblFileName.TabIndex = 0;
		lblFileName.Content = "Pleas input DorveLioerPro.pdf password:";
		this.canvas1.Children.Add(lblFileName);
		lblPassword.Margin = new Thickness(5, 35, 0, 0);
		lblPassword.Name = "lblPassword";
		lblPassword.RenderSize = new Size(0, 12);
		lblPassword.TabIndex = 2;
		lblPassword.Content = "";
		this.canvas1.Children.Add(lblPassword);
		txtPassWord.Margin = new Thickness(65, 38, 0, 0);
		txtPassWord.MaxLength = 64;
		txtPassWord.Name = "txtPassWord";
		txtPassWord.PasswordChar = '*';
		txtPassWord.Width = 230;
		txtPassWord.Height = 21;
		txtPassWord.RenderSize = new Size(230, 21);
		txtPassWord.TabIndex = 1;
		txtPassWord.KeyUp += new KeyEventHandler(txtPassWord_KeyUp);
		this.canvas1.Children.Add(txtPassWord);
		btnOk.Margin = new Thickness(132, 70, 0, 0);
		btnOk.Name = "btnOk";
		btnOk.Width = 75;
		btnOk.Height = 23;
		btnOk.RenderSize = new Size(75, 23);
		btnOk.TabIndex = 2;
		btnOk.Content = "OK";
		btnOk.Click += new RoutedEventHandler(btnOk_Click);
		this.canvas1.Children.Add(btnOk);
		btnCancel.Margin = new Thickness(217, 70, 0, 0);
		btnCancel.Name = "btnCancel";
		btnCancel.RenderSize = new Size(75, 23);
		btnCancel.Width = 75;
		btnCancel.Height = 23;
		btnCancel.TabIndex = 3;
		btnCancel.Content = "Cancel";
		btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
		this.canvas1.Children.Add(btnCancel);
		grid1.Children.Add(canvas1);
		AddChild(grid1);
		Name = "PassWord";
		Title = "Enter password";
		Width = 312;
		Height = 125;
		RenderSize = new Size(312, 125);
		WindowStyle = WindowStyle.ToolWindow;
		ResizeMode = ResizeMode.NoResize;
		WindowStartupLocation = WindowStartupLocation.CenterScreen;
	}

	private void btnCancel_Click(object sender, RoutedEventArgs e) {
		// The box is cleared so GetPassWord returns an empty string after a cancel.
		txtPassWord.Password = "";
		DialogResult = false;
		Close();
	}

	private void txtPassWord_KeyUp(object sender, KeyEventArgs e) {
		// Enter is handled on key up by reusing the OK handler, which ignores its arguments.
		if ((e.Key) == Key.Return) btnOk_Click(null, null);
	}

	private void btnOk_Click(object sender, RoutedEventArgs e) {
		// An empty password keeps the window open after showing a notice.
		if (txtPassWord.Password.Length == 0) {
			MessageBox.Show(this, "You need to enter password", "Enter password", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			return;
		}
		DialogResult = true;
		Close();
	}

	public string GetPassWord() {
		return txtPassWord.Password;
	}
}
