/*
 * Reads and writes a binary block of network-variable settings that an EXTFile keeps for each
 * model. The block is an 80-byte header, then usNVCount records of 24 bytes, then usSNVTCount
 * records of 16 bytes, then 16-byte sub-element records laid out depth-first. Initialize fetches
 * the bytes, builds a default block when they are too short, and parses them into
 * m_stNVFileHeader, m_NVList and m_SNVTList, nesting sub-elements recursively. SaveNVFile recounts
 * these lists, sizes a new buffer, asks the EXTFile whether that size fits, writes the records
 * back in the same order and hands the buffer over. Initialize must run before SaveNVFile, because
 * it sets m_EXTFile and the lists.
 */
using System; 
using System.Resources; 
using System.Reflection; 
 
namespace BradeVel.Drivers.LONWORKS 
{
	public class NVFile
	{
		/// <summary>
		/// Header layout: model at 0, counter at 2, a 32-character UTF-16 name filling 4 to 67, a
		/// 4-byte size at 68, then the 2-byte format version and the NV, SNVT and sub-element
		/// counts at 72, 74, 76 and 78.
		/// </summary>
		const int NV_HEADER_SIZE = 80;
		const int NV_HEADER_BASE = 0;
		const int NV_HEADER_MODEL_OFFSET = NV_HEADER_BASE + 0;
		const int NV_HEADER_COUNTER_OFFSET = NV_HEADER_BASE + 2;
		const int NV_HEADER_NAME_OFFSET = NV_HEADER_BASE + 4;
		const int NV_HEADER_SIZE_OFFSET = NV_HEADER_BASE + 68;
		const int NV_HEADER_FORMAT_VERSION_OFFSET = NV_HEADER_BASE + 72;
		const int NV_HEADER_NV_COUNT_OFFSET = NV_HEADER_BASE + 74;
		const int NV_HEADER_SNVT_COUNT_OFFSET = NV_HEADER_BASE + 76;
		const int NV_HEADER_SUBELEMENT_COUNT_OFFSET = NV_HEADER_BASE + 78;

		/// <summary>
		/// Each NV record starts at 80 + index × 24, with a 16-byte name, a type byte at 16, a
		/// length byte at 17, and 2-byte input and output counts at 18 and 20.
		/// </summary>
		const int NV_NETVAR_BASE = 80;
		const int NV_NETVAR_SIZE = 24;
		const int NV_NETVAR_NAME_OFFSET = 0;
		const int NV_NETVAR_SNVT_TYPE_OFFSET = 16;
		const int NV_NETVAR_LENGTH_OFFSET = 17;
		const int NV_NETVAR_INPUT_COUNT_OFFSET = 18;
		const int NV_NETVAR_OUTPUT_COUNT_OFFSET = 20;
		const int NV_NETVAR_RESERVED_OFFSET = 22;

		/// <summary>
		/// SNVT records follow the last NV record. Bytes 12 and 14 hold the direct sub-element
		/// count and the sub-element index field.
		/// </summary>
		const int NV_SNVT_SIZE = 16;
		const int NV_SNVT_RAW_SIZE_OFFSET = 0;
		const int NV_SNVT_RAW_DATA_TYPE_OFFSET = 1;
		const int NV_SNVT_ABS_SIZE_OFFSET = 2;
		const int NV_SNVT_ABS_DATA_TYPE_OFFSET = 3;
		const int NV_SNVT_SCALING_A_OFFSET = 4;
		const int NV_SNVT_SCALING_B_OFFSET = 6;
		const int NV_SNVT_SCALING_C_OFFSET = 8;
		const int NV_SNVT_TYPE_OFFSET = 10;
		const int NV_SNVT_RESERVED1_OFFSET = 11;
		const int NV_SNVT_SUBELEMENT_COUNT_OFFSET = 12;
		const int NV_SNVT_SUBELEMENT_INDEX_OFFSET = 14;

