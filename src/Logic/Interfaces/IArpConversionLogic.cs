/*
 * Declares writing a PopulationGroupTable to an ARP file from an Excel or DAT source.
 */
using Genassemblage.Enum;
using Genassemblage.Model;

namespace Genassemblage.Logic.Interfaces
{
    public interface IArpConversionLogic
    {
        string GenerateToArpFile(PopulationGroupTable populationGroups, ArpConversionType arpConversionType, string fileName);
    }
}
