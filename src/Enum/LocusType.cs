/*
 * Ploidy of a locus; the value is its number of allele columns.
 */
using System;

namespace Genassemblage.Enum
{
    public enum LocusType
    {
        Disomic = 2,
        Tetrasomic = 4
    }
}
