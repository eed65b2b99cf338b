<%@ Page Language="C#" %>
<%@ Register TagPrefix="sam" Namespace="Sam3_Controls" Assembly="Sam3_Controls" %>
<html>
<body>
<form runat="server">
	<sam:LabelConvert runat="server" Text="First line
Second line" />
	<sam:CodeListDropDown runat="server" ConnectionString="<%$ ConnectionStrings:Codes %>" CategoryValue="Color"
		DataTextField="LookUpText" DataValueField="LookUpValue" HeaderText="Pick a color" ShowAllSelectionEnabled="true" />
	<sam:DataDropDownList runat="server" ConnectionString="<%$ ConnectionStrings:Codes %>" DataTable="Fruit"
		DataTextField="Name" DataValueField="Name" />
	<sam:CodeListCheckBoxList runat="server" ConnectionString="<%$ ConnectionStrings:Codes %>" CategoryValue="Size"
		DataTextField="LookUpText" DataValueField="LookUpValue" />
	<sam:CodeListListBox runat="server" ConnectionString="<%$ ConnectionStrings:Codes %>" CategoryValue="Shape"
		DataTextField="LookUpText" DataValueField="LookUpValue" />
	<sam:CodeListRadioButtonList runat="server" ConnectionString="<%$ ConnectionStrings:Codes %>" CategoryValue="Size"
		DataTextField="LookUpText" DataValueField="LookUpValue" />
</form>
</body>
</html>
