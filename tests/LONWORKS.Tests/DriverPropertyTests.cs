/*
 * Checks the driver's entry point against a store registered under DriverID 1: the panel NewGUI
 * gives for each group, with the store and group set on it, null for other groups, the resource
 * name and maker, InQuiry and the two summaries. The assembly attribute runs tests one at a time,
 * since they share the static driver registry.
 */
using System;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class DriverPropertyTests
	{
		/// <summary>
		/// Assert.IsType wants the exact type, so a subclass of the expected panel fails.
		/// </summary>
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
			// Same checks that the panel holds this very store, not a copy.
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

		[Fact]
		public void InQuiryAnswersTheStoredNumberThroughTheBase()
		{
			DriverAPIStore api = Editor.Register();
			api["[lan],myport"] = "1628";
			Assert.Equal(1628u, new DriverProperty().InQuiry(Editor.DriverID, "[lan],myport"));
			Assert.Equal(0u, new DriverProperty().InQuiry(Editor.DriverID, "[lan],unset"));
		}

		[Fact]
		public void SummariesShowTheLanAndMachinePanelsValues()
		{
			// The expected entries have the form name=value, a box name then its value. The node
			// summary holds only the name box, and the GMU key gives null.
			DriverAPIStore api = Editor.Register();
			api["[lan],myport"] = "2000";
			api["[lan],CfgServerAddress"] = "127.0.0.1";
			api["[node],name"] = "Node1";
			DriverProperty driver = new DriverProperty();
			string lan = (string)driver.GetPropertySummary(Editor.DriverID, "[lan,summary]");
			Assert.Contains("udMyPort=2000", lan);
			Assert.Contains("ipCfgServerAddress=127.0.0.1", lan);
			Assert.DoesNotContain("udTimeout", lan);
			Assert.Equal("tbNodeName=Node1", driver.GetPropertySummary(Editor.DriverID, "[node,summary]"));
			Assert.Null(driver.GetPropertySummary(Editor.DriverID, "[gmu,summary]"));
		}
	}
}
