/*
 * Declares finding sets of individuals that reach a target allele count, and testing whether
 * several sets qualify.
 */
using Genassemblage.Model;
using System.Collections.Generic;

namespace Genassemblage.Logic
{
    internal interface IGametBankLogic
    {
        IEnumerable<Set> GetIndividualsWithTargetNumberOfAlleles(Population population, int alleleCount);
        bool HasMultipleOptions(IEnumerable<Set> sets);
    }
}