		/// <summary>
		/// Sub-element records follow the last SNVT record. Each record's children come directly
		/// after it, and their number is held in the 2-byte count at 12.
		/// </summary>
		const int NV_SUBELEMENT_SIZE = 16;
		const int NV_SUBELEMENT_RAW_SIZE_OFFSET = 0;
		const int NV_SUBELEMENT_ABS_SIZE_OFFSET = 1;
		const int NV_SUBELEMENT_RAW_OFFSET = 2;
		const int NV_SUBELEMENT_RAW_DATA_TYPE_OFFSET = 3;
		const int NV_SUBELEMENT_ABS_OFFSET = 4;
		const int NV_SUBELEMENT_ABS_DATA_TYPE_OFFSET = 5;
		const int NV_SUBELEMENT_SCALING_A_OFFSET = 6;
		const int NV_SUBELEMENT_SCALING_B_OFFSET = 8;
		const int NV_SUBELEMENT_SCALING_C_OFFSET = 10;
		const int NV_SUBELEMENT_COUNT_OFFSET = 12;
		const int NV_SUBELEMENT_RESERVED_OFFSET = 14;

		public const int NV_FILENAME_MAX = 32;
		public const ushort NV_FILE_FORMAT_VERSION = 0;
		public NV_FILE_HEADER m_stNVFileHeader;
		public NV_INFO[] m_NVList;
		public SNVT_INFO[] m_SNVTList;
		/// <summary>
		/// Raw bytes last read or written; SaveNVFile replaces the array.
		/// </summary>
		byte[] m_NVData;
		private EXTFile m_EXTFile; 
		ResourceManager m_rmString; 
		 
		public NVFile()
		{
			m_stNVFileHeader.chName = new char[NV_FILENAME_MAX];
			m_stNVFileHeader.usCounter = 0;
			m_stNVFileHeader.usModel = 0;
			m_stNVFileHeader.ulSize = 0;
			m_stNVFileHeader.usFormatVersion = 0;
			m_stNVFileHeader.usNVCount = 0;
			m_stNVFileHeader.usSNVTCount = 0;
			m_stNVFileHeader.usSubElementCount = 0;
			m_NVList = null;
			m_SNVTList = null;
			m_EXTFile = null;

			//Loads Strings from String.resx 
			string mngName = string.Format("{0}.String",GetType().Namespace);
			// Loads the resource set named "<namespace>.String" from the executing assembly.
			m_rmString = new ResourceManager(mngName, System.Reflection.Assembly.GetExecutingAssembly());
		}
		 
		public bool Initialize(EXTFile ExtFile, ushort usModel)
		{
			return Initialize(ExtFile, usModel, true);
		}
		
