/*
 * Names the two sources a conversion to an ARP file can start from.
 */
using System;

namespace Genassemblage.Enum
{
    public enum ArpConversionType
    {
        FromExcel,
        FromDat
    }
}
