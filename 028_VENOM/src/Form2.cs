/*
 * A Windows form that automates quote handling with a headless Chrome browser, PDF text extraction
 * and saved mail messages. Button1 asks for a quote number, opens the quote page built by
 * BuildDellQuoteUrl, clicks the page's PDF control and polls a download folder until a new PDF
 * appears. Button2 reads every PDF in a chosen folder, pulls the quote number, PO number and
 * dollar amount from the text with regexes, and logs each file to a CSV. It then scrapes two
 * fields from that quote's page with one shared browser, fills an HTML template and saves one .msg
 * file per PDF. Both flows depend on the folder tree under Desktop\VENOM, which the Load handler
 * creates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium;
using OpenQA.Selenium.Support.UI;
using RenvoNex;
using UglyToad.PdfPig;

namespace VENOM
{
	/// <summary>
	/// Each control field is wrapped by a property whose setter moves click handlers, so assigning
	/// a control in InitializeComponent is also what wires up its event.
	/// </summary>
	[DesignerGenerated]
	public class Form2 : Form
	{
		private IContainer components;

		[AccessedThroughProperty("Button1")]
		private Button _Button1;

		[AccessedThroughProperty("Button2")]
		private Button _Button2;

		[AccessedThroughProperty("Button3")]
		private Button _Button3;

		[AccessedThroughProperty("Button4")]
		private Button _Button4;

		[AccessedThroughProperty("FolderBrowserDialog1")]
		private FolderBrowserDialog _FolderBrowserDialog1;

		[AccessedThroughProperty("Label3")]
		private Label _Label3;

		[AccessedThroughProperty("Label4")]
		private Label _Label4;

		[AccessedThroughProperty("Label2")]
		private Label _Label2;

		/// <summary>
		/// The setter unsubscribes Button1_Click from the old button before subscribing it on the
		/// new one, so reassigning the property never leaves a handler attached twice or on a
		/// discarded button.
		/// </summary>
		internal virtual Button Button1
		{
			get => _Button1;
			// Synchronized locks on the form instance for the duration of the setter.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = Button1_Click;
				Button button = _Button1;
				if (button != null)
				{
					button.Click -= clickHandler;
				}

				_Button1 = value;
				button = _Button1;
				if (button != null)
				{
					button.Click += clickHandler;
				}
			}
		}

		internal virtual Button Button2
		{
			get => _Button2;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = Button2_Click;
				Button button = _Button2;
				if (button != null)
				{
					button.Click -= clickHandler;
				}

				_Button2 = value;
				button = _Button2;
				if (button != null)
				{
					button.Click += clickHandler;
				}
			}
		}

		internal virtual Button Button3
		{
			get => _Button3;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = Button3_Click;
				Button button = _Button3;
				if (button != null)
				{
					button.Click -= clickHandler;
				}

				_Button3 = value;
				button = _Button3;
				if (button != null)
				{
					button.Click += clickHandler;
				}
			}
		}

		internal virtual Button Button4
		{
			get => _Button4;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = Button4_Click;
				Button button = _Button4;
				if (button != null)
				{
					button.Click -= clickHandler;
				}

				_Button4 = value;
				button = _Button4;
				if (button != null)
				{
					button.Click += clickHandler;
				}
			}
		}

		internal virtual FolderBrowserDialog FolderBrowserDialog1
		{
			get => _FolderBrowserDialog1;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_FolderBrowserDialog1 = value;
			}
		}

		internal virtual Label Label3
		{
			get => _Label3;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}

		internal virtual Label Label4
		{
			get => _Label4;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label4 = value;
			}
		}

		internal virtual Label Label2
		{
			get => _Label2;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}

		/// <summary>
		/// The From address for every message Button2 generates.
		/// </summary>
		private const string SenderEmail = "Alex_Sample@corp.example";

		public Form2()
		{
			// The handlers are attached before InitializeComponent runs, so they are in place
			// before the form can load or close.
			base.Load += Form2_Load;
			base.Closing += Form2_Closing;
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				// Placed in finally so the base form is disposed even if disposing the component
				// container throws.
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Controls are created through their properties first, so the Click handlers are attached
		/// before layout; SuspendLayout and ResumeLayout batch the property changes into one layout
		/// pass.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form2));
			Button1 = new Button();
			Button2 = new Button();
			Button3 = new Button();
			Button4 = new Button();
			FolderBrowserDialog1 = new FolderBrowserDialog();
			Label3 = new Label();
			Label4 = new Label();
			Label2 = new Label();
			SuspendLayout();
			Button1.Location = new Point(2, 284);
			Button1.Margin = new Padding(4, 5, 4, 5);
			Button1.Name = "Button1";
			Button1.Size = new Size(267, 56);
			Button1.TabIndex = 0;
			Button1.Text = "DOWNLOAD QUOTE AS PDF";
			Button1.UseVisualStyleBackColor = true;
			Button2.Location = new Point(2, 350);
			Button2.Margin = new Padding(4, 5, 4, 5);
			Button2.Name = "Button2";
			Button2.Size = new Size(267, 58);
			Button2.TabIndex = 1;
			Button2.Text = "Designate Folder of POs for Parsing MSG generation";
			Button2.UseVisualStyleBackColor = true;
			Button3.Location = new Point(814, 352);
			Button3.Margin = new Padding(4, 5, 4, 5);
			Button3.Name = "Button3";
			Button3.Size = new Size(267, 56);
			Button3.TabIndex = 2;
			Button3.Text = "UPLOAD TO GOSL";
			Button3.UseVisualStyleBackColor = true;
			Button4.Location = new Point(814, 284);
			Button4.Margin = new Padding(4, 5, 4, 5);
			Button4.Name = "Button4";
			Button4.Size = new Size(267, 56);
			Button4.TabIndex = 3;
			Button4.Text = "The Harper Proposal Generator";
			Button4.UseVisualStyleBackColor = true;
			Label3.AutoSize = true;
			Label3.Font = new Font("Segoe UI Semibold", 16.2f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
			Label3.ForeColor = Color.DarkRed;
			Label3.Location = new Point(841, 232);
			Label3.Name = "Label3";
			Label3.Size = new Size(222, 38);
			Label3.TabIndex = 6;
			Label3.Text = "Coming Soonish";
			Label4.AutoSize = true;
			Label4.Font = new Font("Stencil", 18f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
			Label4.ForeColor = Color.DarkOliveGreen;
			Label4.Location = new Point(12, 244);
			Label4.Name = "Label4";
			Label4.Size = new Size(226, 35);
			Label4.TabIndex = 7;
			Label4.Text = "Operational";
			Label2.AutoSize = true;
			Label2.Location = new Point(291, 232);
			Label2.Margin = new Padding(4, 0, 4, 0);
			Label2.Name = "Label2";
			Label2.Size = new Size(53, 20);
			Label2.TabIndex = 5;
			Label2.Text = "Label2";
			base.AutoScaleDimensions = new SizeF(8f, 20f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Black;
			BackgroundImage = global::VENOM.My.Resources.Resources.VHC2;
			BackgroundImageLayout = ImageLayout.Center;
			base.ClientSize = new Size(1094, 753);
			base.Controls.Add(Label4);
			base.Controls.Add(Label3);
			base.Controls.Add(Label2);
			base.Controls.Add(Button4);
			base.Controls.Add(Button3);
			base.Controls.Add(Button2);
			base.Controls.Add(Button1);
			DoubleBuffered = true;
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Margin = new Padding(4, 5, 4, 5);
			base.Name = "Form2";
			base.Opacity = 0.9;
			base.StartPosition = FormStartPosition.CenterScreen;
			Text = "Phantom Pain";
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Builds the quote URL based on the quote number.
		/// </summary>
		/// <param name="quoteNumber">The quote number input by the user (e.g. "3000195363743").</param>
		/// <returns>A properly formatted URL for the quote.</returns>
		private string BuildDellQuoteUrl(string quoteNumber)
		{
			// The base URL comes from application settings; the result is this value followed
			// directly by "number/revision". No separator is inserted, so the setting must supply
			// any trailing slash.
			string baseUrl = My.MySettingsProperty.Settings.QuoteBaseUrl;
			string urlPart;

			// Convert period-based format (e.g. "3000195363743.1") to slash format
			if (quoteNumber.Contains("."))
			{
				// Only the first two parts are used: "3000195363743.1" becomes "3000195363743/1",
				// "1.2.3" becomes "1/2", and "123." becomes "123/" with an empty revision.
				string[] parts = quoteNumber.Split('.');
				urlPart = parts[0] + "/" + parts[1];
			}
			// If the input already contains a slash, assume it's in the correct format.
			else if (quoteNumber.Contains("/"))
			{
				urlPart = quoteNumber;
			}
			// Otherwise, assume revision 1 by default.
			else
			{
				// For example, "3000195363743" becomes "3000195363743/1".
				urlPart = quoteNumber + "/1";
			}

			return baseUrl + urlPart;
		}

		/// <summary>
		/// If the dialog is cancelled, nothing happens; otherwise the PDFs are processed in one
		/// pass and a single summary is shown at the end.
		/// </summary>
		private void Button2_Click(object sender, EventArgs e)
		{
			// Create a folder browser dialog
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			if (folderDialog.ShowDialog() == DialogResult.OK)
			{
				// Get all PDF files in the user-selected folder
				string[] pdfFiles = Directory.GetFiles(folderDialog.SelectedPath, "*.pdf");
				// Get the desktop path
				string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				// Define VENOM paths
				string templatePath = Path.Combine(desktopPath, "VENOM", "SYSTEM", "Template.html");
				// Holds one .msg per processed PDF, named after the PDF's file name without its
				// extension.
				string msgOutputFolder = Path.Combine(desktopPath, "VENOM", "MSG_OUTPUT");
				string csvPath = Path.Combine(desktopPath, "VENOM", "OUTPUT", "PO_QUOTE_LOG.csv");

				if (!Directory.Exists(msgOutputFolder))
				{
					Directory.CreateDirectory(msgOutputFolder);
				}
				if (!Directory.Exists(Path.GetDirectoryName(csvPath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(csvPath));
				}
				// The header is written only when the log is new, so later runs append to the
				// existing file.
				if (!File.Exists(csvPath))
				{
					File.WriteAllText(csvPath, "DateTime,PO_Number,Quote_Number" + Environment.NewLine);
				}

				// Use the designated template file (must exist in the SYSTEM folder)
				string htmlTemplate = File.ReadAllText(templatePath);
				// Collects one line per PDF (created, skipped or failed) for the closing message
				// box.
				StringBuilder resultsReport = new StringBuilder();

				// Configure ChromeDriver for headless scraping
				ChromeOptions chromeOptions = new ChromeOptions();
				chromeOptions.AddArgument("headless");
				chromeOptions.AddArgument("disable-gpu");
				// One browser instance serves every PDF in the loop and is quit only after the
				// loop ends.
				ChromeDriver driver = new ChromeDriver(chromeOptions);

				foreach (string pdfFile in pdfFiles)
				{
					// A failure on one PDF is recorded in the report, and the loop moves on to the
					// next file.
					try
					{
						using (UglyToad.PdfPig.PdfDocument document = UglyToad.PdfPig.PdfDocument.Open(pdfFile, null))
						{
							StringBuilder pdfTextBuilder = new StringBuilder();
							// Page texts are joined with newlines, so the regexes below search the
							// whole document as one string.
							foreach (var page in document.GetPages())
							{
								pdfTextBuilder.AppendLine(page.Text);
							}
							string fullPdfText = pdfTextBuilder.ToString();

							// Extract quote number, PO number, and total value using regex.
							var quoteNumberRegex = "3000[\\d\\.]{0,14}\\d";
							// Requires exactly six digits after the literal prefix.
							var poNumberRegex = "L3HPO\\d{6}";
							// Group 1 drops the dollar sign, so "$1,234.50" yields "1,234.50".
							// This is the first dollar amount in the text, wherever it appears.
							var totalValueRegex = "\\$([\\d,.]+)";

							Match quoteMatch = Regex.Match(fullPdfText, quoteNumberRegex);
							Match poMatch = Regex.Match(fullPdfText, poNumberRegex);
							Match totalMatch = Regex.Match(fullPdfText, totalValueRegex);

							string quoteNumber = quoteMatch.Success ? quoteMatch.Value : "";
							string poNumber = poMatch.Success ? poMatch.Value : "";
							string totalValue = totalMatch.Success ? totalMatch.Groups[1].Value : "";

							// Log extraction to CSV
							string dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							// The log records "ERROR" for missing values, while the message itself
							// uses empty strings.
							string logPO = poMatch.Success ? poMatch.Value : "ERROR";
							string logQuote = quoteMatch.Success ? quoteMatch.Value : "ERROR";
							// Fields are joined with commas and no quoting.
							string csvLine = string.Format("{0},{1},{2}", dateTime, logPO, logQuote);
							File.AppendAllText(csvPath, csvLine + Environment.NewLine);

							// The log row above has already been written, so skipped PDFs still
							// appear in the CSV.
							if (string.IsNullOrEmpty(quoteNumber))
							{
								resultsReport.AppendLine(string.Format("Missing quote number in {0}. Skipping...", Path.GetFileName(pdfFile)));
								continue;
							}

							// Construct the quote URL using the helper function
							string quoteUrl = BuildDellQuoteUrl(quoteNumber);
							driver.Navigate().GoToUrl(quoteUrl);
							// Each Until call below waits up to 15 seconds for its element, so a
							// page without these fields costs up to 30 seconds per PDF.
							WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(15.0));
							string customerNumberText = "";
							string accountNumberText = "";
							string accountHereText = "";
							string totalHereText = totalValue;

							try
							{
								// Finds the container by id, then its child with class
								// "field-value". A timeout or missing child falls to the catch and
								// gives "N/A".
								customerNumberText = wait.Until<IWebElement>((IWebDriver d) => d.FindElement(By.Id("soldToCustomerCtrl_customerNumber"))).FindElement(By.ClassName("field-value")).Text.Trim();
							}
							catch (Exception ex)
							{
								ProjectData.SetProjectError(ex);
								customerNumberText = "N/A";
								ProjectData.ClearProjectError();
							}
							try
							{
								accountNumberText = wait.Until<IWebElement>((IWebDriver d) => d.FindElement(By.Id("soldToCustomerCtrl_accountNumber"))).FindElement(By.ClassName("field-value")).Text.Trim();
							}
							catch (Exception ex)
							{
								ProjectData.SetProjectError(ex);
								accountNumberText = "N/A";
								ProjectData.ClearProjectError();
							}

							// Replace placeholders in the HTML template
							string templateContent = htmlTemplate
								.Replace("ACCOUNTNAMEHERE", accountHereText)
								.Replace("APIDHERE", accountNumberText)
								.Replace("QUOTEGOESHERE", quoteNumber)
								.Replace("CUSTOMERNUMBERHERE", customerNumberText)
								.Replace("TOTALHERE", totalHereText);

							// Create the MSG message without changing the email sender.
							MailMessage mailMsg = new MailMessage(SenderEmail, "Jordan_Sample@corp.example");
							// poNumber may be empty here, which leaves the subject ending after
							// "for ".
							mailMsg.Subject = "PO Message for " + poNumber;
							// The body is the template after its five placeholders are replaced.
							// Replace returns a new string, so htmlTemplate stays intact for the
							// next PDF.
							mailMsg.BodyHtml = templateContent;

							// Attach the processed PDF file
							if (File.Exists(pdfFile))
							{
								mailMsg.Attachments.Add(new RenvoNex.Attachment(pdfFile));
							}
							else
							{
								resultsReport.AppendLine(string.Format("Attachment missing: {0}", Path.GetFileName(pdfFile)));
							}

							// Save the MSG file to the VENOM MSG_OUTPUT folder
							string msgFilePath = Path.Combine(msgOutputFolder, Path.GetFileNameWithoutExtension(pdfFile) + ".msg");
							// The message is written in Outlook .msg format to the path built from
							// the PDF's name.
							mailMsg.Save(msgFilePath, MailMessageFormat.Msg);
							resultsReport.AppendLine(string.Format("Created MSG: {0}", msgFilePath));
						}
					}
					catch (Exception ex)
					{
						ProjectData.SetProjectError(ex);
						Exception exception = ex;
						resultsReport.AppendLine(string.Format("Error processing {0}: {1}", Path.GetFileName(pdfFile), exception.Message));
						ProjectData.ClearProjectError();
					}
				}
				// Quit ends both the browser and the driver process once every PDF has been
				// handled.
				driver.Quit();
				MessageBox.Show(this, resultsReport.ToString(), "MSG Creation Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void Button1_Click(object sender, EventArgs e)
		{
			// Prompt the user for the quote number.
			string quoteNumber = Interaction.InputBox("Enter the Contoso quote number (e.g. 3000195363743, 3000195363743/1, or 3000195363743.1):", "Enter Quote Number", "", -1, -1);
			// InputBox returns an empty string when cancelled, so cancelling shows the same
			// warning.
			if (string.IsNullOrWhiteSpace(quoteNumber))
			{
				MessageBox.Show(this, "You must enter a quote number to proceed.", "Missing Quote Number", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Build the URL using the helper function.
			string url = BuildDellQuoteUrl(quoteNumber);

			string downloadFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "VENOM", "DLDownloads");
			if (!Directory.Exists(downloadFolderPath))
			{
				Directory.CreateDirectory(downloadFolderPath);
			}

			ChromeOptions chromeOptions = new ChromeOptions();
			chromeOptions.AddArgument("headless");
			chromeOptions.AddArgument("disable-gpu");
			// Together these preferences make Chrome save PDFs straight into downloadFolderPath,
			// without a prompt and without opening its built-in viewer.
			chromeOptions.AddUserProfilePreference("download.prompt_for_download", false);
			chromeOptions.AddUserProfilePreference("download.default_directory", downloadFolderPath);
			chromeOptions.AddUserProfilePreference("plugins.always_open_pdf_externally", true);
			chromeOptions.AddUserProfilePreference("profile.default_content_setting_values.automatic_downloads", 1);

			ChromeDriver driver = new ChromeDriver(chromeOptions);

			try
			{
				driver.Navigate().GoToUrl(url);
				// The click target below must appear within 15 seconds, or Until throws and the
				// catch reports the error.
				WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(15.0));

				// PDFs already in the folder before the click are not counted as the new download.
				string[] existingPdfs = Directory.GetFiles(downloadFolderPath, "*.pdf");

				// Locate and click the element that initiates the PDF download.
				wait.Until<IWebElement>((IWebDriver d) => d.FindElement(By.Id("share-quote-preview"))).Click();

				// The folder is polled every 500 ms until this deadline, about 60 checks at most.
				DateTime timeoutEnd = DateTime.Now.AddSeconds(30.0);
				string downloadedFile = null;

				do
				{
					// Chrome keeps in-progress downloads under a different extension, so a file
					// only matches "*.pdf" once it is complete.
					string[] pdfFiles = Directory.GetFiles(downloadFolderPath, "*.pdf");
					foreach (string pdfFile in pdfFiles)
					{
						// Compares full paths against the snapshot taken before the click; a
						// download that reuses an existing file name is not detected as new.
						if (Array.IndexOf(existingPdfs, pdfFile) < 0)
						{
							downloadedFile = pdfFile;
							break;
						}
					}
					if (downloadedFile != null)
					{
						break;
					}
					// This runs on the UI thread, so the form does not respond while it waits.
					System.Threading.Thread.Sleep(500);
				} while (DateTime.Compare(DateTime.Now, timeoutEnd) < 0);

				if (downloadedFile != null)
				{
					MessageBox.Show(this, "Download complete: " + downloadedFile, "Download Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show(this, "PDF download did not complete within 30 seconds.", "Download Timeout", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception exception = ex;
				MessageBox.Show(this, "An error occurred: " + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ProjectData.ClearProjectError();
			}
			finally
			{
				// In finally, so the browser process is closed whether the download succeeded,
				// timed out or threw.
				driver.Quit();
			}
		}

		/// <summary>
		/// Creates DLDownloads, MSG_OUTPUT and SYSTEM under Desktop\VENOM. OUTPUT is created later
		/// by Button2_Click when it first writes the log.
		/// </summary>
		private void Form2_Load(object? sender, EventArgs? e)
		{
			try
			{
				string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				string venomPath = Path.Combine(desktopPath, "VENOM");
				CreateFolderIfNotExists(Path.Combine(venomPath, "DLDownloads"));
				CreateFolderIfNotExists(Path.Combine(venomPath, "MSG_OUTPUT"));
				CreateFolderIfNotExists(Path.Combine(venomPath, "SYSTEM"));
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception exception = ex;
				MessageBox.Show("Error initializing application folders: " + exception.Message, "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ProjectData.ClearProjectError();
			}
		}

		private void CreateFolderIfNotExists(string folderPath)
		{
			// Directory.CreateDirectory also builds any missing parent folders, so VENOM itself is
			// created by the first call.
			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}
		}

		private void Form2_Closing(object? sender, CancelEventArgs? e)
		{
			// Closing this form ends the whole application, not just this window.
			Application.Exit();
		}
		private void Button3_Click(object? sender, EventArgs? e)
		{
		}

		private void Button4_Click(object? sender, EventArgs? e)
		{
		}

	}
}
