/*
 * Wraps a group of individuals as a Population, built from a list, from an existing population, or
 * by merging a female set with a male set. Allele and heterozygosity figures come from a logic
 * object owned by the set, with one BreedingLogic shared by all sets. The distinct allele count is
 * computed once and cached. The per-locus total getters run the matching calculation before
 * reading the logic object's totals.
 */
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Logic;
using Genassemblage.Logic.SetLogic;

namespace Genassemblage.Model
{
    public class Set
    {

        #region Fields

        /// <summary>
        /// Each set has its own instance because the total getters read what it kept from this
        /// set's calculation.
        /// </summary>
        private readonly IGroupAlleleHeterozygotyLogic _groupAlleleHeterozygotyLogic;
        private static IBreedingLogic BreedingLogic { get; } = new BreedingLogic();

        #endregion

        #region Properties

        public string Name { get; set; }
        public Population SetPopulation { get; }
        public Dictionary<string, Locus> Loci => SetPopulation.Loci;
        /// <summary>
        /// Fixed at construction, so later changes to the population's individuals are not
        /// reflected.
        /// </summary>
        public int PopulationCount { get; }
        private int? _diverseAlleleCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves SetPopulation null and PopulationCount at 0.
        /// </summary>
        public Set()
        {
            _groupAlleleHeterozygotyLogic = new GroupAlleleHeterozygotyLogic();
        }

        public Set(IEnumerable<Individual> individuals) : this()
        {
            // Takes a copy of the sequence, and the population gets an empty name.
            SetPopulation = new Population("", individuals.ToList());
            PopulationCount = SetPopulation.Individuals.Count;
        }
        public Set(IEnumerable<Individual> individuals, string name) : this(individuals)
        {
            Name = name;
        }

        public Set(Population setPopulation, string name) : this()
        {
            SetPopulation = setPopulation;
            PopulationCount = SetPopulation.Individuals.Count;
            Name = name;
        }

        public Set(Set femaleSet, Set maleSet) : this()
        {
            var individuals = new List<Individual>();
            individuals.AddRange(femaleSet.GetIndividuals());
            individuals.AddRange(maleSet.GetIndividuals());
            // The names are joined, so "F1" and "M2" give "F1M2".
            SetPopulation = new Population(femaleSet.Name + maleSet.Name, individuals);
            PopulationCount = SetPopulation.Individuals.Count;
            Name = femaleSet.Name + maleSet.Name;
        }

        #endregion

        #region Public methods
        
        public double GetGroupHeterozygoty()
        {
            return _groupAlleleHeterozygotyLogic.GetGroupHeterozygoty(SetPopulation, BreedingLogic);
        }

        public int GetDiverseAlleleCount()
        {
            // The first result is kept, so changes to the population after that are not reflected.
            return _diverseAlleleCount ??= _groupAlleleHeterozygotyLogic.GetDiverseAlleleCount(SetPopulation);
        }

        public Dictionary<string, int> GetTotalAlleleCount()
        {
            // Ensures the count has been computed on this set's logic before its totals are read.
            GetDiverseAlleleCount();
            return _groupAlleleHeterozygotyLogic.GetTotalAlleleCount();
        }

        public Dictionary<string, double> GetTotalHeterozygoty()
        {
            // Not cached, so heterozygosity is recalculated on every call.
            GetGroupHeterozygoty();
            return _groupAlleleHeterozygotyLogic.GetTotalHeterozygoty();
        }

        /// <summary>
        /// Returns true when the sizes match and every individual of set1 is found among set2's
        /// values, compared with Individual's equality.
        /// </summary>
        public static bool ContainsTheSameIndividual(Set set1, Set set2)
        {
            if (!HaveTheSameCount(set1, set2))
                return false;
            foreach (var individual in set1.SetPopulation.Individuals.Values)
                if (!set2.SetPopulation.Individuals.ContainsValue(individual))
                    return false;

            return true;
        }

        public static bool HaveTheSameCount(Set set1, Set set2)
        {
            return set1.PopulationCount == set2.PopulationCount;
        }

        public int GetPairCount()
        {
            // Each female paired with each male: 3 females and 2 males give 6.
            return SetPopulation.GetFemaleCount() * SetPopulation.GetMaleCount();
        }

        #endregion

        #region Privates

        private IEnumerable<Individual> GetIndividuals()
        {
            // A live view of the dictionary, which the merging constructor copies into its own
            // list.
            return SetPopulation.Individuals.Values;
        }



        #endregion
    }
}
