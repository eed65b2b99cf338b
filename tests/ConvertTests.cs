/*
 * Tests two converters on their own: LabelConvert's Text setter, and CheckBoxListConvert's
 * standard values, which it reads through a hand-built ITypeDescriptorContext whose Container
 * stands in for the designer's controls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.UI.WebControls;
using Sam3_Controls;
using Xunit;

namespace Sam3_Controls.Tests
{
	public class ConvertTests
	{
		// The designer's part: a context whose Container holds the page's controls.
		class DesignerContext : ITypeDescriptorContext
		{
			public IContainer Container { get; } = new Container();
			public object Instance => null;
			public PropertyDescriptor PropertyDescriptor => null;
			public bool OnComponentChanging() => true;
			public void OnComponentChanged() { }
			public object GetService(Type serviceType) => null;
		}

		[Fact]
		public void LabelConvertTurnsNewlinesIntoBreaks()
		{
			LabelConvert label = new LabelConvert();
			label.Text = "one\ntwo\nthree";
			Assert.Equal("one<br>two<br>three", label.Text);
		}

		[Fact]
		public void CheckBoxListConvertListsCheckBoxListIdsWithoutDesignerPrefix()
		{
			DesignerContext context = new DesignerContext();
			// The _ctl0_ prefix on this ID is what the converter must strip, and the DropDownList
			// between the two lists checks that controls of other types are left out.
			context.Container.Add(new CheckBoxList { ID = "_ctl0_Colors" });
			context.Container.Add(new DropDownList { ID = "Shapes" });
			context.Container.Add(new CheckBoxList { ID = "Sizes" });
			CheckBoxListConvert converter = new CheckBoxListConvert();

			Assert.True(converter.GetStandardValuesSupported(context));
			// Assert.Equal compares sequences in order, so the converter must keep the order in
			// which the controls were added to the container.
			Assert.Equal(new object[] { "Colors", "Sizes" }, converter.GetStandardValues(context).Cast<object>());
		}
	}
}
