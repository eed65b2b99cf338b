/*
 * Label that swaps each newline in its Text for an HTML line break, both when the text is stored
 * and when it is read back.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sam3_Controls
{
	/// <summary>
	/// Label convert, for the convert FROM \n TO &lt;br&gt;
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:Label runat=\"server\"></{0}:Label>")]
	public class LabelConvert : Label
	{
		[Category("Data"), DefaultValue(""), Bindable(true)]
		public override string Text
		{
			get 
			{
				String s = (String)ViewState["Text"]; 
				// A missing view-state entry reads as an empty string, not null.
				return ((s == null) ? String.Empty : s.Replace("\n","<br>")); 
			} 
			set 
			{ 
				ViewState["Text"] = (value == null) ? null : value.Replace("\n","<br>");  
			}
		}
	}
}
