using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading;
using Mellator.Mail;
using Outlook = Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mellator.Mail.Tests
{
    public class MailTests : IDisposable
    {
        // The local SMTP server that .ci/run starts: it stores each message it takes in a Maildir.
        const string SmtpServer = "SMTPSERVER=127.0.0.1", SmtpPort = "SMTPPORT=2525";
        const string Maildir = "/tmp/mellator-mail/new";

        readonly string dir = Path.Combine(Path.GetTempPath(), "mellator-" + Guid.NewGuid().ToString("N"));
        readonly List<string> results = new List<string>();

        public MailTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        string Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text);
            return name;
        }

        string Run(params string[] args)
        {
            MailProcessor.ProcessCommandLine(args.Concat(new[] { "STATUSFILE=status.txt" }).ToArray(), new DirectoryInfo(dir), null, results.Add, false, true);
            return File.ReadAllText(Path.Combine(dir, "status.txt"));
        }

        static string[] Delivered(string subject)
        {
            return Directory.GetFiles(Maildir).Select(File.ReadAllText).Where(m => m.Contains("Subject: " + subject)).ToArray();
        }

        [Fact]
        public void SmtpRunDeliversOneMessageAndWritesStatusFile()
        {
            string subject = "Report " + Guid.NewGuid().ToString("N");
            Write("body.html", "<html><body><h1>Monthly figures</h1></body></html>");
            Write("data.csv", "a;b");

            string status = Run("CLIENTTYPE=SMTP", SmtpServer, SmtpPort, "FROM=sender@example.com",
                "TO=anna@example.com", "DISPLAYNAME=Anna Berg", "TO=carl@example.com", "SUBJECT=" + subject,
                "HTMLBODYFILE=body.html", "ATTACHMENT=data.csv", "ATTACHMENTNAME=figures.csv", "ATTACHMENTCLEANUP=yes", "PRIORITY=high");

            Assert.Equal("Status=success" + Environment.NewLine, status);
            Assert.Equal(new[] { "Mail was sent." }, results);
            string message = Assert.Single(Delivered(subject));
            Assert.Contains("To: \"Anna Berg\" <anna@example.com>, carl@example.com", message);
            Assert.Contains("<h1>Monthly figures</h1>", message);
            Assert.Contains("filename=figures.csv", message);
            Assert.Contains("X-Priority: 1", message);
            Assert.False(File.Exists(Path.Combine(dir, "data.csv")));
        }

        [Fact]
        public void SmtpRunWithoutRecipientEndsWithItsError()
        {
            string status = Run("CLIENTTYPE=SMTP", SmtpServer, SmtpPort, "FROM=sender@example.com", "SUBJECT=none");

            Assert.Equal("Status=error" + Environment.NewLine + "ErrorMessage=There must be at least one To, CC, or BCC recipient when sending via SMTP." + Environment.NewLine, status);
            Assert.StartsWith("Error sending mail.", Assert.Single(results));
        }

        [Fact]
        public void BareSslFlagAsksForTlsAndRetryWaitsBetweenAttempts()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            string status = Run("CLIENTTYPE=SMTP", SmtpServer, SmtpPort, "SMTPSSL", "SMTPRETRY=0.4;0.4", "FROM=sender@example.com", "TO=anna@example.com");

            Assert.Contains("Server does not support secure connections.", status);
            Assert.True(watch.Elapsed.TotalSeconds >= 0.8);
        }

        [Fact]
        public void IniParameterFileLinesActAsArguments()
        {
            string subject = "Ini " + Guid.NewGuid().ToString("N");
            string body = Convert.ToBase64String(Encoding.UTF8.GetBytes("Grüße"));
            Write("job.ini", string.Join("\n", "# parameters", "; more", "CLIENTTYPE=SMTP", SmtpServer, SmtpPort,
                "FROM=sender@example.com", "TO=dora@example.com", "SUBJECT=" + subject, "TEXTBODYBASE64=" + body, "ENCODING=UTF8"));

            Assert.Equal("Status=success" + Environment.NewLine, Run("PARAMETERFILE=job.ini"));
            string message = Assert.Single(Delivered(subject));
            Assert.Contains("dora@example.com", message);
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("Grüße")), message);
        }

        [Fact]
        public void ParameterFileNamedInAParameterFileIsReadToo()
        {
            Write("inner.ini", "COLOUR=red");
            Write("outer.ini", "PARAMETERFILE=inner.ini");

            Assert.Contains("Command line argument 'COLOUR=red' is unknown.", Run("PARAMETERFILE=outer.ini"));
        }

        [Fact]
        public void ArgumentErrorsAreCollectedIntoOneError()
        {
            string status = Run("ENCODING=UTF8", "SMTPPORT=abc", "COLOUR=red", "TO=anna@example.com");

            Assert.StartsWith("Status=error", status);
            Assert.Contains("Error in parameter values:", status);
            Assert.Contains("You cannot set the encoding to 'UTF8' before you have specified something to set it on.", status);
            Assert.Contains("Command line argument 'abc' is not a valid SMTP port number.", status);
            Assert.Contains("Command line argument 'COLOUR=red' is unknown.", status);
        }

        [Fact]
        public void OutlookRunSendsHiddenItemThroughOutlook()
        {
            Write("a.txt", "x");
            Outlook.Application.SentItems.Clear();

            Assert.Equal("Status=success" + Environment.NewLine, Run("CLIENTTYPE=outlook", "HIDDEN=yes", "TO=anna@example.com", "CC=carl@example.com",
                "SUBJECT=Hi", "TEXTBODY=Plain text", "ATTACHMENT=a.txt", "ATTACHMENTNAME=notes.txt", "PRIORITY=low"));

            var item = Assert.Single(Outlook.Application.SentItems);
            Assert.Equal("anna@example.com", item.To);
            Assert.Equal("carl@example.com", item.CC);
            Assert.Equal(Outlook.OlImportance.olImportanceLow, item.Importance);
            Assert.Equal("Plain text", item.Body);
            Assert.Equal("notes.txt", Assert.Single(item.Attachments).DisplayName);
        }

        [Fact]
        public void ReturnReceiptToAsksSmtpAndOutlookForAReceipt()
        {
            string subject = "Receipt " + Guid.NewGuid().ToString("N");
            Run("CLIENTTYPE=SMTP", SmtpServer, SmtpPort, "FROM=sender@example.com", "TO=anna@example.com", "SUBJECT=" + subject, "RETURNRECEIPTTO=receipts@example.com");
            Assert.Contains("Disposition-Notification-To: receipts@example.com", Assert.Single(Delivered(subject)));

            Outlook.Application.SentItems.Clear();
            Run("CLIENTTYPE=outlook", "HIDDEN=yes", "TO=anna@example.com", "RETURNRECEIPTTO=receipts@example.com");
            Assert.True(Assert.Single(Outlook.Application.SentItems).ReadReceiptRequested);
        }

        [Fact]
        public void MapiRunHandsTheMailToSimpleMapi()
        {
            Write("a.txt", "x");

            Assert.Equal("Status=success" + Environment.NewLine, Run("CLIENTTYPE=MAPI", "TO=anna@example.com", "BCC=carl@example.com", "SUBJECT=Hi", "ATTACHMENT=a.txt"));
        }

        [Fact]
        public void MailtoRunOpensLinkWithFirstRecipientSubjectAndBody()
        {
            // The host opens the link; here an executable named as the expected link stands for it.
            string link = Path.Combine(dir, "mailto:anna@example.com?Subject=Hi&Body=<p>Hello");
            File.WriteAllText(link, "#!/bin/sh\ntouch opened\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + link + "\"").WaitForExit();
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                Assert.Equal("Status=success" + Environment.NewLine, Run("CLIENTTYPE=MailTo", "TO=anna@example.com", "TO=carl@example.com", "SUBJECT=Hi", "TEXTBODY=Plain", "HTMLBODY=<p>Hello"));
            }
            finally { Environment.CurrentDirectory = cwd; }
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "opened")); i++) Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(dir, "opened")));
        }

        [Fact]
        public void DetectClientTypePrefersOutlookElseMapi()
        {
            Assert.Equal(MailClientType.Outlook, MailHelper.DetectClientType());
            Outlook.Application.Installed = false;
            try { Assert.Equal(MailClientType.MAPI, MailHelper.DetectClientType()); }
            finally { Outlook.Application.Installed = true; }
        }

        [Fact]
        public void RecipientsParseNamesAddressesAndDropsInvalidEntries()
        {
            var recipients = MailRecipients.Parse("Anna Berg <anna@example.com>; carl@example.com, not-an-address");

            Assert.Equal(new[] { "anna@example.com", "carl@example.com" }, recipients.Keys.ToArray());
            Assert.Equal("Anna Berg", recipients["anna@example.com"].DisplayName);
            recipients.Add(new MailAddress("carl@example.com", "Carl"));
            Assert.Equal("Carl", recipients["carl@example.com"].DisplayName);
        }

        [Fact]
        public void AttachmentListTakesWildcardsAndKeepsEachFileOnce()
        {
            Write("a.txt", "1");
            Write("b.txt", "2");
            var attachments = new MailAttachments();

            attachments.Add(Path.Combine(dir, "*.txt") + "|" + Path.Combine(dir, "a.txt"));

            Assert.Equal(new[] { "a.txt", "b.txt" }, attachments.Values.Select(a => a.Name).OrderBy(n => n).ToArray());
            Assert.Throws<Exception>(() => attachments.Add(Path.Combine(dir, "missing", "*.txt")));
        }

        [Fact]
        public void EmbedFilesLinksEachLocalImageOnceByContentId()
        {
            string image = Path.Combine(dir, "logo.png");
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
            var message = new ExtendedMailMessage { Body = $"<img src=\"{image}\"><img src='{image}'><img src=\"http://example.com/x.png\">" };

            message.EmbedFiles();

            var view = Assert.Single(message.AlternateViews);
            var resource = Assert.Single(view.LinkedResources);
            Assert.Equal("1", resource.ContentId);
            Assert.Equal("image/png", resource.ContentType.MediaType);
            string html = new StreamReader(view.ContentStream).ReadToEnd();
            Assert.Equal("<img src=\"cid:1\"><img src=\"cid:1\"><img src=\"http://example.com/x.png\">", html);
        }

        [Fact]
        public void MakePathsAbsoluteRebasesRelativePathsOnly()
        {
            string html = HtmlHelper.MakePathsAbsolute("<img src=\"img/a.png\"><img src=cid:1><LINK href='http://example.com/s.css'>", @"C:\site");

            Assert.Equal("<img src=\"C:\\site\\img\\a.png\"><img src=cid:1><LINK href='http://example.com/s.css'>", html);
        }
    }
}
