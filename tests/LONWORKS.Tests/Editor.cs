using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	/// <summary>Does the editor's part for the tests: registers a fresh project store.</summary>
	static class Editor
	{
		public const uint DriverID = 1;

		public static DriverAPIStore Register()
		{
			DriverAPIStore api = new DriverAPIStore();
			BradeVel.BaseClasses.EditDriver.DriverProperty.RegisterDriverAPIs(DriverID, api);
			return api;
		}
	}
}
