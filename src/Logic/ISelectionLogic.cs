/*
 * Declares choosing best female sets, then male sets paired with them by allele count or
 * heterozygosity.
 */
using Genassemblage.Model;
using System.Collections.Generic;

namespace Genassemblage.Logic
{
    public interface ISelectionLogic
    {
        IEnumerable<Set> SelectSetsAlleleCount(Population population, Set bestFemales, int maleSetCount);
        IEnumerable<Set> SelectSetsHeterozygoty(Population population, Set bestFemales, int maleSetCount);
        IEnumerable<Set> SelectBestFemales(IEnumerable<Individual> females, int setCount);
    }
}
