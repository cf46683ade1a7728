/*
 * Keeps an in-memory copy of each model's EXT data block, indexed by model number, along with a
 * comment count and name that live both in the block header and in a separate indexer entry.
 * LoadEXTFile must run first: it sizes the table, reads every block and entry through the driver
 * API, and records whether editing is allowed. Setters change only the cache and mark entries
 * changed, and SaveEXTFile writes those back. CheckEXTFileSize keeps the combined size of all
 * blocks within a byte budget.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BradeVel.BaseClasses.EditDriver;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BradeVel.Drivers.LONWORKS
{
	public class EXTFile
	{
		public const string EDIT_PROP_EXTFILEMODEL = "extfile@model";  //EXTファイルのモデル情報を持つインデクサ

		//EXTファイルの構造
		// <モデル番号><コメント数><モデルコメント><アドレス情報1><アドレス情報2> ...

		//モデル番号: <uint16>モデル(プロトコル)番号
		//コメント数: <uint16>モデルにぶら下がるコメント情報の数
		//モデルコメント: ASCII文字列(半角英小の大のみ)[32byte](ただしモデル情報を持っている場合はNull文字を含む先頭32byteがモデル情報に使用される)
		//アドレス情報: ASCII文字列(半角英小の大のみ)[32byte] (ただしモデル情報を持っている場合はNull文字を含む先頭32byteがモデル情報に使用される)
		//サイズ情報: <uint32>モデル情報領域を除く使用バイト数
		//アドレス定義1-n : 個別領域

		public const int EDIT_EXT_MODEL_OFFSET = 0;						//モデル番号オフセット
		/// <summary>
		/// Header layout: bytes 0-1 hold the model number, 2-3 the count, 4-67 the name as 32
		/// two-byte characters and 68-71 the size, so data starts at byte 72.
		/// </summary>
		public const int EDIT_EXT_COUNTER_OFFSET = 2;					//コメント数オフセット
		public const int EDIT_EXT_NAME_OFFSET = 4;						//モデル名オフセット
		public const int EDIT_EXT_SIZE_OFFSET = EDIT_EXT_NAME_OFFSET + EDIT_EXT_FILE_NAME_MAX*2;	//個別コメント領域のサイズ情報
		public const int EDIT_EXT_DATA_OFFSET = EDIT_EXT_SIZE_OFFSET + sizeof(uint);						//個別コメント領域のデータ

		public const int EDIT_EXT_HEADER_SIZE = EDIT_EXT_DATA_OFFSET;	//個別コメント情報のヘッダサイズ (2+2+2*32+4) = 72
		public const int EDIT_EXT_FILE_NAME_MAX = 32;					//EXTコメント情報の最大文字数
		
		//--------

		// EXTファイルの構造
		// <アーカイブヘッダ>[8 byte] <モデル1モデル定義領域>[72+n] <モデル2モデル定義領域>[72+n]

		//アーカイブヘッダ: <uint16>全体のサイズ[2] <uint16>コメント数[2] <uint32>使用領域[4]

		public const int EDIT_EXT_ARCHIVE_HEADER_SIZE = 8;				//EXTコメントアーカイブ領域のヘッダサイズ

		//--------

		public const int EXT_FILE_SIZE_DEFAULT = 512;					//全モデルのEXTファイル使用領域
		public const int EXT_FILE_SIZE_MIN = 5;							//EXTファイル予算の下限
		public const int EXT_FILE_SIZE_MAX = 1024;						//全モデルのEXTファイル使用領域の上限


		/// <summary>
		/// This is the highest valid model number, and the table holds one more entry than it; for
		/// example, 3 gives indices 0 through 3.
		/// </summary>
		int m_ModelNo_Max;								//モデル最大数
		public EXTFileInfo[] m_ExtFileInfo;				//EXTファイルのデータ
		IDriverAPIs m_api;
		public bool m_bEXTFileLoaded;					//EXTファイルロード判定
		ResourceManager m_rmString;
		/// <summary>
		/// Loading sets this from the driver's editable flag. When false, SaveEXTFile writes
		/// nothing and SetEXTModelInfo leaves the cached count alone.
		/// </summary>
		bool m_bEnableEdit = true;
		public uint m_ulMaxEXTFileSize;					//EXTファイル最大サイズ

		public EXTFile()
		{
			m_ModelNo_Max = 0;
			m_api = null;
			m_ExtFileInfo = null;
			m_bEXTFileLoaded = false;
			string strString = (string.Format("{0}.String", this.GetType().Namespace));
			m_rmString = new ResourceManager(strString, Assembly.GetExecutingAssembly());

			m_ulMaxEXTFileSize = 512 * 1024;			//デバイス表示機能の最大EXTファイルサイズを制限しない
		}

		/// <summary>
		/// EXTファイルを読み込む
		/// </summary>
		/// <param name="MaxModelNumber">モデル番号の最大値　0～MaxModelNumberまでの番号が有効</param>
		/// <returns>EXTファイル読み込みが成功以外</returns>
		public bool LoadEXTFile(IDriverAPIs api , int MaxModelNumber)
		{
			if (api == null || MaxModelNumber < 0) return false;

			// A second call returns true without reloading. It keeps the first api and model range
			// even when different arguments are passed.
			if (m_bEXTFileLoaded == true) return true; //EXTファイルが読み込み済みなら取りあえず読み込み出来ているので　TRUEを返す

			//EXTファイルがまだ読み込まれていない場合
			m_ModelNo_Max = MaxModelNumber;
			m_api = api;

			// Every model from 0 to MaxModelNumber gets an entry, filled in place through out
			// parameters on the array elements. No entry starts marked as changed.
			m_ExtFileInfo = new EXTFileInfo[m_ModelNo_Max + 1];

			for (int i = 0; i <= m_ModelNo_Max; i++)
			{
				ulong Size = 0;
				m_api.GetExtFileData((ushort)i, out Size, out m_ExtFileInfo[i].m_FileData);
				GetEXTModelIndexerInfo(i, out m_ExtFileInfo[i].m_strFileName, out m_ExtFileInfo[i].m_Counter);
				m_ExtFileInfo[i].m_bChanged = false;
			}

			m_bEnableEdit = DriverProperty.IsEditableExtFile(m_api);

			m_bEXTFileLoaded = true;

			return true;
		}


		/// <summary>
		/// 変更されているEXTファイルをDIスペースに格納する。
		/// </summary>
		public void SaveEXTFile()
		{
			// Nothing is written before loading or while editing is disabled. Otherwise each
			// changed model writes its indexer entry first, then its whole block, using the
			// block's current length as the size.
			if (m_bEXTFileLoaded == false || m_bEnableEdit == false)
			{
				return;
			}
			for (int i = 0; i <= m_ModelNo_Max; i++)
			{
				if (m_ExtFileInfo[i].m_bChanged == true)
				{
					SetEXTModelIndexerInfo(i, m_ExtFileInfo[i].m_strFileName, m_ExtFileInfo[i].m_Counter);
					ulong Size = (ulong)m_ExtFileInfo[i].m_FileData.Length;
					m_api.SetExtFileData((ushort)i, Size, m_ExtFileInfo[i].m_FileData);
				}
			}
		}

		/// <summary>
		/// モデルのEXT情報を取得する。
		/// </summary>
		public void GetExtFileData(int Model, out byte[] ExtFileData)
		{
			// Returns the cached array itself, so edits to it change the cache without setting the
			// changed flag; SetExtFileData sets that flag.
			ExtFileData = m_ExtFileInfo[Model].m_FileData;
		}

		/// <summary>
		/// モデルのEXT情報を設定する。
		/// </summary>
		public void SetExtFileData(
			int Model ,
			byte[] ExtFileData 
			)
		{
			m_ExtFileInfo[Model].m_FileData = ExtFileData; 
			m_ExtFileInfo[Model].m_bChanged = true;
		}


		/// <summary>
		/// EXTファイル情報を0に設定し、モデルのファイルデータを削除する
		/// </summary>
		/// <param name="Model">モデルの位置</param>
		public void DeleteExtFileData(int Model)
		{
			// Replaces the block with a bare 72-byte header: model number, zero count, zeroed name
			// and zero size, with no data after it. It also clears the cached name and count so
			// both are written on save.
			short ModelNumber = (short)Model;
			short Counter = 0;
			uint FileSize = 0;

			byte[] AreaHeader = new byte[EDIT_EXT_HEADER_SIZE];


			byte[] T_ModelNumber = System.BitConverter.GetBytes(ModelNumber);		//モデル番号を取得する
			T_ModelNumber.CopyTo(AreaHeader, EDIT_EXT_MODEL_OFFSET);

			byte[] T_Counter = System.BitConverter.GetBytes(Counter);				// コメント数を取得する
			T_Counter.CopyTo(AreaHeader, EDIT_EXT_COUNTER_OFFSET);

			int i;
			for (i = EDIT_EXT_NAME_OFFSET; i < EDIT_EXT_SIZE_OFFSET; i++)
			{
				AreaHeader[i] = 0;
			}

			byte[] T_FileSize = System.BitConverter.GetBytes(FileSize);				//モデルのファイルサイズ(モデル情報領域を除く)を取得する
			T_FileSize.CopyTo(AreaHeader, EDIT_EXT_SIZE_OFFSET);

			m_ExtFileInfo[Model].m_FileData = AreaHeader;
			m_ExtFileInfo[Model].m_Counter = 0;
			m_ExtFileInfo[Model].m_strFileName = "";
			m_ExtFileInfo[Model].m_bChanged = true;
		}

//		EXTファイルの構造
//		// <モデル番号><コメント数><モデルコメント><アドレス情報1><アドレス情報2> ...

		/// <summary>
		/// DIスペースからモデルに対応したモデルファイル名とコメント数を取得する。
		/// </summary>
		void GetEXTModelIndexerInfo(int Model, out string FileName, out int Counter)
		{
			FileName = null;
			Counter = 0;

			// The key is the prefix plus the model number, so model 3 reads "extfile@model3". A
			// value of "2,pump" gives Counter 2 and FileName "PUMP", and a count of zero or less
			// leaves FileName null.
			string Key = EDIT_PROP_EXTFILEMODEL + Model.ToString();
			if (m_api == null || m_api[Key] == null)
				return;
			string Info = m_api[Key].ToString().ToUpper();
			int s = Info.IndexOf(',');
			if (s == -1) return;
			string s_Counter = Info.Substring(0, s);
			Counter = int.Parse(s_Counter);
			if (Counter <= 0)
				return;
			FileName = Info.Substring(s + 1);
		}

		/// <summary>
		/// DIスペースにモデルに対応したモデルファイル名とコメント数を格納する。
		/// </summary>
		void SetEXTModelIndexerInfo(int Model, string FileName, int Counter)
		{
			string Key = EDIT_PROP_EXTFILEMODEL + Model.ToString();
			if (m_api == null)
				return;
			// Writes the same "count,name" form that GetEXTModelIndexerInfo parses; a null name
			// leaves nothing after the comma.
			string Info = Counter.ToString() + ',' + FileName;
			m_api[Key] = Info;
		}

		/// <summary>
		/// モデルのEXTファイル情報を取得する
		/// </summary>
		/// <param name="Model">モデルの位置</param>
		/// <param name="FileName">モデルファイル名</param>
		/// <param name="Counter">コメント数</param>
		public bool GetEXTModelInfo(int Model ,out string FileName ,out int Counter)
		{
			FileName = null;
			Counter = 0;
			if (m_bEXTFileLoaded == false) return false;

			Counter = m_ExtFileInfo[Model].m_Counter;							//引数で与えられたモデル番号のモデルコメント数を返す
			// A count of zero or less returns false with a null name, which is how an empty model
			// is recognised.
			if (Counter <= 0)
				return false;
			FileName = m_ExtFileInfo[Model].m_strFileName.ToUpper();			//引数で与えられたモデル番号のモデルのファイル名を返す

			return true;
		}

		public bool SetEXTModelInfo(int Model ,string FileName ,int Counter)
		{
			if (m_bEXTFileLoaded == false) return false;

			// The cached count changes only when editing is enabled, but the header's count bytes
			// are written from the argument either way.
			if (m_bEnableEdit)
			{
				m_ExtFileInfo[Model].m_Counter = Counter;							//引数で与えられたモデル番号のモデルコメント数を設定する
			}

			m_ExtFileInfo[Model].m_strFileName = FileName;						//引数で与えられたモデル番号のモデルのファイル名を設定する

			short ModelNumber = (short)Model;
			short T_Counter = (short)Counter;

			byte[] T_Counter_Buff = System.BitConverter.GetBytes(T_Counter);		// コメント数を更新する
			// The block must already hold at least the 72-byte header, such as the one
			// DeleteExtFileData builds. BitConverter writes the values in the machine's byte
			// order.
			T_Counter_Buff.CopyTo(m_ExtFileInfo[Model].m_FileData, EDIT_EXT_COUNTER_OFFSET);

			byte[] ModelNo = System.BitConverter.GetBytes(ModelNumber);			//モデル番号を更新する
			ModelNo.CopyTo(m_ExtFileInfo[Model].m_FileData, EDIT_EXT_MODEL_OFFSET);

			char[] Name;
			if (FileName == null)
			{
				Name = "".ToCharArray();
			}
			else
			{
				Name = FileName.ToCharArray();
			}

			int i;
			ushort tName;
			// The whole name area is cleared first so that a shorter name leaves no characters
			// from the previous one.
			for (i = EDIT_EXT_NAME_OFFSET; i < EDIT_EXT_SIZE_OFFSET; i++)
			{
				m_ExtFileInfo[Model].m_FileData[i] = 0;
			}
			// Each character takes two bytes, so only 32 characters fit; a longer name is cut there
			// and leaves the size field alone.
			for (i = 0; i < Name.Length && i < EDIT_EXT_FILE_NAME_MAX; i++)
			{
				tName = Name[i];
				System.BitConverter.GetBytes(tName).CopyTo(m_ExtFileInfo[Model].m_FileData, EDIT_EXT_NAME_OFFSET + i * 2);	//項目のファイル名を更新する
			}

			m_ExtFileInfo[Model].m_bChanged = true;

			return true;
		}

		/// <summary>
		///	指定されたサイズがEXT予約領域の範囲内に入るか判定する.
		/// </summary>
		public bool CheckEXTFileSize(int Model, uint NewSize)
		{
			// Starts from the 8-byte archive header and adds every other model's block length,
			// skipping null blocks and the model being resized. For example, two other 100-byte
			// blocks and a NewSize of 300 give 8+200+300 = 508, which is within the 524288-byte
			// budget.
			uint UsedSize = EDIT_EXT_ARCHIVE_HEADER_SIZE;

			for (int i = 0; i <= m_ModelNo_Max; i++)
			{
				if (m_ExtFileInfo[i].m_FileData != null)
				{
					if (i != Model)
					{
						UsedSize += (uint)m_ExtFileInfo[i].m_FileData.Length;
					}
				}
			}

			if (UsedSize + NewSize > m_ulMaxEXTFileSize)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// These three calls pass straight through to the driver API and need LoadEXTFile to have
		/// set m_api first.
		/// </summary>
		public uint StringToDeviceItem(ushort Model, string strAddress, out byte[] DeviceItem, bool bBit)
		{
			return m_api.StringToDeviceItem(Model, strAddress, out DeviceItem, bBit);
		}

		public uint DeviceItemToString(ushort Model, byte[] DeviceItem, out string strAddress, bool bBit)
		{
			return m_api.DeviceItemToString(Model, DeviceItem, out strAddress, bBit);
		}

		public uint GetDefaultAddress(ushort Model, byte Type, out byte[] DeviceItem)
		{
			return m_api.GetDefaultAddress(Model, Type, out DeviceItem);
		}

		/// <summary>
		/// 各モデルのEXT情報
		/// </summary>
		public struct EXTFileInfo
		{
			public string m_strFileName;		//モデルファイル名
			/// <summary>
			/// m_Counter is the comment count, zero or less for an empty model, and m_bChanged
			/// marks entries that SaveEXTFile must write back.
			/// </summary>
			public int m_Counter;
			public bool m_bChanged;
			public byte[] m_FileData;
		}
	}
}