		/// <summary>
		/// Returns true on every path that does not throw.
		/// </summary>
		public bool Initialize(EXTFile ExtFile, ushort usModel, bool bShowMessages)
		{
			m_EXTFile = ExtFile;
			m_stNVFileHeader.usModel = usModel;

			//Read: Get the EXT file and the data from the EXT file 
			m_EXTFile.GetExtFileData(usModel, out m_NVData);

			// A buffer of 78 bytes or fewer cannot hold the last header count, so a default block
			// with counter 1 replaces it; CreateNVFile also overwrites header fields that are
			// re-read below.
			if (m_NVData.Length <= NV_HEADER_SUBELEMENT_COUNT_OFFSET)
			{
				CreateNVFile(usModel, "NetVarConfig.NV", 1, out m_NVData);
			}

			//Parse the NVFile and build up the structure. 
			m_stNVFileHeader.usCounter = BitConverter.ToUInt16(m_NVData, NV_HEADER_COUNTER_OFFSET);
			m_stNVFileHeader.chName = new char[NV_FILENAME_MAX];
			for (int i = 0; i < NV_FILENAME_MAX; i++)
			{
				// The name is read as 32 two-byte characters, regardless of how long a name was
				// written.
				m_stNVFileHeader.chName[i] = BitConverter.ToChar(m_NVData, NV_HEADER_NAME_OFFSET + i * 2);
			}

			m_stNVFileHeader.ulSize = BitConverter.ToUInt32(m_NVData, NV_HEADER_SIZE_OFFSET);
			m_stNVFileHeader.usFormatVersion = BitConverter.ToUInt16(m_NVData, NV_HEADER_FORMAT_VERSION_OFFSET);
			m_stNVFileHeader.usNVCount = BitConverter.ToUInt16(m_NVData, NV_HEADER_NV_COUNT_OFFSET);
			m_stNVFileHeader.usSNVTCount = BitConverter.ToUInt16(m_NVData, NV_HEADER_SNVT_COUNT_OFFSET);
			m_stNVFileHeader.usSubElementCount =  BitConverter.ToUInt16(m_NVData, NV_HEADER_SUBELEMENT_COUNT_OFFSET);

			int NVIndex = NV_NETVAR_BASE;
			// The sections are found by counts alone, e.g. 3 NVs and 2 SNVTs put the SNVT records
			// at 80 + 72 = 152 and the sub-elements at 152 + 32 = 184.
			int SNVTIndex = NV_NETVAR_BASE + m_stNVFileHeader.usNVCount * NV_NETVAR_SIZE;
			int SubElementIndex = SNVTIndex + m_stNVFileHeader.usSNVTCount * NV_SNVT_SIZE;
			m_NVList = new NV_INFO[m_stNVFileHeader.usNVCount];
			for (int i = 0; i < m_stNVFileHeader.usNVCount; i++)
			{
                        m_NVList[i].strName = "";
						for (int j = 0; j < 16; j++)
						{
                            // Each name byte becomes one char, stopping at the first zero byte or
                            // after 16 bytes.
                            char tempChar = (char)m_NVData[NVIndex + j];
							if (tempChar == '\0') break;
                            m_NVList[i].strName = String.Concat(m_NVList[i].strName, tempChar.ToString());
						}

						m_NVList[i].ucSNVTType = m_NVData[NVIndex + NV_NETVAR_SNVT_TYPE_OFFSET];
						m_NVList[i].usInputCount =  BitConverter.ToUInt16(m_NVData, NVIndex + NV_NETVAR_INPUT_COUNT_OFFSET);
						m_NVList[i].usOutputCount =  BitConverter.ToUInt16(m_NVData, NVIndex + NV_NETVAR_OUTPUT_COUNT_OFFSET);
						NVIndex += NV_NETVAR_SIZE;
			} 

			//CSNVT 
			m_SNVTList = new SNVT_INFO[m_stNVFileHeader.usSNVTCount];
			for (int i = 0; i < m_stNVFileHeader.usSNVTCount; i++)
			{
				m_SNVTList[i].ucRawSize = m_NVData[SNVTIndex + NV_SNVT_RAW_SIZE_OFFSET];
				m_SNVTList[i].ucRawDataType = m_NVData[SNVTIndex + NV_SNVT_RAW_DATA_TYPE_OFFSET];
				m_SNVTList[i].ucABSSize = m_NVData[SNVTIndex + NV_SNVT_ABS_SIZE_OFFSET];
				m_SNVTList[i].ucABSDataType = m_NVData[SNVTIndex + NV_SNVT_ABS_DATA_TYPE_OFFSET];
				m_SNVTList[i].sScalingA = BitConverter.ToInt16(m_NVData, SNVTIndex + NV_SNVT_SCALING_A_OFFSET);
				m_SNVTList[i].sScalingB = BitConverter.ToInt16(m_NVData, SNVTIndex + NV_SNVT_SCALING_B_OFFSET);
				m_SNVTList[i].sScalingC = BitConverter.ToInt16(m_NVData, SNVTIndex + NV_SNVT_SCALING_C_OFFSET);
				m_SNVTList[i].ucSNVTType = m_NVData[SNVTIndex + NV_SNVT_TYPE_OFFSET];
				m_SNVTList[i].usSubElementCount = BitConverter.ToUInt16(m_NVData, SNVTIndex + NV_SNVT_SUBELEMENT_COUNT_OFFSET);
				// The sub-elements below are taken in file order from the running SubElementIndex,
				// so they must be stored depth-first in SNVT order.
				m_SNVTList[i].usSubElementListIndex = BitConverter.ToUInt16(m_NVData, SNVTIndex + NV_SNVT_SUBELEMENT_INDEX_OFFSET);
				if (m_SNVTList[i].usSubElementCount > 0)
				{
					m_SNVTList[i].st_SubElements =  new SNVT_SUB_ELEMENT[m_SNVTList[i].usSubElementCount];
					for (int j = 0; j < m_SNVTList[i].usSubElementCount; j++)
					{
						SubElementIndex = AddSubElement(out m_SNVTList[i].st_SubElements[j], SubElementIndex);
					}
				}
				SNVTIndex += NV_SNVT_SIZE;
			}

			return true; 
		}

