// Stand-in for the editor's driver base classes (BradeVel.BaseClasses.EditDriver): the project
// store that the editor hands a driver as its IDriverAPIs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using BradeVel.BaseClasses.EditDriver.Interface;

namespace BradeVel.BaseClasses.EditDriver
{
	/// <summary>
	/// Settings (key to string), the EXT data of each model, and device address conversion.
	/// A device item is 9 bytes: model (0-1), species (2-3), word number (4-7) and bit (8, 0xFF
	/// for none), low byte first.
	/// </summary>
	public class DriverAPIStore : IDriverAPIs
	{
		const byte NO_BIT = 0xFF;
		static readonly Regex WordAddress = new Regex(@"^(NVI|NVO)(\d{1,5})(?:\.(\d{1,2}))?$");

		public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
		public readonly Dictionary<ushort, byte[]> ExtData = new Dictionary<ushort, byte[]>();

		public object this[string key]
		{
			get { string value; return Settings.TryGetValue(key, out value) ? value : null; }
			set
			{
				if (value == null) Settings.Remove(key);
				else Settings[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		public uint GetExtFileData(ushort model, out ulong size, out byte[] data)
		{
			byte[] stored;
			data = ExtData.TryGetValue(model, out stored) ? (byte[])stored.Clone() : new byte[0];
			size = (ulong)data.Length;
			return (uint)nodeerr.Success;
		}

		public uint SetExtFileData(ushort model, ulong size, byte[] data)
		{
			if (data == null || size > (ulong)data.Length) return (uint)nodeerr.Failure;
			byte[] copy = new byte[size];
			Array.Copy(data, copy, (long)size);
			ExtData[model] = copy;
			return (uint)nodeerr.Success;
		}

		/// <summary>
		/// Takes NVI and NVO with a word number ("NVI12", "NVI00012"), with ".bit" (0-15) when bit
		/// is set and without it otherwise; SP, SO and NID take no number.
		/// </summary>
		public uint StringToDeviceItem(ushort model, string address, out byte[] item, bool bit)
		{
			item = null;
			if (address == null) return (uint)nodeerr.Failure;
			switch (address)
			{
				case "SP": item = MakeItem(model, MODEL_ID.SPECIES_SNVT_ALIAS_PRIMARY, 0, NO_BIT); return (uint)nodeerr.Success;
				case "SO": item = MakeItem(model, MODEL_ID.SPECIES_SNVT_ALIAS_SECONDARY, 0, NO_BIT); return (uint)nodeerr.Success;
				case "NID": item = MakeItem(model, MODEL_ID.SPECIES_NID, 0, NO_BIT); return (uint)nodeerr.Success;
			}
			Match match = WordAddress.Match(address);
			if (!match.Success || match.Groups[3].Success != bit) return (uint)nodeerr.Failure;
			byte bitNumber = NO_BIT;
			if (bit)
			{
				int parsed = int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
				if (parsed > 15) return (uint)nodeerr.Failure;
				bitNumber = (byte)parsed;
			}
			MODEL_ID species = match.Groups[1].Value == "NVI" ? MODEL_ID.SPECIES_NVI : MODEL_ID.SPECIES_NVO;
			item = MakeItem(model, species, uint.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture), bitNumber);
			return (uint)nodeerr.Success;
		}

		public uint DeviceItemToString(ushort model, byte[] item, out string address, bool bit)
		{
			address = null;
			if (item == null || item.Length < 9) return (uint)nodeerr.Failure;
			MODEL_ID species = (MODEL_ID)BitConverter.ToUInt16(item, 2);
			uint word = BitConverter.ToUInt32(item, 4);
			switch (species)
			{
				case MODEL_ID.SPECIES_SNVT_ALIAS_PRIMARY: address = "SP"; break;
				case MODEL_ID.SPECIES_SNVT_ALIAS_SECONDARY: address = "SO"; break;
				case MODEL_ID.SPECIES_NID: address = "NID"; break;
				case MODEL_ID.SPECIES_NVI:
				case MODEL_ID.SPECIES_NVO:
					if (bit && item[8] == NO_BIT) return (uint)nodeerr.Failure;
					address = string.Format(CultureInfo.InvariantCulture, "{0}{1:d5}", species == MODEL_ID.SPECIES_NVI ? "NVI" : "NVO", word);
					if (bit) address += string.Format(CultureInfo.InvariantCulture, ".{0:d2}", item[8]);
					break;
				default: return (uint)nodeerr.Failure;
			}
			return (uint)nodeerr.Success;
		}

		/// <summary>SNVT: NVO 0; BOOL: NVI 0 bit 0; UNSIGNED: NVI 0.</summary>
		public uint GetDefaultAddress(ushort model, byte group, out byte[] item)
		{
			item = null;
			switch ((DEVADDR_GROUP)group)
			{
				case DEVADDR_GROUP.SNVT: item = MakeItem(model, MODEL_ID.SPECIES_NVO, 0, NO_BIT); break;
				case DEVADDR_GROUP.BOOL: item = MakeItem(model, MODEL_ID.SPECIES_NVI, 0, 0); break;
				case DEVADDR_GROUP.UNSIGNED: item = MakeItem(model, MODEL_ID.SPECIES_NVI, 0, NO_BIT); break;
				default: return (uint)nodeerr.Failure;
			}
			return (uint)nodeerr.Success;
		}

		static byte[] MakeItem(ushort model, MODEL_ID species, uint word, byte bit)
		{
			byte[] item = new byte[9];
			BitConverter.GetBytes(model).CopyTo(item, 0);
			BitConverter.GetBytes((ushort)species).CopyTo(item, 2);
			BitConverter.GetBytes(word).CopyTo(item, 4);
			item[8] = bit;
			return item;
		}
	}
}
