/*
 * Checks the driver's device address box, opened as the editor does with model 0 and an address in
 * the store: the types each group offers, when the number box is enabled, what a save stores under
 * "dev,address", how a load falls back and which input is refused.
 */
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class DeviceControlTests
	{
		/// <summary>
		/// xUnit makes a new instance per test, so each test gets its own empty store, registered
		/// under DriverID 1.
		/// </summary>
		DriverAPIStore api = Editor.Register();

		/// <summary>Opens the device box as the editor does: NewGUI, ControlInitialize, then a load.</summary>
		DeviceControl Open(string group, string address)
		{
			return Open(group, group, address);
		}

		DeviceControl Open(string group, string initializedGroup, string address)
		{
			// These are set before NewGUI because the load at the end reads them.
			api["dev,model"] = "0";
			api["dev,address"] = address;
			DeviceControl device = (DeviceControl)new DriverProperty().NewGUI(Editor.DriverID, group);
			device.ControlInitialize(initializedGroup, 0, address);
			device.DoDataExchange(false);
			return device;
		}

		static ComboBox Type(Control device) { return Editor.Child<ComboBox>(device, "ComboDeviceType"); }
		static TextBox Number(Control device) { return Editor.Child<TextBox>(device, "EditAddress"); }

		[Theory]
		[InlineData("guibitdevice", "NVI,NVO,SP,SO")]
		[InlineData("guiworddevice", "NVI,NVO,NID")]
		[InlineData("guidsystemdevice", "NVO")]
		public void EachGroupOffersItsTypes(string group, string types)
		{
			// A null address removes the key, so the box loads with no address.
			DeviceControl device = Open(group, null);
			Assert.Equal(types, string.Join(",", Type(device).Items.Cast<string>()));
		}

		[Fact]
		public void AnUnknownGroupOffersNoTypeAndRefusesTheExchange()
		{
			// guidevice is none of the three device groups.
			DeviceControl device = Open("guiworddevice", "guidevice", "NVI00012");
			Assert.Empty(Type(device).Items);
			Assert.Equal(uint.MaxValue, device.DoDataExchange(true));
		}

		[Theory]
		[InlineData("guiworddevice", "12", "NVI00012")]
		[InlineData("guibitdevice", "12.3", "NVI00012.03")]
		public void SaveStoresTheFormattedAddress(string group, string number, string stored)
		{
			// The start address differs from the saved one. The expected text pads the word to
			// five digits and the bit to two, so "12.3" becomes "NVI00012.03".
			DeviceControl device = Open(group, "NVO00001" + (group == "guibitdevice" ? ".01" : ""));
			Type(device).SelectedItem = "NVI";
			Number(device).Text = number;
			Assert.Equal(0u, device.DoDataExchange(true));
			Assert.Equal(stored, api["dev,address"]);
		}

		[Fact]
		public void SpSoAndNidTakeNoNumber()
		{
			DeviceControl device = Open("guibitdevice", "NVI00000.00");
			Type(device).SelectedItem = "SP";
			Assert.False(Number(device).Enabled);
			Assert.Equal(0u, device.DoDataExchange(true));
			Assert.Equal("SP", api["dev,address"]);
			Type(device).SelectedItem = "NVI";
			Assert.True(Number(device).Enabled);

			DeviceControl word = Open("guiworddevice", "NID");
			Assert.Equal("NID", Type(word).Text);
			Assert.False(Number(word).Enabled);
		}

		[Fact]
		public void LoadPutsTheStoredAddressIntoTypeAndNumber()
		{
			DeviceControl device = Open("guiworddevice", "NVO00007");
			Assert.Equal("NVO", Type(device).Text);
			Assert.Equal("00007", Number(device).Text);
		}

		[Theory]
		[InlineData("guiworddevice", "NVX12", "NVI00000")]
		[InlineData("guibitdevice", "NID", "NVI00000.00")]
		[InlineData("guidsystemdevice", "NVI00003", "NVO00000")]
		public void AnAddressThatDoesNotParseOrIsNotOfferedFallsBackToTheDefault(string group, string address, string fallback)
		{
			// The load alone writes the fallback to the store.
			DeviceControl device = Open(group, address);
			Assert.Equal(fallback, api["dev,address"]);
			Assert.Equal(fallback.Substring(0, 3), Type(device).Text);
			Assert.Equal(fallback.Substring(3), Number(device).Text);
		}

		[Theory]
		[InlineData(null, "12")]
		[InlineData("NVI", "")]
		[InlineData("NVI", "12.3")]
		[InlineData("NVI", "000000000000000000000000000000012")]
		public void ABadAddressIsRefusedAndLeavesTheStoredOne(string type, string number)
		{
			// The refused cases are no type, an empty number, a bit part in a word box, and a
			// number far past five digits.
			DeviceControl device = Open("guiworddevice", "NVO00007");
			Type(device).SelectedItem = type;
			Number(device).Text = number;
			Assert.Equal(uint.MaxValue, device.DoDataExchange(true));
			Assert.Equal("NVO00007", api["dev,address"]);
			// With a type and some text, the whole refused number is expected to be selected.
			if (type != null && number != "") Assert.Equal(number.Length, Number(device).SelectionLength);
		}
	}
}