		/// <summary>
		/// Reads one 16-byte record and then, recursively, its children from the records that
		/// follow it. Returns the offset just past the last descendant, e.g. a record at 184 with
		/// two childless children reads 200 and 216 and returns 232.
		/// </summary>
		private int AddSubElement(out SNVT_SUB_ELEMENT stSubElement, int iSubElementOffset)
		{
			stSubElement = new SNVT_SUB_ELEMENT();
			stSubElement.ucRawSize = m_NVData[iSubElementOffset + NV_SUBELEMENT_RAW_SIZE_OFFSET];
			stSubElement.ucABSSize = m_NVData[iSubElementOffset + NV_SUBELEMENT_ABS_SIZE_OFFSET];
			stSubElement.ucRawOffset = m_NVData[iSubElementOffset + NV_SUBELEMENT_RAW_OFFSET];
			stSubElement.ucRawDataType = m_NVData[iSubElementOffset + NV_SUBELEMENT_RAW_DATA_TYPE_OFFSET];
			stSubElement.ucABSOffset = m_NVData[iSubElementOffset + NV_SUBELEMENT_ABS_OFFSET];
			stSubElement.ucABSDataType = m_NVData[iSubElementOffset + NV_SUBELEMENT_ABS_DATA_TYPE_OFFSET]; 
			stSubElement.sScalingA = BitConverter.ToInt16(m_NVData, iSubElementOffset + NV_SUBELEMENT_SCALING_A_OFFSET);
			stSubElement.sScalingB = BitConverter.ToInt16(m_NVData, iSubElementOffset + NV_SUBELEMENT_SCALING_B_OFFSET);
			stSubElement.sScalingC = BitConverter.ToInt16(m_NVData, iSubElementOffset + NV_SUBELEMENT_SCALING_C_OFFSET);
			stSubElement.usSubElementCount = BitConverter.ToUInt16(m_NVData, iSubElementOffset + NV_SUBELEMENT_COUNT_OFFSET); 
			
			int subindex = iSubElementOffset + NV_SUBELEMENT_SIZE;
			if (stSubElement.usSubElementCount > 0)
			{
				stSubElement.st_SubElements =  new SNVT_SUB_ELEMENT[stSubElement.usSubElementCount];
				for (int j = 0; j < stSubElement.usSubElementCount; j++)
				{
					subindex = AddSubElement(out stSubElement.st_SubElements[j], subindex);
				}
			}

			return subindex;
		}

