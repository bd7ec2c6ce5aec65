/*
 * Builds sets of individuals whose combined count of distinct alleles reaches a target number. The
 * greedy search grows a set one pick at a time: among unpicked individuals it takes those adding
 * the most alleles not yet held, breaks ties by the lowest SumOfFrequency, and recalculates
 * frequencies against the alleles held so far. The other two searches enumerate every combination
 * of growing size from IndividualCombinationsLogic, one in a single pass and one split into
 * parallel slices that append matches to a shared, locked list. The greedy path changes the
 * Selected flags and frequencies of the population passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Genassemblage.ExcelAccess;
using Genassemblage.Model;

namespace Genassemblage.Logic
{
    public class GametBankLogic : IGametBankLogic
    {
        #region Fields

        private IIndividualCombinationsLogic _combinationsLogic;
        private bool _combinationFound = false;

        #endregion

        #region Constructors

        public GametBankLogic()
        {
            _combinationsLogic = new IndividualCombinationsLogic();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tries set sizes from 2 up to the population count and stops at the first set that
        /// reaches alleleCount. It returns a one-element list holding the last set tried, even if
        /// that set never reached the target.
        /// </summary>
        public IEnumerable<Set> GetIndividualsWithTargetNumberOfAlleles(Population population, int alleleCount)
        {
            var setSize = 2;
            var set = CheckSetWithSize(population, setSize, alleleCount, out var isCorrect);

            while (!isCorrect && setSize <= population.Individuals.Count)
            {
                set = CheckSetWithSize(population, setSize, alleleCount, out isCorrect);
                setSize++;
            }

            return new List<Set> { set };
        }

        /// <summary>
        /// Each call starts from scratch by clearing the flags and frequencies, so calls do not
        /// depend on one another. The loop can stop before setSize picks once the target is met, so
        /// the set may be smaller than setSize.
        /// </summary>
        private static Set CheckSetWithSize(Population population, int setSize, int alleleCount, out bool isCorrect)
        {
            Dictionary<string, List<int>> allelesInTheSet = null;
            var selectedIndividuals = new List<Individual>();
            var alreadySelected = new List<string>();
            var set = new Set();
            isCorrect = false;

            foreach (var individual in population.Individuals.Values) individual.Selected = false;
            ExcelReadInputRepository.RecalculateFrequency(population, null);

            for (int i = 0; i < setSize && !isCorrect; i++)
            {
                var notSelected = population.Individuals.Values.Where(x => x.Selected == false && !alreadySelected.Contains(x.Name));
                // On the first pick allelesInTheSet is still null, so the grouping runs against an
                // empty holding.
                var list = notSelected.GroupBy(x => x.GetLeftOutUniqueAlleleCount(allelesInTheSet)).OrderByDescending(x => x.Key).ToList();
                var groupAddingMostAlleles = list.FirstOrDefault();
                // Needs at least one unpicked individual, which the caller's bound of setSize <=
                // count ensures.
                var bestIndividual = groupAddingMostAlleles.OrderBy(x => x.SumOfFrequency).FirstOrDefault();
                selectedIndividuals.Add(bestIndividual);
                bestIndividual.Selected = true;

                set = new Set(selectedIndividuals);
                isCorrect = set.GetDiverseAlleleCount() >= alleleCount;

                // UniqueAlleleCountListByLoci builds new lists at every read, so the first pick's
                // lists serve as the running collection and the individual itself is untouched.
                if (allelesInTheSet == null)
                    allelesInTheSet = bestIndividual.UniqueAlleleCountListByLoci;
                else
                {
                    // Indexing by the first pick's locus keys requires every individual to carry
                    // the same loci.
                    var newAlleles = bestIndividual.UniqueAlleleCountListByLoci;
                    foreach (var allele in allelesInTheSet)
                        allele.Value.AddRange(newAlleles[allele.Key]);
                }

                alreadySelected.Add(bestIndividual.Name);
                // Frequencies are recalculated over the distinct alleles held across all loci,
                // which shifts the SumOfFrequency tie-break for the next pick.
                ExcelReadInputRepository.RecalculateFrequency(population, allelesInTheSet.Values.SelectMany(x => x).Distinct().ToList());
            }

            return set;
        }

        /// <summary>
        /// Exhaustive search for an exact allele count, trying ever larger sizes up to the whole
        /// population; empty when no combination matches.
        /// </summary>
        public IEnumerable<Set> GetIndividualsWithTargetNumberOfAllelesObsolete(Population population, int alleleCount)
        {
            var setCount = 2;
            var individuals = population.Individuals.Values;
            var allPossibleCombinations = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
            var combinationWithTargetCount = allPossibleCombinations.Where(x => x.GetDiverseAlleleCount() == alleleCount);

            // Ends at the first size with a match, or after a size one above the count, which
            // yields no combinations and so an empty result.
            while (!combinationWithTargetCount.Any() && setCount <= population.GetCount())
            {
                setCount++;
                var combinations = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
                combinationWithTargetCount = combinations.Where(x => x.GetDiverseAlleleCount() == alleleCount);
            }

            // Every match has the same count, so this stable sort keeps the order of enumeration.
            return combinationWithTargetCount.OrderBy(x => x.GetDiverseAlleleCount());
        }

        /// <summary>
        /// Size 2 is searched in one pass. From size 3 onward, 25 tasks each scan a slice of 250000
        /// combinations, so only the first 6,250,000 combinations of each size are examined.
        /// </summary>
        public IEnumerable<Set> GetIndividualsWithTargetNumberOfAlleles2(Population population, int alleleCount)
        {
            var setCount = 2;
            var individuals = population.Individuals.Values;
            var allPossibleCombinations = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
            var selectedSets =
                allPossibleCombinations.Where(x => x.GetDiverseAlleleCount() == alleleCount).ToList();

            while (!selectedSets.Any() && setCount <= population.GetCount())
            {
                setCount++;
                // This flag is written here but read nowhere.
                _combinationFound = false;
                var combinations = _combinationsLogic.ChooseAllPossibleUniqueSets(individuals, setCount);
                var tasks = new List<Task>();
                var takeCount = 250000;
                for (int takeTaskCount = 0, takeTaskCountLimit = 25, skipCount = 0;
                    skipCount < 2147483640 && takeTaskCount < takeTaskCountLimit;
                    skipCount += takeCount)
                {
                    // Copies the offset so each lambda captures its own value and not the loop
                    // variable that all iterations share.
                    var skip = skipCount;
                    takeTaskCount++;
                    tasks.Add(Task.Factory.StartNew(() => DivideTask(combinations, selectedSets, skip, takeCount, alleleCount)));
                }

                // Waiting lets every task finish adding to selectedSets before the loop condition
                // checks it.
                Task.WaitAll(tasks.ToArray());
            }
            return selectedSets.OrderBy(x => x.GetDiverseAlleleCount());
        }

        /// <summary>
        /// Re-enumerates the lazy combinations from the start and skips to its own slice.
        /// </summary>
        public void DivideTask(IEnumerable<Set> combinations, List<Set> selectedSets, int skipCount, int takeCount, int alleleCount)
        {
            var foundSets = combinations.Skip(skipCount).Take(takeCount).Where(x => x.GetDiverseAlleleCount() == alleleCount).ToList();
            // Tasks append at the same time, and List is not thread-safe, so the lock serialises
            // the appends.
            lock (selectedSets)
                selectedSets.AddRange(foundSets);
        }

        public bool HasMultipleOptions(IEnumerable<Set> sets)
        {
            // Count enumerates the whole sequence, so a lazy input is fully rebuilt.
            return sets.Count() > 1;
        }

        #endregion
    }
}
