using System;
using System.Data.SqlClient;
using System.Data; 
using System.Collections.Generic; 
using System.Web; 
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sam3_Controls
{
	/// <summary>
	/// Custom Control that is for pulling data from a table, instead of the code lists.
	/// </summary>
	[DefaultProperty("DataTable"), ToolboxData("<{0}:DataDropDownList runat=server></{0}:DataDropDownList>")]
	public class DataDropDownList : DropDownList
	{ 
		private string samConnectionString; 
		private string samDataTable; 
		private bool samShowAllSelectionEnabled = false ; 
		private string samShowAllText;
		private string samHeaderText; 
		private string samExtraCondition; 

		/// <value>
		/// Provides the datatable to be used with the control.
		/// </value>
		[Bindable(true), Category("Data"), DefaultValue("")]
		public string DataTable  
		{
			get 
			{  
				return samDataTable; 
			} 
			set 
			{  
				samDataTable = value; 
			}
		}

		/// <value>
		/// Builds your connection to the database.
		/// </value>
		[Bindable(true), Category("Data"), DefaultValue("")]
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
		/// When true, adds an extra row allowing the users to select all of the records.
		/// </value>
		[Category("Data"), Bindable(true), DefaultValue("false")]
			public bool ShowAllSelectionEnabled 
		{
			get 
			{  
				return samShowAllSelectionEnabled; 
			} 
			set 
			{  
				samShowAllSelectionEnabled = value; 
			}
		}
		
		/// <value>
		/// Overrides the default text of "-- ALL --" for ill cases where 
		/// ShowAllSelectionEnabled is true, or there is a conflict with 
		/// the appearance of data on the webpage.
		/// </value>
		[Category("Data"), Bindable(true), DefaultValue("")]
			public string ShowAllText
		{
			get {return samShowAllText;}
			set {samShowAllText = value;}
		}
		
		/// <value>
		/// If set, an extra row is added to the top of the ddl at position 0,
		/// containing this values information.  This also overrides the 
		/// selected text for the first instance if ShowAllSelectionEnabled is 
		/// also true.
		/// </value>
		[Category("Data"), Bindable(true), DefaultValue("")]
		public string HeaderText 
		{
			get 
			{  
				return samHeaderText; 
			} 
			set 
			{  
				samHeaderText = value; 
			}
		} 

		/// <value>
		/// Provides temporary or extra conditions to the SQL Statement
		/// that are appended to the end of the statement.  Can be used
		/// to filter the returns of the control.
		/// </value>
		[Category("Data"), Bindable(true), DefaultValue("")]
			public string ExtraCondition
		{
			get {return samExtraCondition;}	 
			set {samExtraCondition = value;}
		}

		protected override void Render(HtmlTextWriter output)
		{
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
				if (RequiresDataBinding) 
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
			List<SqlParameter> parameters = new List<SqlParameter>();

			try 
			{
				Check(); 

				//starting query. 
				if (HeaderText != "" &&  HeaderText != null) //null overrides 
				{
					// The header row gets value '-1' and the ALL row gets '0'. Each optional row
					// ends in UNION, so the table SELECT below must always come after them.
					strSQL = String.Format("SELECT @HeaderText As {0}, '-1' As {1} UNION ", 
											DataTextField, DataValueField); 
					parameters.Add(new SqlParameter("@HeaderText", HeaderText));
				}


				// This block and the next are exclusive. A null or empty ShowAllText falls back to
				// the literal "-- ALL --"; any other text is sent as @ShowAllText.
				if (ShowAllSelectionEnabled == true && (ShowAllText == null ||  ShowAllText == "")) 
					strSQL += String.Format("SELECT '-- ALL --' As {0}, '0' As {1} UNION ",
											DataTextField, DataValueField);

				//Added the showalltext for appending 
				if (ShowAllSelectionEnabled == true && ShowAllText != null &&  ShowAllText != "") 
				{
					strSQL += String.Format("SELECT @ShowAllText As {0}, '0' As {1} UNION ",
						DataTextField, DataValueField);
					parameters.Add(new SqlParameter("@ShowAllText", ShowAllText));
				}

				// A single-column query is used only when text and value share one column and no
				// header or ALL row comes first, because those rows have two columns and UNION
				// parts must match. Example: both fields "State" plus a HeaderText give "SELECT
				// distinct State, State FROM ...".
				if (DataTextField == DataValueField && strSQL == "") 
					strSQL += String.Format("SELECT distinct {0} FROM {1}", 
											DataTextField, samDataTable); 
				else 
					strSQL += String.Format("SELECT distinct {0}, {1} FROM {2}", 
											DataTextField, DataValueField, samDataTable); 

				// The condition directly follows the table name, so here it must carry its own
				// WHERE clause, unlike in the code-list controls. Null or empty adds nothing.
				if (samExtraCondition != "" && samExtraCondition != null) 
					strSQL += String.Format(" {0} ", samExtraCondition); 

				// The array is empty when neither a header row nor custom ALL text was added.
				DataSource = GetDataSet(strSQL, samConnectionString, parameters.ToArray());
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
			string ErrMsg =""; 
 

			if (DataTextField.Trim() == "") 
				ErrMsg += "DataTextField"; 
			
			if (DataValueField.Trim() == "")  
				ErrMsg += ", DataValueField"; 

			// DataTable takes the place of CategoryValue as a required property, and it is
			// inserted into the FROM clause as written.
			if (samDataTable == null || samDataTable.Trim() == "")  
				ErrMsg += ", DataTable"; 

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
