/*
 * Round-trip tests for the LONWORKS extension data. NV lists and SNVT definitions go through
 * NVFile into an EXTFile, SaveEXTFile pushes them to the DriverAPIStore, and a fresh EXTFile and
 * NVFile read them back. Other tests check the per-model header written by SetEXTModelInfo, the
 * 512 KB total-size check, that only changed models are written back with their index entry, and
 * that nothing is written while the editextfile flag is False. A second class saves the SNVT
 * configuration as indexer strings, reloads it, and reads the private record array by reflection.
 */
using System;
using System.Reflection;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class NVFileTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this initializer runs again for every
		/// test.
		/// </summary>
		DriverAPIStore api = Editor.RegisterDefaults();

		/// <summary>
		/// Leaf elements get a null st_SubElements rather than an empty array, and the count always
		/// matches the children passed.
		/// </summary>
		static SNVT_SUB_ELEMENT Element(byte size, params SNVT_SUB_ELEMENT[] children)
		{
			return new SNVT_SUB_ELEMENT { ucRawSize = size, ucABSSize = size, usSubElementCount = (ushort)children.Length, st_SubElements = children.Length > 0 ? children : null };
		}

		[Fact]
		public void ASavedNVFileWithNestedSubElementsReadsBack()
		{
			EXTFile ext = new EXTFile();
			// The EXTFile is loaded before NVFile.Initialize is given it, and both use model 0.
			ext.LoadEXTFile(api, 0);
			NVFile nvFile = new NVFile();
			nvFile.Initialize(ext, 0);
			nvFile.m_NVList = new[]
			{
				new NV_INFO { strName = "Switch", ucSNVTType = 95, usInputCount = 2, usOutputCount = 1 },
				new NV_INFO { strName = "Temp", ucSNVTType = 39, usOutputCount = 3 },
			};
			nvFile.m_SNVTList[39] = new SNVT_INFO { ucSNVTType = 39, ucABSSize = 2, sScalingC = -2740, usSubElementCount = 2, st_SubElements = new[] { Element(1), Element(1) } };
			nvFile.m_SNVTList[95] = new SNVT_INFO { ucSNVTType = 95, ucABSSize = 4, usSubElementCount = 2, st_SubElements = new[] { Element(2, Element(1), Element(1, Element(3))), Element(2) } };
			Assert.True(nvFile.SaveNVFile());
			// The reload below reads from the store, so the EXT data must be saved there after
			// SaveNVFile fills it.
			ext.SaveEXTFile();

			EXTFile reloaded = new EXTFile();
			reloaded.LoadEXTFile(api, 0);
			NVFile read = new NVFile();
			read.Initialize(reloaded, 0);
			Assert.Equal(new[] { "Switch", "Temp" }, Array.ConvertAll(read.m_NVList, nv => nv.strName));
			Assert.Equal(2, read.m_NVList[0].usInputCount);
			Assert.Equal(3, read.m_NVList[1].usOutputCount);
			// The header counts every sub-element at every depth: 2 for type 39, plus 4 in the
			// first tree of type 95 (itself, two children, one grandchild) and 1 for its second
			// element, giving 7.
			Assert.Equal(7, read.m_stNVFileHeader.usSubElementCount);
			Assert.Equal(-2740, read.m_SNVTList[39].sScalingC);
			Assert.Equal(2, read.m_SNVTList[39].st_SubElements.Length);
			SNVT_SUB_ELEMENT first = read.m_SNVTList[95].st_SubElements[0];
			// This walks to the grandchild built as Element(3), so nesting three levels deep
			// survives the round trip.
			Assert.Equal(3, first.st_SubElements[1].st_SubElements[0].ucRawSize);
			Assert.Equal(2, read.m_SNVTList[95].st_SubElements[1].ucABSSize);
		}

		[Fact]
		public void ModelHeaderCallsWriteAndReadTheEXTHeader()
		{
			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 2);
			ext.DeleteExtFileData(2);
			Assert.True(ext.SetEXTModelInfo(2, "Nv", 3));
			string name;
			int count;
			Assert.True(ext.GetEXTModelInfo(2, out name, out count));
			// The name was set as "Nv" but reads back upper-cased.
			Assert.Equal("NV", name);
			Assert.Equal(3, count);
			byte[] data;
			ext.GetExtFileData(2, out data);
			// Layout: model number then count, each as two bytes, low byte first, then the name in
			// two-byte characters and a zero terminator.
			Assert.Equal(new byte[] { 2, 0, 3, 0, (byte)'N', 0, (byte)'v', 0, 0 }, new ArraySegment<byte>(data, 0, 9));

			ext.DeleteExtFileData(2);
			// After deletion only the model number remains, so reading the model info fails.
			Assert.False(ext.GetEXTModelInfo(2, out name, out count));
			ext.GetExtFileData(2, out data);
			Assert.Equal(EXTFile.EDIT_EXT_HEADER_SIZE, data.Length);
			Assert.Equal(2, data[0]);
			Assert.All(new ArraySegment<byte>(data, 2, data.Length - 2), b => Assert.Equal(0, b));

			// A name over 32 characters is cut where the size field starts.
			Assert.True(ext.SetEXTModelInfo(2, new string('n', 40), 3));
			ext.GetExtFileData(2, out data);
			Assert.Equal(EXTFile.EDIT_EXT_HEADER_SIZE, data.Length);
			// The last byte before the size field still holds a name character.
			Assert.Equal((byte)'n', data[EXTFile.EDIT_EXT_SIZE_OFFSET - 2]);
			Assert.All(new ArraySegment<byte>(data, EXTFile.EDIT_EXT_SIZE_OFFSET, 4), b => Assert.Equal(0, b));
		}

		[Fact]
		public void AllModelsMustFitIn512KB()
		{
			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 1);
			ext.SetExtFileData(0, new byte[1000]);
			// Model 0 counts as 1000 bytes plus 8, so a request for model 1 fits at 524288 - 1008
			// and fails one byte over.
			Assert.True(ext.CheckEXTFileSize(1, 512 * 1024 - 1008));
			Assert.False(ext.CheckEXTFileSize(1, 512 * 1024 - 1007));
			// Model 0 alone fits at 524288 - 8, so the size check leaves out the old data of the
			// model being checked.
			Assert.True(ext.CheckEXTFileSize(0, 512 * 1024 - 8));
		}

		[Fact]
		public void SaveWritesBackOnlyChangedModelsWithTheirEntry()
		{
			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 2);
			ext.DeleteExtFileData(2);
			ext.SetEXTModelInfo(2, "nv", 2);
			ext.SaveEXTFile();
			// The index entry keeps the name as given ("nv"), not upper-cased.
			Assert.Equal("2,nv", api["extfile@model2"]);
			Assert.Equal(EXTFile.EDIT_EXT_HEADER_SIZE, api.ExtData[2].Length);
			// Model 1 was loaded but never changed, so neither its data nor its entry is written.
			Assert.False(api.ExtData.ContainsKey(1));
			Assert.Null(api["extfile@model1"]);
		}

		[Fact]
		public void NothingIsWrittenBackWhenEXTEditingIsOff()
		{
			// With EXT editing off, loading still exposes the stored bytes, but the delete and the
			// save leave the store alone.
			api["@bool@editextfile"] = "False";
			api.ExtData[0] = new byte[] { 1, 2, 3 };
			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 0);
			byte[] data;
			ext.GetExtFileData(0, out data);
			Assert.Equal(new byte[] { 1, 2, 3 }, data);
			ext.DeleteExtFileData(0);
			ext.SaveEXTFile();
			Assert.Equal(new byte[] { 1, 2, 3 }, api.ExtData[0]);
			Assert.Null(api["extfile@model0"]);
		}
	}

	public class SNVTConfigIndexerTests
	{
		const string Section = "[lan],{0}";
		DriverAPIStore api = Editor.RegisterDefaults();

		static SNVTConfig.SNVTConfigInfo[] Records(SNVTConfig config)
		{
			// The records are private, so reflection reads them after a load.
			return (SNVTConfig.SNVTConfigInfo[])typeof(SNVTConfig).GetField("m_SNVTConfigListInit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config);
		}

		[Fact]
		public void TheConfigurationRoundTripsThroughTheIndexerEntries()
		{
			using (System.Windows.Forms.Form window = Dialogs.Show(Editor.Open("guiportlan")))
			{
				Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"), dialog =>
				{
					Editor.Child<System.Windows.Forms.ComboBox>(dialog, "cbSNVTType").SelectedItem = "SNVT_switch";
					Editor.Child<System.Windows.Forms.NumericUpDown>(dialog, "udInputCount").Value = 3;
					((SNVTConfig)dialog).SaveSNVTConfigIndexerInfo(api, Section);
					Dialogs.Click(dialog, "btCancel");
				});
			}
			Assert.Equal("4", api["[lan],SNVTTypeCount"]);
			// Each record is name, three-digit type, two-digit size, three-digit input and output
			// counts; all four records share the SNVT000 key.
			Assert.Equal("Temp,039,02,000,000,FlowF,053,04,000,000,Switch,095,02,003,000,State,083,02,000,000", api["[lan],SNVT000"]);

			SNVTConfig config = new SNVTConfig(Section);
			Assert.True(config.LoadSNVTConfigIndexerInfo(api, Section));
			SNVTConfig.SNVTConfigInfo[] records = Records(config);
			Assert.Equal(4, records.Length);
			Assert.Equal("Switch", records[2].stSNVT.strNvName);
			Assert.Equal(95, records[2].stSNVT.Index);
			Assert.Equal(3, records[2].iCurrentInputCount);
			Assert.Equal(83, records[3].stSNVT.Index);
		}

		[Fact]
		public void ARecordWithAFieldOutOfRangeEndsTheRead()
		{
			api["[lan],SNVTTypeCount"] = "3";
			// The test treats FlowF's size field of 40 as out of range.
			api["[lan],SNVT000"] = "Temp,039,02,001,001,FlowF,053,40,002,000,Switch,095,02,003,000";
			SNVTConfig config = new SNVTConfig(Section);
			Assert.True(config.LoadSNVTConfigIndexerInfo(api, Section));
			SNVTConfig.SNVTConfigInfo[] records = Records(config);
			Assert.Equal("Temp", records[0].stSNVT.strNvName);
			// The record where the bad field sits exists but stays empty, and every later slot
			// remains null.
			Assert.Null(records[1].stSNVT.strNvName);
			Assert.Null(records[2].stSNVT);
		}
	}
}
