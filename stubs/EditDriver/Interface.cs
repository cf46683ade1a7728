// Stand-in for the editor's driver base classes (BradeVel.BaseClasses.EditDriver): the interfaces
// and codes that the editor shares with its drivers.
namespace BradeVel.BaseClasses.EditDriver.Interface
{
	public enum nodeerr : uint
	{
		Success = 0,
		Failure = 1
	}

	/// <summary>Species of a device address, kept in bytes 2-3 of a device item.</summary>
	public enum MODEL_ID : ushort
	{
		SPECIES_NVI = 1,
		SPECIES_NVO = 2,
		SPECIES_NID = 3,
		SPECIES_SNVT_ALIAS_PRIMARY = 4,
		SPECIES_SNVT_ALIAS_SECONDARY = 5
	}

	/// <summary>Kind of device whose default address is asked for.</summary>
	public enum DEVADDR_GROUP : byte
	{
		BOOL = 0,
		UNSIGNED = 1,
		SNVT = 2
	}
}

namespace BradeVel.BaseClasses.EditDriver
{
	/// <summary>What the editor offers a driver: its settings, EXT data and address conversion.</summary>
	public interface IDriverAPIs
	{
		object this[string key] { get; set; }
		uint GetExtFileData(ushort model, out ulong size, out byte[] data);
		uint SetExtFileData(ushort model, ulong size, byte[] data);
		uint StringToDeviceItem(ushort model, string address, out byte[] item, bool bit);
		uint DeviceItemToString(ushort model, byte[] item, out string address, bool bit);
		uint GetDefaultAddress(ushort model, byte group, out byte[] item);
	}

	public interface IDriverControl
	{
		uint DoDataExchange(bool bSave);
		object GetSummary();
	}
}
