/*
 * Binds each list control to the database named by the SAM3_CONNECTION_STRING environment variable
 * and checks which items it ends up with. Items flattens a list into sorted "Text=Value" strings,
 * so the assertions do not depend on where a control puts its header, show-all and data items.
 * Some tests change properties and bind again, which also checks that a rebind replaces the
 * earlier items rather than adding to them.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Sam3_Controls;
using Xunit;

namespace Sam3_Controls.Tests
{
	// Runs against the SQL Server stand-in that run.sh starts with src/sam_System_CodeList.sql and tests/data.sql.
	public class DataBindTests
	{
		/// <summary>
		/// This is null when the variable is unset, and the tests then pass a null ConnectionString
		/// to every control.
		/// </summary>
		static readonly string Connection = Environment.GetEnvironmentVariable("SAM3_CONNECTION_STRING");

		static string[] Items(ListControl list)
		{
			// The sort is ordinal, so "-- ALL --" comes before any letter and capitals come before
			// lower case. For example, "Every color=0" sorts ahead of "Green=G", and "Pick a
			// color=-1" ahead of "Red=R".
			return list.Items.Cast<ListItem>().Select(i => i.Text + "=" + i.Value).OrderBy(s => s, StringComparer.Ordinal).ToArray();
		}

		[Fact]
		public void CodeListDropDownAddsHeaderAndAllRowsToTheCategorysActiveRows()
		{
			CodeListDropDown list = new CodeListDropDown { ConnectionString = Connection, CategoryValue = "Color",
				DataTextField = "LookUpText", DataValueField = "LookUpValue",
				HeaderText = "Pick a color", ShowAllSelectionEnabled = true, ShowAllText = "Every color" };
			list.DataBind();
			// The header item carries the value -1 and the show-all item the value 0, alongside
			// the category's data rows.
			Assert.Equal(new[] { "Every color=0", "Green=G", "Pick a color=-1", "Red=R" }, Items(list));

			list.HeaderText = null;
			list.ShowAllText = null;
			list.DataBind();
			// With HeaderText null, no header item appears. A null ShowAllText falls back to "--
			// ALL --" while show-all stays enabled.
			Assert.Equal(new[] { "-- ALL --=0", "Green=G", "Red=R" }, Items(list));
		}

		[Fact]
		public void DataDropDownListBindsDistinctValuesFilteredByExtraConditionUnderAHeader()
		{
			DataDropDownList list = new DataDropDownList { ConnectionString = Connection, DataTable = "Fruit",
				DataTextField = "Name", DataValueField = "Name" };
			list.DataBind();
			Assert.Equal(new[] { "Apple=Apple", "Pear=Pear", "Plum=Plum" }, Items(list));

			// Here ExtraCondition is a whole clause that starts with WHERE. The
			// CodeListCheckBoxList test instead gives one that starts with "and", to join that
			// control's own category filter.
			list.ExtraCondition = "WHERE Name <> 'Pear'";
			list.DataBind();
			Assert.Equal(new[] { "Apple=Apple", "Plum=Plum" }, Items(list));

			list.HeaderText = "Pick a fruit";
			list.DataBind();
			// Unlike CodeListDropDown's header, this one uses its text as its value.
			Assert.Equal(new[] { "Apple=Apple", "Pick a fruit=Pick a fruit", "Plum=Plum" }, Items(list));
		}

		[Fact]
		public void CodeListCheckBoxListAppliesExtraCondition()
		{
			CodeListCheckBoxList list = new CodeListCheckBoxList { ConnectionString = Connection, CategoryValue = "Color",
				DataTextField = "LookUpText", DataValueField = "LookUpValue", ExtraCondition = "and LookUpValue <> 'R'" };
			list.DataBind();
			Assert.Equal(new[] { "Green=G" }, Items(list));
		}

		[Fact]
		public void CodeListListBoxBindsTheCategory()
		{
			CodeListListBox list = new CodeListListBox { ConnectionString = Connection, CategoryValue = "Size",
				DataTextField = "LookUpText", DataValueField = "LookUpValue" };
			list.DataBind();
			Assert.Equal(new[] { "Large=L", "Small=S" }, Items(list));
		}

		[Fact]
		public void CodeListRadioButtonListBindsTheCategory()
		{
			CodeListRadioButtonList list = new CodeListRadioButtonList { ConnectionString = Connection, CategoryValue = "Size",
				DataTextField = "LookUpText", DataValueField = "LookUpValue" };
			list.DataBind();
			Assert.Equal(new[] { "Large=L", "Small=S" }, Items(list));
		}

		[Fact]
		public void EmptyRequiredPropertyIsNamed()
		{
			CodeListDropDown list = new CodeListDropDown { ConnectionString = Connection, CategoryValue = "",
				DataTextField = "LookUpText", DataValueField = "LookUpValue" };
			ApplicationException error = Assert.Throws<ApplicationException>(() => list.DataBind());
			// The message must name the property that was left empty.
			Assert.Contains("CategoryValue", error.Message);
		}
	}
}
