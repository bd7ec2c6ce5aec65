/*
 * Declares group-level heterozygosity and diverse allele count for a population. The two total
 * dictionaries take no input, so their results come from the implementing object.
 */
using Genassemblage.Model;
using System.Collections.Generic;

namespace Genassemblage.Logic.SetLogic
{
    public interface IGroupAlleleHeterozygotyLogic
    {
        double GetGroupHeterozygoty(Population population, IBreedingLogic breedingLogic);
        int GetDiverseAlleleCount(Population population);
        Dictionary<string, int> GetTotalAlleleCount();
        Dictionary<string, double> GetTotalHeterozygoty();
    }
}
