<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolsaRa.WebUserControls.MessageBox" %>
<div id="<%= WrapperElementId %>">
    <asp:Panel ID="MessageBoxInterface" runat="server" Visible="false">
        <asp:Literal ID="AlertMessage" runat="server" />
    </asp:Panel>
</div>
