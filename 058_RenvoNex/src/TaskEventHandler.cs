using Spire.License;

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void TaskEventHandler(object sender, TaskEventArgs e);
