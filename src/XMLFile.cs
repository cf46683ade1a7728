/*
 * Loads SNVT descriptions from XML files kept beside the assembly, using XmlSerializer.
 * LoadXMLFileList tries NVCFG000.xml through NVCFG099.xml and keeps each file that loads, keyed by
 * its number. The nested classes map the XML: an SNVTList root with a Version attribute, repeated
 * SNVT elements, and nested SubElement and BitField elements.
 */
using System; 
using System.Collections; 
using System.IO; 
using System.Xml; 
using System.Resources; 
using System.Reflection; 
using System.Xml.Serialization;

namespace BradeVel.Drivers.LONWORKS
{
	public class XMLFile
	{
		public const string XML_FILE_NAME = "NVCFG000.xml";
		
		/// <summary>
		/// Scaled types of a float kept as a 32-bit value plus a decimal word (eight absolute bytes).
		/// </summary>
		public enum ScaledDataType
		{
			SignedLong2 = 6,
			UnsignedLong2 = 7
		}

		/// <summary>
		/// Keys are the int file numbers 0 to 99 and values are SNVTInfo objects; entries are only
		/// added.
		/// </summary>
		public Hashtable m_TblXMLFileList;

		public XMLFile()
		{
			m_TblXMLFileList = new Hashtable();
		}

		public bool LoadXMLFileList()
		{
			string		strFileName;
			SNVTInfo	clSNVTInfo;
			
			// Tries 100 names, e.g. i = 7 gives "NVCFG007.xml"; a file that is missing or fails to
			// load is skipped.
			for (int i = 0; i < 100; i++)
			{
				strFileName = string.Format("NVCFG{0:d3}.xml", i);
				clSNVTInfo = new SNVTInfo();
				if (GetSNVTList(strFileName, out clSNVTInfo))
				{
					m_TblXMLFileList[i] = clSNVTInfo;
				}
			}
			// False only when none of the 100 files loaded.
			if (m_TblXMLFileList.Count == 0)
			{
				return false;
			}

			return true;
		}
		

		/// <summary>
		/// Looks beside the assembly that defines XMLFile, not in the working directory. Returns
		/// false, with clSNVTInfo null, when the file is missing, cannot be opened for reading or
		/// does not deserialize.
		/// </summary>
		public bool GetSNVTList(string strFileName, out SNVTInfo clSNVTInfo)
		{
			clSNVTInfo = null;
			Assembly	assembly = Assembly.GetAssembly(this.GetType());

			string		path = Path.GetDirectoryName(assembly.Location) + Path.DirectorySeparatorChar;
			path += strFileName;

			if (File.Exists(path))
			{
					//define serializer
					XmlSerializer serializer = new XmlSerializer(typeof(SNVTInfo));
					FileStream fs = null;
					//deserialize xml file to object
					try
					{
						//open source
						fs = new FileStream(path, FileMode.Open, FileAccess.Read);
						// DTDs are refused and no external resources are resolved, so a document
						// that declares a DTD throws and lands in the catch below.
						XmlReaderSettings settings = new XmlReaderSettings();
						settings.DtdProcessing = DtdProcessing.Prohibit;
						settings.XmlResolver = null;
						clSNVTInfo = (SNVTInfo)serializer.Deserialize(XmlReader.Create(fs, settings));
					}
					catch
					{
						// The stream is closed on failure here, and on success after the try
						// block.
						if (fs != null) fs.Close();
						return false;
					}
					fs.Close();

				return true;
			}

			return false;

		}

		public class BitField
		{
			[XmlAttribute("Name")]
			public	string					strName;
			[XmlAttribute("Offset")]
			public	int						Offset;
		
			public BitField()
			{
			}
		}
		
		/// <summary>
		/// Nests recursively: each SubElement element becomes one array entry, and each one may
		/// hold further SubElement and BitField elements.
		/// </summary>
		public class SubElement
		{
			[XmlAttribute("Name")]
			public	string					strName;
			[XmlElement("Size")]
			public	int						Size;
			[XmlElement("DataType")]
			public	int						DataType;
			[XmlElement("Scaling")]
			public	string					strScaling;
			[XmlElement("ScaledDataType")]
			public	int						ScaledDataType;
			[XmlElement("SubElement")]
			public	SubElement[]		SubElementList;
			[XmlElement("BitField")]
			public	BitField[]		BitFieldList;

			public SubElement()
			{
				
			}
		}

		public class SNVT
		{
			[XmlAttribute("Name")]
			public	string					strName;
			[XmlElement("NvName")]
			public	string					strNvName;
			[XmlElement("Index")]
			public	int						Index;
			[XmlElement("Size")]
			public	int						Size;
			[XmlElement("DefaultInputCount")]
			public	int						DefaultInputCount;
			[XmlElement("DefaultOutputCount")]
			public	int						DefaultOutputCount;
			[XmlElement("DataType")]
			public	int						DataType;
			[XmlElement("Scaling")]
			public	string					strScaling;
			[XmlElement("ScaledDataType")]
			public	int						ScaledDataType;
			[XmlElement("SubElement")]
			public	SubElement[]		SubElementList;
		}

		/// <summary>
		/// The root element must be named SNVTList for deserialization to succeed.
		/// </summary>
		[XmlRoot("SNVTList")]
		public class SNVTInfo
		{
			[XmlAttribute("Version")]
			public	string					strVersion;
			[XmlElement("ProgramID")]
			public	int						ProgramID;
			[XmlElement("FileName")]
			public	string					strFileName;
			[XmlElement("FileDescription")]
			public	string					strFileDescription;
			[XmlElement("SNVT")]
			public	SNVT[]					SNVTList;
		}
	}
}
