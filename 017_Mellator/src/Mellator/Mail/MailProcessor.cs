/*
 * Turns NAME=value arguments, given on the command line or as lines of .ini parameter files, into
 * a mail and sends it. ParseCommandLine fills a JobValues and keeps references to the most
 * recently added address, attachment, body part and parameter file, so follow-up settings such as
 * DISPLAYNAME, ATTACHMENTNAME or ENCODING modify that item. ProcessCommandLine then reads the
 * parameter files in turn with the same parser, carrying those references across. It raises all
 * collected errors together, picks a mail client, fills it from JobValues and sends. Afterwards it
 * deletes files marked for cleanup and writes a success or error status file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace Mellator.Mail {
  public class MailProcessor {
    public delegate void ShowProgressDelegate(string message);

    public delegate void ShowResultDelegate(string message);

    /// <summary>
    /// Holds everything parsed from the arguments before any mail client exists; the lists keep
    /// items in the order they appeared.
    /// </summary>
    class JobValues {

      public class Attachment {
        private string _FileName;

        public string FileName {
          get {
            return _FileName;
          }
          // Assigning FileName resets Name to the file-name part, e.g. C:\out\r.pdf gives r.pdf,
          // so an ATTACHMENTNAME given afterwards overrides it.
          set {
            _FileName = value;
            Name = Path.GetFileName(_FileName);
          }
        }

        public string Name { get; set; }

        public bool Cleanup { get; set; }
      }

      /// <summary>
      /// String holds literal text, File holds a path whose file-name part may be a wildcard
      /// pattern, and Base64 holds encoded bytes decoded with the part's Encoding.
      /// </summary>
      public enum BodyType {
        String,
        File,
        Base64
      }

      public class BodyPart {
        public BodyType Type { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// A non-empty BaseUrl is what makes BuildBody treat the part as HTML and rewrite its
        /// paths.
        /// </summary>
        public string BaseUrl { get; set; }

        public System.Text.Encoding Encoding { get; set; }

        public bool Cleanup { get; set; }
      }

      public class ParameterFileEntry {
        public string FileName { get; set; }

        public bool Cleanup { get; set; }
      }

      public class MailAddress {
        public string Address { get; set; }

        public string DisplayName { get; set; }
      }

      public string From { get; set; }

      public string ReturnReceiptTo { get; set; }

      public string StatusFile { get; set; }

      public string SmtpServer { get; set; }

      public int SmtpPort { get; set; }

      public string SmtpUser { get; set; }

      public string SmtpPassword { get; set; }

      public string SmtpRetry { get; set; }

      public bool SmtpSSL { get; set; }

      public bool Hidden { get; set; }

      public bool EmbedFiles { get; set; }

      public string ClientType { get; set; }

      public string Priority { get; set; }

      public bool ShowResult { get; set; }

      public bool ShowProgress { get; set; }

      /// <summary>
      /// Starts true, unlike the other flags, so the signature is included unless INCLUDESIGNATURE
      /// turns it off.
      /// </summary>
      public bool IncludeSignature { get; set; } = true;

      public bool Modal { get; set; }

      public List<MailAddress> To { get; } = new List<MailAddress>();

      public List<MailAddress> CC { get; } = new List<MailAddress>();

      public List<MailAddress> BCC { get; } = new List<MailAddress>();

      public List<Attachment> Attachments { get; } = new List<Attachment>();

      public List<BodyPart> Subject { get; } = new List<BodyPart>();

      public List<BodyPart> TextBody { get; } = new List<BodyPart>();

      public List<BodyPart> HtmlBody { get; } = new List<BodyPart>();

      /// <summary>
      /// ProcessCommandLine iterates this list while parameter files append to it.
      /// </summary>
      public List<ParameterFileEntry> ParameterFile { get; } = new List<ParameterFileEntry>();
    }

    /// <summary>
    /// Case-insensitive; accepts 1/yes/true and 0/no/false, and for null or anything else returns
    /// false with value set to false.
    /// </summary>
    static bool IsBoolean(string s, out bool value) {
      switch (s?.ToLower()) {
        case "1":
        case "yes":
        case "true":
          value = true;
          return true;

        case "0":
        case "no":
        case "false":
          value = false;
          return true;
      }

      value = default(bool);
      return false;
    }

    /// <summary>
    /// Splits each argument at its first '=', so a=b=c maps a to b=c and a bare flag maps to an
    /// empty string; names are lowered when not case-sensitive and a repeated name throws.
    /// </summary>
    public static Dictionary<string, string> Parse(string[] args, bool caseSensitive) {
      Dictionary<string, string> d = new Dictionary<string, string>();

      if (args == null) {
        return d;
      }

      foreach (var arg in args) {
        string parameter = "", argument = "";
        int i = arg.IndexOf("=", StringComparison.Ordinal);
        if (i == -1) {
          parameter = arg;
        }
        else {
          parameter = arg.Substring(0, i);
          if (arg.Length > (i + 1)) {
            argument = arg.Substring(i + 1, arg.Length - i - 1);
          }
        }

        if (!caseSensitive) {
          parameter = parameter.ToLower(System.Globalization.CultureInfo.CurrentCulture);
        }

        if (d.ContainsKey(parameter)) {
          throw new ArgumentException($"The command line argument '{parameter}' was used multiple times. Please make sure that it is only specified once.");
        }

        d.Add(parameter, argument);
      }
      return d;
    }

    /// <summary>
    /// UNC paths and anything containing a colon are returned as given. Other paths are combined
    /// with the directory and, if the file exists, normalised, so ..\x.txt under C:\a\b becomes
    /// C:\a\x.txt.
    /// </summary>
    static string GetAbsolutePath(string path, DirectoryInfo currentDirectoryInfo) {
      if (path.StartsWith(@"\\") || path.Contains(":")) {
        return path;
      }

      var filename = Path.GetFileName(path);
      var directory = Path.GetDirectoryName(path);
      string result = Path.Combine(currentDirectoryInfo.FullName, directory, filename);
      if (File.Exists(result)) {
        result = (new FileInfo(result)).FullName;
      }

      return result;
    }

    /// <summary>
    /// Handles one argument per array element and records any exception from an argument in errors,
    /// so parsing continues. The ref last* parameters let later arguments, including those in
    /// parameter files, modify items created earlier.
    /// </summary>
    static void ParseCommandLine(string[] args, DirectoryInfo currentDirectoryInfo, JobValues jv, List<string> errors, ref JobValues.Attachment lastAttachment, ref JobValues.MailAddress lastMailAddress, ref JobValues.BodyPart lastBodyPart, ref JobValues.ParameterFileEntry lastParameterFile) {
      for (int i = 0; i < args.Length; i++) {
        // Leading whitespace is dropped so indented parameter-file lines are recognised; the value
        // after '=' is kept untrimmed.
        string arg = args[i].TrimStart();

        try {
          string parameter = null, argument = null;

          // Lines starting with #, ; or // are comments, which lets parameter files carry remarks.
          if (arg.StartsWith("#") || arg.StartsWith(";") || arg.StartsWith("//")) {
            continue;
          }

          int index = arg.IndexOf("=", StringComparison.Ordinal);
          if (index == -1) {
            parameter = arg;
          }
          else {
            parameter = arg.Substring(0, index);
            if (arg.Length > (index + 1)) {
              argument = arg.Substring(index + 1, arg.Length - index - 1);
            }
          }

          // Names are matched case-insensitively; argument stays null when there is no '='.
          parameter = parameter?.Trim().ToUpper();

          if (string.IsNullOrEmpty(parameter)) {
            continue;
          }

          switch (parameter) {
            case "FROM":
              jv.From = argument;
              break;

            case "RETURNRECEIPTTO":
              jv.ReturnReceiptTo = argument;
              break;

            // Applies to the most recent TO, CC or BCC address; it is ignored before any address
            // is given.
            case "DISPLAYNAME":
              if (lastMailAddress == null) {
                break;
              }

              lastMailAddress.DisplayName = argument;
              break;

            case "TO":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastMailAddress = new JobValues.MailAddress {
                Address = argument
              };
              jv.To.Add(lastMailAddress);
              break;

            case "CC":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastMailAddress = new JobValues.MailAddress {
                Address = argument
              };
              jv.CC.Add(lastMailAddress);
              break;

            case "BCC":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastMailAddress = new JobValues.MailAddress {
                Address = argument
              };
              jv.BCC.Add(lastMailAddress);
              break;

            case "ATTACHMENT":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              // Relative paths resolve against currentDirectoryInfo, which is the parameter file's
              // own folder when the line came from a file.
              lastAttachment = new JobValues.Attachment {
                FileName = GetAbsolutePath(argument, currentDirectoryInfo)
              };
              jv.Attachments.Add(lastAttachment);
              break;

            case "ATTACHMENTNAME":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              if (lastAttachment == null) {
                break;
              }

              lastAttachment.Name = argument;
              break;

            case "ATTACHMENTCLEANUP":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              if (lastAttachment == null) {
                break;
              }

              lastAttachment.Cleanup = GetBoolArgument(argument, false);
              break;

            case "SUBJECT":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              // Literal SUBJECT, TEXTBODY and HTMLBODY parts do not become lastBodyPart, so a
              // following ENCODING or BODYCLEANUP targets the previous file or Base64 part.
              jv.Subject.Add(new JobValues.BodyPart {
                Type = JobValues.BodyType.String,
                Value = argument
              });
              break;

            case "TEXTBODY":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              jv.TextBody.Add(new JobValues.BodyPart {
                Type = JobValues.BodyType.String,
                Value = argument
              });
              break;

            case "HTMLBODY":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              jv.HtmlBody.Add(new JobValues.BodyPart {
                Type = JobValues.BodyType.String,
                Value = argument,
                BaseUrl = currentDirectoryInfo.FullName
              });
              break;

            case "SUBJECTFILE":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart = new JobValues.BodyPart {
                Type = JobValues.BodyType.File,
                Value = GetAbsolutePath(argument, currentDirectoryInfo)
              };
              jv.Subject.Add(lastBodyPart);
              break;

            case "TEXTBODYFILE":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart = new JobValues.BodyPart {
                Type = JobValues.BodyType.File,
                Value = GetAbsolutePath(argument, currentDirectoryInfo)
              };
              jv.TextBody.Add(lastBodyPart);
              break;

            case "HTMLBODYFILE":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart = new JobValues.BodyPart {
                Type = JobValues.BodyType.File,
                Value = GetAbsolutePath(argument, currentDirectoryInfo)
              };
              // HTML read from a file resolves relative paths against that file's folder.
              lastBodyPart.BaseUrl = Path.GetDirectoryName(lastBodyPart.Value);
              jv.HtmlBody.Add(lastBodyPart);

              break;

            case "TEXTBODYBASE64":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart = new JobValues.BodyPart {
                Type = JobValues.BodyType.Base64,
                Value = argument
              };
              jv.TextBody.Add(lastBodyPart);
              break;

            case "HTMLBODYBASE64":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart = new JobValues.BodyPart {
                Type = JobValues.BodyType.Base64,
                Value = argument,
                BaseUrl = currentDirectoryInfo.FullName
              };
              jv.HtmlBody.Add(lastBodyPart);
              break;

            case "ENCODING":
              Encoding e = null;

              // With no body part yet this throws, which the catch records as an error; an empty
              // value with a body part is ignored.
              if (lastBodyPart == null) {
                throw new Exception($"You cannot set the encoding to '{argument}' before you have specified something to set it on.");
              }

              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              if (lastBodyPart == null) {
                break;
              }

              // An all-digit value is taken as a code page number, e.g. 1252; names are matched
              // case-insensitively, and anything unrecognised throws as an invalid encoding.
              if (System.Text.RegularExpressions.Regex.IsMatch(argument, @"^\d+$")) {
                int codepage;
                if (int.TryParse(argument, out codepage)) {
                  e = System.Text.Encoding.GetEncoding(codepage);
                }
              }
              else {
                switch (argument.ToUpper()) {
                  case "ASCII":
                    e = System.Text.Encoding.ASCII;
                    break;

                  case "UTF7":
                    e = System.Text.Encoding.UTF7;
                    break;

                  case "UTF8":
                    e = System.Text.Encoding.UTF8;
                    break;

                  case "UTF16BE":
                    e = System.Text.Encoding.BigEndianUnicode;
                    break;

                  case "UTF16":
                  case "UTF16LE":
                  case "UNICODE":
                    e = System.Text.Encoding.Unicode;
                    break;
                }
              }

              if (e == null) {
                throw new ArgumentException($"Invalid encoding value '{argument}'.");
              }

              lastBodyPart.Encoding = e;

              break;

            case "BODYCLEANUP":
              if (lastBodyPart == null) {
                break;
              }

              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastBodyPart.Cleanup = GetBoolArgument(argument, false);
              break;

            case "PARAMETERFILE":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              lastParameterFile = new JobValues.ParameterFileEntry {
                FileName = GetAbsolutePath(argument, currentDirectoryInfo)
              };
              jv.ParameterFile.Add(lastParameterFile);
              break;

            case "PARAMETERFILECLEANUP":
              // An empty value means false; the setting applies to the most recently named
              // parameter file.
              bool cleanParameterFile = false;
              if (!string.IsNullOrEmpty(argument)) {
                cleanParameterFile = GetBoolArgument(argument, false);
              }
              if (lastParameterFile == null) {
                break;
              }

              lastParameterFile.Cleanup = cleanParameterFile;
              break;

            case "STATUSFILE":
              jv.StatusFile = GetAbsolutePath(argument, currentDirectoryInfo);
              break;

            case "SMTPSERVER":
              jv.SmtpServer = argument;
              break;

            case "SMTPPORT":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              int port;
              if (int.TryParse(argument, out port)) {
                jv.SmtpPort = port;
              }
              else {
                throw new ArgumentException($"Command line argument '{argument}' is not a valid SMTP port number.");
              }
              break;

            case "SMTPUSER":
              jv.SmtpUser = argument;
              break;

            case "SMTPPASSWORD":
              jv.SmtpPassword = argument;
              break;

            case "SMTPRETRY":
              jv.SmtpRetry = argument;
              break;

            // A missing or unrecognised value uses the given default, so a bare SMTPSSL enables
            // SSL while a bare HIDDEN leaves it off.
            case "SMTPSSL":
              jv.SmtpSSL = GetBoolArgument(argument, true);
              break;

            case "HIDDEN":
              jv.Hidden = GetBoolArgument(argument, false);
              break;

            case "EMBEDFILES":
              jv.EmbedFiles = GetBoolArgument(argument, true);
              break;

            case "INCLUDESIGNATURE":
              // Defaults to false here, so a bare INCLUDESIGNATURE turns the signature off.
              jv.IncludeSignature = GetBoolArgument(argument, false);
              break;

            case "CLIENTTYPE":
              if (string.IsNullOrEmpty(argument)) {
                break;
              }

              jv.ClientType = argument;
              break;

            case "PRIORITY":
              jv.Priority = argument;
              break;

            case "SHOWRESULT":
              jv.ShowResult = GetBoolArgument(argument, true);
              break;

            case "SHOWPROGRESS":
              jv.ShowProgress = GetBoolArgument(argument, true);
              break;

            default:
              if (!arg.StartsWith("#")) {
                // Unknown names are collected rather than thrown, so every mistake is reported at
                // once.
                errors.Add($"Command line argument '{arg}' is unknown.");
              }
              break;
          }
        }
        catch (Exception ex) {
          // Any failure in one argument, such as a bad port or encoding, becomes an error entry
          // and parsing moves on to the next argument.
          errors.Add($"Error processing argument '{arg}. {ex.Message}'");
        }
      }
    }

    /// <summary>
    /// Returns the parsed value when IsBoolean recognises v, else defaultValue; ("no", true) gives
    /// false and ("maybe", true) gives true.
    /// </summary>
    static bool GetBoolArgument(string v, bool defaultValue) {
      bool result = defaultValue;
      bool boolResult;

      if (IsBoolean(v, out boolResult)) {
        result = boolResult;
      }

      return result;
    }

    private static void ReadJsonParameterFile(FileInfo paramterFile, JobValues jv, List<string> errors, ref JobValues.Attachment lastAttachment, ref JobValues.MailAddress lastMailAddress, ref JobValues.BodyPart lastBodyPart, ref JobValues.ParameterFileEntry lastParameterFile) {
    }

    /// <summary>
    /// Each line of the file is parsed as one argument, with relative paths resolved against the
    /// file's directory. A missing file or a read failure is recorded in errors rather than thrown.
    /// </summary>
    static void ReadIniParameterFile(FileInfo parameterFile, JobValues jv, List<string> errors, ref JobValues.Attachment lastAttachment, ref JobValues.MailAddress lastMailAddress, ref JobValues.BodyPart lastBodyPart, ref JobValues.ParameterFileEntry lastParameterFile) {
      try {
        if (!parameterFile.Exists) {
          errors.Add($"The parameter file '{parameterFile.FullName}' does not exist.");
          return;
        }

        ParseCommandLine(File.ReadLines(parameterFile.FullName).ToArray(), parameterFile.Directory, jv, errors, ref lastAttachment, ref lastMailAddress, ref lastBodyPart, ref lastParameterFile);
      }
      catch (Exception ex) {
        errors.Add($"Error reading parameter file '{parameterFile.FullName}'. {ex.Message}");
      }
    }

    /// <summary>
    /// Chooses the reader by extension, ignoring case. A missing file or another extension throws
    /// out of ProcessCommandLine's parameter-file loop, which ends the run with an error status.
    /// </summary>
    static void ReadParameterFile(FileInfo paramterFile, JobValues jv, List<string> errors, ref JobValues.Attachment lastAttachment, ref JobValues.MailAddress lastMailAddress, ref JobValues.BodyPart lastBodyPart, ref JobValues.ParameterFileEntry lastParameterFile) {
      if (!paramterFile.Exists) {
        throw new FileNotFoundException($"The parameter file '{paramterFile.FullName}' was not found.");
      }

      switch (paramterFile.Extension.ToLower()) {
        case ".json":
          ReadJsonParameterFile(paramterFile, jv, errors, ref lastAttachment, ref lastMailAddress, ref lastBodyPart, ref lastParameterFile);
          break;

        case ".ini":
          ReadIniParameterFile(paramterFile, jv, errors, ref lastAttachment, ref lastMailAddress, ref lastBodyPart, ref lastParameterFile);
          break;

        default:
          throw new Exception($"The parameter file '{paramterFile.FullName}' has an unknown extension.");
      }
    }

    /// <summary>
    /// Builds a mail, and sends it according to the given command line parameters
    /// </summary>
    public static void ProcessCommandLine(string[] args, DirectoryInfo currentDirectoryInfo, ShowProgressDelegate showProgress, ShowResultDelegate showResult, bool showProgressDefault, bool showResultDefault) {
      // Drops a leading argument that names this executable, so args work whether or not the
      // program name is included. A host with no entry assembly, such as a COM client, drops none.
      if (args.Length != 0) {
        var fullPath = Assembly.GetEntryAssembly()?.Location.ToUpper();
        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(args[0].ToUpper());
        var expected = Path.GetFileNameWithoutExtension(fullPath);
        // Names are compared uppercased and without extension, so an argument mellator matches an
        // entry assembly at C:\Tools\Mellator.exe.
        if (fileNameWithoutExtension == expected) {
          args = args.Skip(1).ToArray();
        }
      }

      List<string> errors = new List<string>();
      // Collects the key=value lines written to the status file at the end.
      StringBuilder statusFile = new StringBuilder();
      // The caller's defaults apply unless SHOWPROGRESS or SHOWRESULT overrides them.
      JobValues jv = new JobValues {
        ShowProgress = showProgressDefault,
        ShowResult = showResultDefault
      };

      try {
        // Declared here so the latest items persist from the command line into every parameter
        // file.
        JobValues.Attachment lastAttachment = null;
        JobValues.MailAddress lastMailAddress = null;
        JobValues.BodyPart lastBodyPart = null;
        JobValues.ParameterFileEntry lastParameterFile = null;

        ParseCommandLine(args, currentDirectoryInfo, jv, errors, ref lastAttachment, ref lastMailAddress, ref lastBodyPart, ref lastParameterFile);

        // Parameter files named inside parameter files are appended to this list while it is being
        // iterated, and are read in turn.
        for (int pfIndex = 0; pfIndex < jv.ParameterFile.Count; pfIndex++) {
          var pf = jv.ParameterFile[pfIndex];
          ReadParameterFile(new FileInfo(pf.FileName), jv, errors, ref lastAttachment, ref lastMailAddress, ref lastBodyPart, ref lastParameterFile);
        }

        // All parameter errors are raised together, one per line, before any mail client is
        // created.
        if (errors.Count > 0) {
          throw new Exception("Error in parameter values:\n" + string.Join("\n", errors));
        }

        MailClientType clientType;
        // A missing or unrecognised client type falls back to Auto, which is then detected.
        if (!Enum.TryParse(jv.ClientType, true, out clientType)) {
          clientType = MailClientType.Auto;
        }

        if (clientType == MailClientType.Auto) {
          clientType = MailHelper.DetectClientType();
        }

        GenericMailClient mail;
        // Only Outlook, MAPI, SMTP and MailTo clients are created; any other detected value
        // throws.
        switch (clientType) {
          case MailClientType.Outlook:
            mail = new OutlookMail();
            break;

          case MailClientType.MAPI:
            mail = new MapiMail();
            break;

          case MailClientType.SMTP:
            mail = new SmtpMail();
            break;

          case MailClientType.MailTo:
            mail = new MailtoMail();
            break;

          default:
            throw new Exception($"Cannot create a mail client of type '{clientType}'.");
        }

        // Without FROM the client keeps its own sender.
        if (!string.IsNullOrEmpty(jv.From)) {
          mail.From = new MailAddress(jv.From);
        }

        mail.ReturnReceiptTo = jv.ReturnReceiptTo;

        foreach (var to in jv.To) {
          var mailAddress = new MailAddress(to.Address, to.DisplayName);
          mail.Recipients.Add(mailAddress);
        }

        foreach (var cc in jv.CC) {
          var mailAddress = new MailAddress(cc.Address, cc.DisplayName);
          mail.RecipientsCC.Add(mailAddress);
        }

        foreach (var bcc in jv.BCC) {
          var mailAddress = new MailAddress(bcc.Address, bcc.DisplayName);
          mail.RecipientsBCC.Add(mailAddress);
        }

        foreach (var attachment in jv.Attachments) {
          mail.Attachments.Add(attachment.FileName);
          MailAttachment added;
          // The display name is copied onto the attachment entry keyed by its file name after it
          // is added.
          if (mail.Attachments.TryGetValue(attachment.FileName, out added)) {
            added.Name = attachment.Name;
          }
        }

        // Each field is the concatenation of all its parts in the order given.
        mail.Subject = BuildBody(jv.Subject);
        mail.Body.HTML = BuildBody(jv.HtmlBody);
        mail.Body.Text = BuildBody(jv.TextBody);

        mail.IncludeSignature = jv.IncludeSignature;
        mail.Hidden = jv.Hidden;
        mail.EmbedFiles = jv.EmbedFiles;
        mail.Modal = jv.Modal;
        mail.SetPriority(jv.Priority);

        // Server settings are passed on only for the SMTP client.
        if (clientType == MailClientType.SMTP) {
          mail.Server = jv.SmtpServer;
          mail.Port = jv.SmtpPort;
          mail.User = jv.SmtpUser;
          mail.Password = jv.SmtpPassword;
          mail.UseSsl = jv.SmtpSSL;
          mail.Retry = jv.SmtpRetry;
          // Retry intervals are split on comma, semicolon or space and parsed with the invariant
          // culture, so 5, 30;60 gives 5, 30 and 60; a non-number throws and the run ends with an
          // error status.
          mail.RetryIntervals = (jv.SmtpRetry ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(r => double.Parse(r, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        if (jv.ShowProgress) {
          showProgress?.Invoke("Sending mail.");
        }

        // Any failure here skips cleanup and the success status, going straight to the error
        // handling.
        mail.Send();

        // Files marked for cleanup are deleted once the mail is sent.
        foreach (var file in jv.Attachments.Where(a => a.Cleanup).Select(a => a.FileName)
          .Concat(jv.TextBody.Concat(jv.HtmlBody).Concat(jv.Subject).Where(b => b.Cleanup && b.Type == JobValues.BodyType.File).Select(b => b.Value))
          .Concat(jv.ParameterFile.Where(p => p.Cleanup).Select(p => p.FileName))) {
          // Only File body parts are deleted, since the other part types carry no path.
          File.Delete(file);
        }

        if (jv.ShowResult) {
          showResult("Mail was sent.");
        }

        // The status file holds Status=success, or Status=error plus an ErrorMessage line.
        statusFile.AppendLine("Status=success");
      }
      catch (Exception ex) {
        // Only the first inner exception's message is appended.
        string message = ex.Message + (ex.InnerException != null ? (" " + ex.InnerException.Message) : string.Empty);
        if (jv.ShowResult) {
          showResult("Error sending mail.\n" + message);
        }

        statusFile.AppendLine("Status=error");
        // Line breaks become a literal backslash-n so the message stays on one line; a\r\nb is
        // written as a\nb.
        statusFile.AppendLine("ErrorMessage=" + message.Replace("\r", "").Replace("\n", "\\n"));
      }

      // Written after either outcome when STATUSFILE was given; it is outside the try, so a write
      // failure reaches the caller.
      if (!string.IsNullOrEmpty(jv.StatusFile)) {
        File.WriteAllText(jv.StatusFile, statusFile.ToString());
      }
    }

    /// <summary>
    /// Joins the parts with no separator. A part with a BaseUrl is treated as HTML and its paths
    /// are made absolute.
    /// </summary>
    static string BuildBody(List<JobValues.BodyPart> bodyParts) {
      var body = new StringBuilder();

      foreach (var part in bodyParts) {
        bool isEmbeddable = !string.IsNullOrEmpty(part.BaseUrl);
        string text;

        switch (part.Type) {
          case JobValues.BodyType.String:
            text = part.Value;
            if (isEmbeddable) {
              text = HtmlHelper.MakePathsAbsolute(text, part.BaseUrl);
            }

            body.Append(text);
            break;

          case JobValues.BodyType.File:
            string value = part.Value.Trim();
            string directory = Path.GetDirectoryName(value);

            // The file-name part may be a wildcard, and every matching file in the folder is
            // appended; a missing folder makes the part contribute nothing.
            if (Directory.Exists(directory)) {
              foreach (var file in Directory.GetFiles(directory, Path.GetFileName(value))) {
                FileInfo di = new FileInfo(file);
                if (di.Exists) {
                  // Without an explicit encoding, File.ReadAllText detects a byte-order mark and
                  // otherwise reads UTF-8.
                  if (part.Encoding == null) {
                    text = File.ReadAllText(di.FullName);
                  }
                  else {
                    text = File.ReadAllText(di.FullName, part.Encoding);
                  }

                  if (isEmbeddable) {
                    // File parts resolve paths against each matched file's own folder rather than
                    // BaseUrl.
                    text = HtmlHelper.MakePathsAbsolute(text, di.Directory.FullName);
                  }
                  body.Append(text);
                }
              }
            }
            break;

          case JobValues.BodyType.Base64:
            // Decoded bytes are read with the part's encoding, or Encoding.Default when none was
            // set.
            text = (part.Encoding ?? Encoding.Default).GetString(System.Convert.FromBase64String(part.Value));
            if (isEmbeddable) {
              text = HtmlHelper.MakePathsAbsolute(text, part.BaseUrl);
            }
            body.Append(text);
            break;
        }
      }

      return body.ToString();
    }
  }
}
