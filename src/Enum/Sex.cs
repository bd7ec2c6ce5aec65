/*
 * Sex of an individual, with Unknown for when it is not known.
 */
using System;

namespace Genassemblage.Enum
{
    public enum Sex
    {
        Female,
        Male,
        Unknown
    }
}
