<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolsaRa.PaymentReceiptControl" %>
<asp:DetailsView ID="ReceiptView" runat="server" AutoGenerateRows="true" />
