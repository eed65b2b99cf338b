using System;
using System.Collections; 
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web; 

namespace Sam3_Controls
{
	/// <summary>
	/// Type converter that returns a list of all of the available
	/// databinding fields during design time.
	/// </summary>
	public class CheckBoxListConvert: StringConverter 
	{   
		/// <summary>
		/// Returning true makes the property grid offer the IDs gathered below as a drop-down list.
		/// Typed text is still accepted, because the values are not marked exclusive.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			
			return true; 
		}
 
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{		 
			ArrayList checkBoxListIds = new ArrayList();  

			foreach( Control c in context.Container.Components )
			{ 
				//One more compare is to check for CheckBoxList, to make sure that all we are dropping is CheckBoxList control, and not anything else. 
				try  
				{ 
					// This is an exact type match, so controls derived from CheckBoxList,
					// including CodeListCheckBoxList, are not listed.
					if ( c.GetType() == typeof(System.Web.UI.WebControls.CheckBoxList) )  
					{ 
						if ( c.ID.StartsWith("_ctl") ) 
						{ 
							// Example: "_ctl0_Orders" has its second underscore at index 5, so
							// Remove(0, 6) leaves "Orders". With no second underscore, IndexOf
							// gives -1 and nothing is removed.
							checkBoxListIds.Add(c.ID.Remove(0, c.ID.IndexOf('_',1) +1));   //removes up to second instance of _ from string
						}
						else 
						{ 
							checkBoxListIds.Add(c.ID);
						} 
					} 
				} 
				catch (Exception ex)  
				{  
					throw ex;
				} 
			 
			} 
			return new StandardValuesCollection(checkBoxListIds);
		} 
	}
}
