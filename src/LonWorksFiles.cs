/*
 * Declares plain value-type records for an NV file: a header, per-NV entries, per-SNVT type
 * entries and their sub-elements, holding data only with no parsing or checks. SNVT_INFO holds an
 * array of SNVT_SUB_ELEMENT, and each sub-element can hold its own array, so sub-elements nest as
 * a tree.
 */
using System;
using System.IO;

namespace BradeVel.Drivers.LONWORKS
{
    public struct NV_FILE_HEADER
    {
        public UInt16 usModel;
        public UInt16 usCounter;
        /// <summary>
        /// char[] is a reference, so a default header has chName null, and copying the struct
        /// shares the same array.
        /// </summary>
        public char[] chName;               // File name of the NV file.
        public UInt32 ulSize;               // Total size of the NV file.
        public UInt16 usFormatVersion;      // Version of NV file format.
        public UInt16 usNVCount;            // Total number of unique NVs.
        public UInt16 usSNVTCount;          // Total number of SNVTs used.
        public UInt16 usSubElementCount;
    };

    public struct NV_INFO
    {
        public String strName;
        public byte ucSNVTType;
        public byte ucSNVTLength;
        public UInt16 usInputCount;
        public UInt16 usOutputCount;
        public UInt16 usReserved;
    };

    public struct SNVT_INFO
    {
        public byte ucRawSize;
        public byte ucRawDataType;
        public byte ucABSSize;
        public byte ucABSDataType;
        public Int16 sScalingA;
        public Int16 sScalingB;
        public Int16 sScalingC;
        public byte ucSNVTType;
        public byte ucReserved;
        public UInt16 usSubElementCount;
        public UInt16 usSubElementListIndex;

        /// <summary>
        /// The struct does not keep this array's length equal to usSubElementCount; it stays null
        /// until assigned.
        /// </summary>
        public SNVT_SUB_ELEMENT[] st_SubElements;
    };

    public struct SNVT_SUB_ELEMENT
    {
        public byte ucRawSize;
        public byte ucABSSize;
        public byte ucRawOffset;
        public byte ucRawDataType;
        public byte ucABSOffset;
        public byte ucABSDataType;
        public Int16 sScalingA;
        public Int16 sScalingB;
        public Int16 sScalingC;
        public UInt16 usSubElementCount;
        public UInt16 usReserved;

        /// <summary>
        /// A struct can hold an array of its own type because the array is a reference; a direct
        /// field of its own struct type would not compile.
        /// </summary>
        public SNVT_SUB_ELEMENT[] st_SubElements;
    };
}
