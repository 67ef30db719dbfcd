<%@ Page Title="Payment" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="SolsaRa.Modules.AccountManagment.PaymentConfirmation" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <div id="dvPayment" runat="server">
        <div id="dvpayDetails" runat="server">
            <div id="dvOneTimeTopUpAmount" runat="server">
                <asp:Label ID="Label1" runat="server" Text="Invoice amount" />
            </div>
            <div id="dvNewCard" runat="server">
                <asp:Label ID="Label2" runat="server" Text="Card number" />
                <asp:Label ID="lblExpiry" runat="server" Text="Expiry date" />
                <asp:Label ID="lblCVC" runat="server" Text="CVC" />
            </div>
            <div id="dvPayButton" runat="server">
                <asp:Button ID="btnPayNow" runat="server" Text="Pay Now" />
            </div>
        </div>
    </div>
</asp:Content>
