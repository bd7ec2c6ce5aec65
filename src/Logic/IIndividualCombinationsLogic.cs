/*
 * Declares enumerating every unique set of a given size from individuals.
 */
using Genassemblage.Model;
using System.Collections.Generic;

namespace Genassemblage.Logic
{
    public interface IIndividualCombinationsLogic
    {
        IEnumerable<Set> ChooseAllPossibleUniqueSets(IEnumerable<Individual> individuals, int setCount);
    }
}