        /// <summary>
        /// Builds a block with no NVs and SNVT_TYPE_COUNT_MAX identical SNVT records, each 2-byte
        /// UnsignedLong raw and absolute with scaling A 1 and B and C 0, and no sub-elements. It
        /// also overwrites m_stNVFileHeader with these values.
        /// </summary>
        public bool CreateNVFile(ushort usModel, string strName, ushort usCounter, out byte [] byFileData) 
        { 
			m_stNVFileHeader.usModel = usModel;
			m_stNVFileHeader.usCounter = usCounter;
			m_stNVFileHeader.chName = strName.ToCharArray();
			// The terms multiplied by zero mean the size is 80 plus 16 bytes per SNVT record.
			m_stNVFileHeader.ulSize = NV_HEADER_SIZE + NV_NETVAR_SIZE * 0 + NV_SNVT_SIZE * SNVTConfig.SNVT_TYPE_COUNT_MAX + NV_SUBELEMENT_SIZE * 0; 
			m_stNVFileHeader.usFormatVersion = NV_FILE_FORMAT_VERSION;
			m_stNVFileHeader.usNVCount = 0;
			m_stNVFileHeader.usSNVTCount = SNVTConfig.SNVT_TYPE_COUNT_MAX;
			m_stNVFileHeader.usSubElementCount = 0;
 
            byFileData = new byte[m_stNVFileHeader.ulSize]; 

			BitConverter.GetBytes(m_stNVFileHeader.usModel).CopyTo(byFileData, NV_HEADER_MODEL_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usCounter).CopyTo(byFileData, NV_HEADER_COUNTER_OFFSET);
			for (int i = NV_HEADER_NAME_OFFSET; i < NV_HEADER_SIZE_OFFSET; i++)
			{
				byFileData[i] = 0x00;
			}

			for (int i = 0; i < m_stNVFileHeader.chName.Length; i++)
			{
				ushort ValChar = m_stNVFileHeader.chName[i];
				// Each name character takes two bytes, low byte first on little-endian hosts.
				BitConverter.GetBytes(ValChar).CopyTo(byFileData, NV_HEADER_NAME_OFFSET + i * 2);
			}

			// The stored size field counts from offset 72 to the end, i.e. ulSize minus 72.
			BitConverter.GetBytes(m_stNVFileHeader.ulSize - (NV_HEADER_SIZE - 8)).CopyTo(byFileData, NV_HEADER_SIZE_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usFormatVersion).CopyTo(byFileData, NV_HEADER_FORMAT_VERSION_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usNVCount).CopyTo(byFileData, NV_HEADER_NV_COUNT_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usSNVTCount).CopyTo(byFileData, NV_HEADER_SNVT_COUNT_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usSubElementCount).CopyTo(byFileData, NV_HEADER_SUBELEMENT_COUNT_OFFSET);

			// With no NVs this is 80, directly after the header.
			int SNVTIndex = NV_NETVAR_BASE + m_stNVFileHeader.usNVCount * NV_NETVAR_SIZE;
			SNVT_INFO		stSNVT;
			stSNVT = new SNVT_INFO();
			stSNVT.ucRawSize = 2;
			stSNVT.ucRawDataType = (byte)ExportNVs.DATA_TYPE.UnsignedLong;
			stSNVT.ucABSSize = 2;
			stSNVT.ucABSDataType = (byte)ExportNVs.DATA_TYPE.UnsignedLong;
			stSNVT.sScalingA = 0x01;
			stSNVT.sScalingB = 0x00;
			stSNVT.sScalingC = 0x00;
			stSNVT.ucSNVTType = 0x00;
			stSNVT.usSubElementCount = 0x0000;
			// The sub-element index field of each record stays zero from the new array.
			for (int i = 0; i < SNVTConfig.SNVT_TYPE_COUNT_MAX; i++)
			{
				byFileData[SNVTIndex + NV_SNVT_RAW_SIZE_OFFSET] = stSNVT.ucRawSize;
				byFileData[SNVTIndex + NV_SNVT_RAW_DATA_TYPE_OFFSET] = stSNVT.ucRawDataType;
				byFileData[SNVTIndex + NV_SNVT_ABS_SIZE_OFFSET] = stSNVT.ucABSSize;
				byFileData[SNVTIndex + NV_SNVT_ABS_DATA_TYPE_OFFSET] = stSNVT.ucABSDataType;
				BitConverter.GetBytes(stSNVT.sScalingA).CopyTo(byFileData, SNVTIndex + NV_SNVT_SCALING_A_OFFSET);
				BitConverter.GetBytes(stSNVT.sScalingB).CopyTo(byFileData, SNVTIndex + NV_SNVT_SCALING_B_OFFSET);
				BitConverter.GetBytes(stSNVT.sScalingC).CopyTo(byFileData, SNVTIndex + NV_SNVT_SCALING_C_OFFSET);
				byFileData[SNVTIndex + NV_SNVT_TYPE_OFFSET] = stSNVT.ucSNVTType;
				BitConverter.GetBytes(stSNVT.usSubElementCount).CopyTo(byFileData, SNVTIndex + NV_SNVT_SUBELEMENT_COUNT_OFFSET);
				SNVTIndex += NV_SNVT_SIZE;
			}

			return true;
		}

		/// <summary>
		/// Counts every descendant of the given element but not the element itself, e.g. an element
		/// with two childless children gives 2.
		/// </summary>
		private int GetNoOfSubElements(SNVT_SUB_ELEMENT stSubElement)
		{
			int		Count = 0;
			if (stSubElement.usSubElementCount > 0)
			{
				for (int i = 0; i < stSubElement.usSubElementCount; i++)
				{
					Count++;
					Count += GetNoOfSubElements(stSubElement.st_SubElements[i]);
				}
			}

			return Count;
		}
		
