<%@ Page Language="C#" AutoEventWireup="true" Inherits="SolsaRa.ProcessACS" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Processing payment</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
