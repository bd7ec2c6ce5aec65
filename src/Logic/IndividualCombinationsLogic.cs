/*
 * Lazily enumerates every k-element combination of a sequence in input order and wraps each one in
 * a new Set.
 */
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Model;

namespace Genassemblage.Logic
{
    public class IndividualCombinationsLogic : IIndividualCombinationsLogic
    {
        /// <summary>
        /// Pairs each item with the combinations of the items after it. [A,B,C] with setCount 2
        /// gives AB, AC and BC. It yields nothing when setCount is above the count.
        /// </summary>
        public IEnumerable<IEnumerable<T>> GetPermutations<T>(IEnumerable<T> individuals, int setCount)
        {
            int i = 0;
            foreach (var item in individuals)
            {
                if (setCount == 1)
                    yield return new[] { item };
                else
                {
                    foreach (var result in GetPermutations(individuals.Skip(i + 1), setCount - 1))
                    {
                        yield return new[] { item }.Concat(result);
                    }
                }
                ++i;
            }
        }

        public IEnumerable<Set> ChooseAllPossibleUniqueSets(IEnumerable<Individual> individuals, int setCount)
        {
            // Re-enumerating builds new Set objects, which lose any cached allele count.
            return GetPermutations(individuals, setCount).Select(x => new Set(x));
        }
    }
}
