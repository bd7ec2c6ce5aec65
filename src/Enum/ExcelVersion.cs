/*
 * Excel releases from 95 to 2016, with Unknown as 0 and each later release one higher.
 */
using System;

namespace Geneassemblage.Enum
{
    public enum ExcelVersion
    {
        Unknown = 0,
        Excel95 = 1,
        Excel97 = 2,
        Excel2000 = 3,
        Excel2002 = 4,
        Excel2003 = 5,
        Excel2007 = 6,
        Excel2010 = 7,
        Excel2013 = 8,
        Excel2016 = 9
    }
}
