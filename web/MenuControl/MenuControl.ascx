<%@ Control Language="C#" Inherits="MenuControl_MenuControl" %>
<eo:Menu ID="Menu1" runat="server" Width="100%" />
