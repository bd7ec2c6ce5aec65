/*
 * Builds candidate sets of individuals from combinations and keeps the best ones, ranked either by
 * distinct allele count or by one minus group heterozygosity within a tolerance band. Female sets
 * are chosen first, and then each male combination is joined to them.
 */
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Model;

namespace Genassemblage.Logic
{
    public class SelectionLogic : ISelectionLogic
    {
        private readonly IIndividualCombinationsLogic _combinationsLogic;

        public SelectionLogic()
        {
            _combinationsLogic = new IndividualCombinationsLogic();
        }

        /// <summary>
        /// SelectSets is lazy, so its sets are built once for Max and again for the filter. Max
        /// throws when there are no males.
        /// </summary>
        public IEnumerable<Set> SelectSetsAlleleCount(Population population, Set bestFemales, int maleSetCount)
        {
            var sets = SelectSets(population, bestFemales, maleSetCount);
            var maxAlleleCount = sets.Max(x => x.GetDiverseAlleleCount());
            return sets.Where(x => x.GetDiverseAlleleCount() == maxAlleleCount);
        }

        /// <summary>
        /// Width of the band of near-best heterozygosity values that are kept.
        /// </summary>
        private readonly double heterozygotyTolerance = 0.015;
        public IEnumerable<Set> SelectSetsHeterozygoty(Population population, Set bestFemales, int maleSetCount)
        {
            var sets = SelectSets(population, bestFemales, maleSetCount);
            var groupHeterozygoty = sets.Max(x => 1 - x.GetGroupHeterozygoty());
            // Keeps sets at most 0.015 below the best. With a best value of 0.40, sets at 0.385 or
            // higher remain.
            return sets.Where(x => 1- x.GetGroupHeterozygoty() >= groupHeterozygoty - heterozygotyTolerance);
        }

        /// <summary>
        /// The combinations are not stored, so they are built again for the sort, for First and for
        /// the returned filter. First throws when there are no combinations.
        /// </summary>
        public IEnumerable<Set> SelectBestFemales(IEnumerable<Individual> individuals, int setCount)
        {
            var uniqueFemales = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
            var orderedList = uniqueFemales.OrderByDescending(x => x.GetDiverseAlleleCount());
            var maxValue = orderedList.First().GetDiverseAlleleCount();
            return uniqueFemales.Where(x => maxValue == x.GetDiverseAlleleCount());
        }

        public IEnumerable<Set> SelectBestIndividuals(IEnumerable<Individual> individuals, int setCount)
        {
            // ToList keeps a single instance of each set, so their cached allele counts are reused
            // by the sort and the filter.
            var uniqueSets = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount).ToList();
            var orderedList = uniqueSets.OrderByDescending(x => x.GetDiverseAlleleCount());
            var maxValue = orderedList.First().GetDiverseAlleleCount();
            return uniqueSets.Where(x => maxValue == x.GetDiverseAlleleCount());
        }

        public IEnumerable<Set> SelectSets(Population population, Set bestFemales, int maleSetCount)
        {
            // Every male combination is joined with the same female set, and the name becomes the
            // female name followed by the male name.
            var uniqueMales = _combinationsLogic.ChooseAllPossibleUniqueSets(population.GetMales().Values, maleSetCount);
            return uniqueMales.Select(bestMalesSet => new Set(bestFemales, bestMalesSet));
        }


        public IEnumerable<Set> SelectBestIndividualsHeterozygoty(IEnumerable<Individual> individuals, int setCount)
        {
            var uniqueSets = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
            // The sets are built fresh for the sort, for First and for the filter, and the
            // heterozygosity is recalculated each time. As in SelectSetsHeterozygoty, the group
            // value is a homozygosity, so 1 minus it is ranked.
            var orderedList = uniqueSets.OrderByDescending(x => 1 - x.GetGroupHeterozygoty());
            var maxValue = 1 - orderedList.First().GetGroupHeterozygoty();
            // Keeps sets within 0.015 of the best value on either side.
            return uniqueSets.Where(x =>
                maxValue - heterozygotyTolerance <= 1 - x.GetGroupHeterozygoty() &&
                1 - x.GetGroupHeterozygoty() <= maxValue + heterozygotyTolerance);
        }

    }
}
