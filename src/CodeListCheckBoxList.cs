using System;
using System.Data.SqlClient;
using System.Data; 
using System.ComponentModel; 
using System.Drawing; 
using System.Web; 
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sam3_Controls
{
	/// <summary>
	/// Custom Control that creates a check box list bound to a code list.
	/// </summary>   
	[DefaultProperty("Text"), ToolboxData( "<{0}:CodeListCheckBoxList runat=server></{0}:CodeListCheckBoxList>" )]
	public class CodeListCheckBoxList: CheckBoxList 
	{ 
		private string samConnectionString; 
		private string samCategoryValue; 
		private string samExtraCondition;

		/// <value>
		/// Provides the category view for use with the control.
		/// </value>
		[Category("Data"), Bindable(true), DefaultValue("")]
			public string CategoryValue 
		{
			get 
			{  
				return samCategoryValue; 
			} 
			set 
			{  
				samCategoryValue = value; 
			}
		}

		/// <value>
		/// Builds your connection to the database.
		/// </value>
		[Category("Data"), DefaultValue(""), Bindable(true)]
			public string ConnectionString 
		{
			get 
			{  
				return samConnectionString; 
			} 
			set 
			{  
				samConnectionString = value; 
			}
		}
		
		/// <value>
		/// Provides temporary or extra conditions to the SQL Statement
		/// that are appended to the end of the statement.  Can be used
		/// to filter the returns of the control.
		/// </value>
		[Category("Data"), DefaultValue(""), Bindable(true)]
			public string ExtraCondition
		{
			get {return samExtraCondition;}	 
			set {samExtraCondition = value;}
		}


		protected override void Render(HtmlTextWriter output)
		{
			// ForeColor is reset to black on every render, so a color set in markup or code never
			// shows.
			this.ForeColor = Color.Black;

			base.Render(output);
		} 


		/// <summary>
		/// Automatic binding goes through the DataBind override below, so the database is queried
		/// whenever RequiresDataBinding is set.
		/// </summary>
		protected override void EnsureDataBound()
		{
			try
			{
				if (RequiresDataBinding == true) 
				{ 
					DataBind(); 
				} 
			}
			catch (Exception ex)
			{
				throw ex; 
			}
		}


		public override void DataBind() 
		{
			string strSQL ="";

			try 
			{
				// Validation runs before any SQL is built, so missing properties fail with one
				// message instead of a database error.
				Check(); 

				//start of first SQL 			
				strSQL +=  String.Format("SELECT {0}, {1} FROM smart.sam_System_CodeList  Where LookUpCategory = @CategoryValue and Status = 1 {2} ", 
										DataTextField, DataValueField, samExtraCondition);
			

				// The field names go into the query text as column names. ExtraCondition is
				// appended as written after "Status = 1", so it must start with its own AND or OR;
				// a null ExtraCondition formats as nothing. Only CategoryValue is sent as a
				// parameter.
				DataSource = GetDataSet(strSQL,samConnectionString, new SqlParameter("@CategoryValue", samCategoryValue));
				base.DataBind();
			}
			catch (Exception ex) 
			{
				throw ex; 
			}
		}

		private DataSet GetDataSet(string SQL, string ConnectionString, params SqlParameter[] Parameters) 
		{
			try
			{

				DataSet ds = new DataSet(); 

				// Fill opens and closes the connection itself.
				SqlDataAdapter da = new SqlDataAdapter(SQL, ConnectionString); 

				da.SelectCommand.Parameters.AddRange(Parameters); 

				da.Fill(ds); 

				return ds; 
			}
			catch (Exception ex) 
			{
				throw ex; 
			}
		}

		private void Check() 
		{
			// Every name except DataTextField is added with a leading ", ". If only CategoryValue
			// is missing, the message reads "These properties are required: , CategoryValue".
			string ErrMsg =""; 
 

			// ListControl returns an empty string for an unset field name, so these two need no
			// null check.
			if (DataTextField.Trim() == "")  
				ErrMsg += "DataTextField"; 
			
			if (DataValueField.Trim() == "")  
				ErrMsg += ", DataValueField"; 

			if (samCategoryValue == null || samCategoryValue.Trim() == "")  
				ErrMsg += ", CategoryValue"; 

			if (samConnectionString == null || samConnectionString.Trim() == "") 
				ErrMsg += ", ConnectionString"; 


			if (ErrMsg != "") 
			{
				ErrMsg = "These properties are required: " + ErrMsg ; 
				throw new System.ApplicationException(ErrMsg);
			}
		}
	}
}
