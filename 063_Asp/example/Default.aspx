<%-- Example page for 063's WebForms viewer: shows PdfViewer; ?file=name.pdf loads a PDF of this folder. --%>
<%@ Page Language="C#" %>
<%@ Register Assembly="Spire.PdfViewer.Asp" Namespace="Spire.PdfViewer.Asp" TagPrefix="spire" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        string file = Request.QueryString["file"];
        if (!IsPostBack && !string.IsNullOrEmpty(file))
            Viewer.LoadFromFile("~/" + System.IO.Path.GetFileName(file));
    }
</script>
<!DOCTYPE html>
<html>
<head><title>PdfViewer example</title></head>
<body>
    <form id="Form" runat="server">
        <spire:PdfViewer ID="Viewer" runat="server" Width="800" Height="600" />
    </form>
</body>
</html>