		public bool SaveNVFile() 
		{ 
			int i, j;
			int NoOfSubElms = 0;

			//Saving 
			m_stNVFileHeader.usNVCount = (ushort) m_NVList.Length;
			m_stNVFileHeader.usSNVTCount = (ushort) m_SNVTList.Length;
			// Adds one per direct sub-element plus all its descendants, e.g. two direct
			// sub-elements where the first has three childless children give 5.
			for (i = 0; i < m_SNVTList.Length; i++)
			{
				if (m_SNVTList[i].usSubElementCount > 0)
				{
					for (j = 0; j < m_SNVTList[i].usSubElementCount; j++)
					{
						NoOfSubElms++;
						NoOfSubElms += GetNoOfSubElements(m_SNVTList[i].st_SubElements[j]);
					}
				}
			}
			m_stNVFileHeader.usSubElementCount =  (ushort) NoOfSubElms;
			// The products are taken in uint.
			uint NVSize = m_stNVFileHeader.usNVCount * (uint) NV_NETVAR_SIZE;
			uint SNVTSize = m_stNVFileHeader.usSNVTCount * (uint) NV_SNVT_SIZE;
			uint SubElementSize = m_stNVFileHeader.usSubElementCount * (uint) NV_SUBELEMENT_SIZE; 
			m_stNVFileHeader.ulSize = NV_HEADER_SIZE +  NVSize + SNVTSize + SubElementSize;
			
			// Rounds the size up to a multiple of 4.
			if (m_stNVFileHeader.ulSize % 4 !=0) 
				m_stNVFileHeader.ulSize += 4 - (m_stNVFileHeader.ulSize % 4);

			// If the EXTFile rejects the size, the method returns false before m_NVData or the
			// file data changes.
			if (!m_EXTFile.CheckEXTFileSize(m_stNVFileHeader.usModel, m_stNVFileHeader.ulSize))
				return false; 

			m_NVData = null; 
			m_NVData = new byte[m_stNVFileHeader.ulSize]; 

			BitConverter.GetBytes(m_stNVFileHeader.usModel).CopyTo(m_NVData, NV_HEADER_MODEL_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usCounter).CopyTo(m_NVData, NV_HEADER_COUNTER_OFFSET);
			// After Initialize the name holds 32 characters; after CreateNVFile it holds the
			// length of the given name.
			for (i = 0; i < m_stNVFileHeader.chName.Length; i++)
			{
				ushort ValChar = m_stNVFileHeader.chName[i];
				BitConverter.GetBytes(ValChar).CopyTo(m_NVData, NV_HEADER_NAME_OFFSET + i * 2);
			}

			BitConverter.GetBytes(m_stNVFileHeader.ulSize - (NV_HEADER_SIZE - 8)).CopyTo(m_NVData, NV_HEADER_SIZE_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usFormatVersion).CopyTo(m_NVData, NV_HEADER_FORMAT_VERSION_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usNVCount).CopyTo(m_NVData, NV_HEADER_NV_COUNT_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usSNVTCount).CopyTo(m_NVData, NV_HEADER_SNVT_COUNT_OFFSET);
			BitConverter.GetBytes(m_stNVFileHeader.usSubElementCount).CopyTo(m_NVData, NV_HEADER_SUBELEMENT_COUNT_OFFSET);

			char[]		NVName;
			int			NVIndex = NV_NETVAR_BASE;
			int			SNVTIndex = NV_NETVAR_BASE + m_stNVFileHeader.usNVCount * NV_NETVAR_SIZE;
			int			SubElementIndex = SNVTIndex + m_stNVFileHeader.usSNVTCount * NV_SNVT_SIZE;
			for (i = 0; i < m_stNVFileHeader.usNVCount; i++)
			{
				NVName = m_NVList[i].strName.ToCharArray();
				for (j = 0; j < NVName.Length; j++)
				{
					// Each char yields two bytes written at offset j, so the next character's low
					// byte overwrites the previous high byte. A 16-character name leaves a high
					// byte at offset 16, which the type byte written below then replaces.
					BitConverter.GetBytes(NVName[j]).CopyTo(m_NVData, NVIndex + j);
				}

				m_NVData[NVIndex + NV_NETVAR_SNVT_TYPE_OFFSET] = m_NVList[i].ucSNVTType;
				BitConverter.GetBytes(m_NVList[i].usInputCount).CopyTo(m_NVData, NVIndex + NV_NETVAR_INPUT_COUNT_OFFSET);
				BitConverter.GetBytes(m_NVList[i].usOutputCount).CopyTo(m_NVData, NVIndex + NV_NETVAR_OUTPUT_COUNT_OFFSET);

				NVIndex += NV_NETVAR_SIZE;
			}

			// Index adds up each SNVT's direct sub-element count, e.g. counts 2, 0 and 3 give
			// index fields 0, 2 and 2.
			ushort			Index = 0;
			for (i = 0; i < m_stNVFileHeader.usSNVTCount; i++)
			{
				m_NVData[SNVTIndex + NV_SNVT_RAW_SIZE_OFFSET] = m_SNVTList[i].ucRawSize;
				m_NVData[SNVTIndex + NV_SNVT_RAW_DATA_TYPE_OFFSET] = m_SNVTList[i].ucRawDataType;
				m_NVData[SNVTIndex + NV_SNVT_ABS_SIZE_OFFSET] = m_SNVTList[i].ucABSSize;
				m_NVData[SNVTIndex + NV_SNVT_ABS_DATA_TYPE_OFFSET] = m_SNVTList[i].ucABSDataType;
				BitConverter.GetBytes(m_SNVTList[i].sScalingA).CopyTo(m_NVData, SNVTIndex + NV_SNVT_SCALING_A_OFFSET);
				BitConverter.GetBytes(m_SNVTList[i].sScalingB).CopyTo(m_NVData, SNVTIndex + NV_SNVT_SCALING_B_OFFSET);
				BitConverter.GetBytes(m_SNVTList[i].sScalingC).CopyTo(m_NVData, SNVTIndex + NV_SNVT_SCALING_C_OFFSET);
				m_NVData[SNVTIndex + NV_SNVT_TYPE_OFFSET] = m_SNVTList[i].ucSNVTType;
				BitConverter.GetBytes(m_SNVTList[i].usSubElementCount).CopyTo(m_NVData, SNVTIndex + NV_SNVT_SUBELEMENT_COUNT_OFFSET);
				BitConverter.GetBytes(Index).CopyTo(m_NVData, SNVTIndex + NV_SNVT_SUBELEMENT_INDEX_OFFSET);
				SNVTIndex += NV_SNVT_SIZE;
				if (m_SNVTList[i].usSubElementCount > 0)
				{
					// Writes the same depth-first order that AddSubElement reads.
					SubElementIndex = SaveSubElement(SubElementIndex, m_SNVTList[i].st_SubElements);
				}

				Index += m_SNVTList[i].usSubElementCount;
			}

			m_EXTFile.SetExtFileData(m_stNVFileHeader.usModel, m_NVData); 
			return true; 
		} 
		
