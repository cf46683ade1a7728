using System;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class DriverPropertyTests
	{
		[Theory]
		[InlineData("guiportlan", typeof(PortLANControl))]
		[InlineData("guiportgmu", typeof(BradeVel.BaseClasses.EditDriver.PortGMUControl))]
		[InlineData("guimachinelan", typeof(MachineControl))]
		[InlineData("guimachinegmu", typeof(MachineControl))]
		[InlineData("guibitdevice", typeof(DeviceControl))]
		[InlineData("guiworddevice", typeof(DeviceControl))]
		[InlineData("guidsystemdevice", typeof(DeviceControl))]
		public void NewGUIGivesTheGroupsPanelWithItsApiAndGroup(string group, Type panel)
		{
			DriverAPIStore api = Editor.Register();
			DriverControl control = (DriverControl)new DriverProperty().NewGUI(Editor.DriverID, group);
			Assert.IsType(panel, control);
			Assert.Same(api, control.DriverAPIs);
			Assert.Equal(group, control.Group);
		}

		[Fact]
		public void NewGUIGivesNullForAnUnknownGroup()
		{
			Editor.Register();
			Assert.Null(new DriverProperty().NewGUI(Editor.DriverID, "guiportserial"));
		}

		[Fact]
		public void NameAndMakerComeFromTheResources()
		{
			DriverProperty driver = new DriverProperty();
			Assert.Equal("LonWorks NV", driver.GetPropertyName(Editor.DriverID));
			Assert.Equal("Echelon", driver.GetPropertyMakerName(Editor.DriverID));
		}
	}
}
