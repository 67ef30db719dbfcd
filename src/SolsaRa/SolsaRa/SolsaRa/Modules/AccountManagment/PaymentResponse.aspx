<%@ Page Title="Payment result" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="SolsaRa.PaymentResponseControl" %>
<%@ Register TagPrefix="uc" TagName="PaymentReceiptControl" Src="~/WebUserControls/PaymentReceiptControl.ascx" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div id="dvPayment" runat="server">
                <div id="dvpayDetails" runat="server">
                    <asp:Panel ID="pnlReceipt" runat="server">
                        <uc:PaymentReceiptControl ID="PaymentReceiptControl" runat="server" />
                    </asp:Panel>
                </div>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