		/// <summary>
		/// Writes each record and then, recursively, its children right after it. Returns the next
		/// free offset, or the input offset unchanged for a null or empty list.
		/// </summary>
		private int SaveSubElement(int iSubElementOffsetIn, SNVT_SUB_ELEMENT[] stSubElementList)
		{
			int		Index = iSubElementOffsetIn;
			if ((stSubElementList == null) || (stSubElementList.Length == 0))
			{
				return Index;
			}

			for (int j = 0; j < stSubElementList.Length; j++)
			{
				m_NVData[Index + NV_SUBELEMENT_RAW_SIZE_OFFSET] = stSubElementList[j].ucRawSize;
				m_NVData[Index + NV_SUBELEMENT_ABS_SIZE_OFFSET] = stSubElementList[j].ucABSSize;
				m_NVData[Index + NV_SUBELEMENT_RAW_OFFSET] = stSubElementList[j].ucRawOffset;
				m_NVData[Index + NV_SUBELEMENT_RAW_DATA_TYPE_OFFSET] = stSubElementList[j].ucRawDataType;
				m_NVData[Index + NV_SUBELEMENT_ABS_OFFSET] = stSubElementList[j].ucABSOffset;
				m_NVData[Index + NV_SUBELEMENT_ABS_DATA_TYPE_OFFSET] = stSubElementList[j].ucABSDataType;
				BitConverter.GetBytes(stSubElementList[j].sScalingA).CopyTo(m_NVData, Index + NV_SUBELEMENT_SCALING_A_OFFSET);
				BitConverter.GetBytes(stSubElementList[j].sScalingB).CopyTo(m_NVData, Index + NV_SUBELEMENT_SCALING_B_OFFSET);
				BitConverter.GetBytes(stSubElementList[j].sScalingC).CopyTo(m_NVData, Index + NV_SUBELEMENT_SCALING_C_OFFSET);
				BitConverter.GetBytes(stSubElementList[j].usSubElementCount).CopyTo(m_NVData, Index + NV_SUBELEMENT_COUNT_OFFSET);
				Index += NV_SUBELEMENT_SIZE;

				if  (stSubElementList[j].usSubElementCount > 0)
				{
					Index = SaveSubElement(Index, stSubElementList[j].st_SubElements);
				}
			}

			return Index;
		}
	}
}
