using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Model
{
    /// <summary>
    /// Represents a collection of populations.
    /// </summary>
    public class PopulationGroupTable
    {
        /// <summary>
        /// Dictionary of population groups.
        /// </summary>
        public Dictionary<string, PopulationGroup> PopulationGroups { get; set; }

        /// <summary>
        /// Public constructor.
        /// </summary>
        public PopulationGroupTable()
        {
            PopulationGroups = new Dictionary<string, PopulationGroup>();
        }

        /// <summary>
        /// Gets the first group
        /// </summary>
        public PopulationGroup GetFirstPopulationGroup()
        {
            return PopulationGroups.First().Value;
        }

        /// <summary>
        /// Gets a PopulationGroup.
        /// </summary>
        /// <param name="name">The name of the population group.</param>
        public PopulationGroup GetPopulationGroup(string name)
        {
            return PopulationGroups[name];
        }

        /// <summary>
        /// Add a PopulationGroup.
        /// </summary>
        /// <param name="newPopulationGroup">The new PopulationGroup to add.</param>
        public void AddPopulationGroup(PopulationGroup newPopulationGroup)
        {
            // A group with the same name replaces the earlier one.
            PopulationGroups[newPopulationGroup.Name] = newPopulationGroup;
        }

        /// <summary>
        /// Gets a Population.
        /// </summary>
        /// <param name="populationGroupName">The name of the population group.</param>
        /// <param name="populationName">The name of the population.</param>
        public Population GetPopulation(string populationGroupName, string populationName)
        {
            return PopulationGroups[populationGroupName].GetPopulation(populationName);
        }

        /// <summary>
        /// Add a Population.
        /// </summary>
        /// <param name="populationGroupName">The name of the population group.</param>
        /// <param name="newPopulationGroup">The new population to add.</param>
        public void AddPopulation(string populationGroupName, Population newPopulationGroup)
        {
            PopulationGroups[populationGroupName].AddPopulation(newPopulationGroup);
        }

        /// <summary>
        /// Gets a Population that is the result of the fusion of the population of every group.
        /// </summary>
        /// <returns>The combined Population.</returns>
        public Population GetTotalPopulation()
        {
            // Individuals are merged by name across all groups, so a name used in two groups ends
            // up as a single individual.
            Population populationGroup = new Population("Total");
            foreach (KeyValuePair<string, PopulationGroup> keyValuePair in PopulationGroups)
            {
                populationGroup.AddPopulation(keyValuePair.Value.GetTotalPopulation());
            }

            return populationGroup;
        }

        /// <summary>
        /// Gets all the possible Breeding Children in every Population and every PopulationGroup.
        /// </summary>
        public List<BreedingPair> GetAllBreedingPairs()
        {
            // The total population is rebuilt on each call, so the pairs reflect the current
            // contents; individuals themselves are shared, not copied.
            Population totalPopulation = GetTotalPopulation();
            Dictionary<string, Individual> males = totalPopulation.GetMales();
            Dictionary<string, Individual> females = totalPopulation.GetFemales();

            List<BreedingPair> pairs = new List<BreedingPair>();

            int row = 0;
            // Row indexes males and column indexes females, following the enumeration order of the
            // dictionaries; for example, 3 males and 4 females give 12 pairs with rows 0 to 2 and
            // columns 0 to 3.
            foreach (Individual male in males.Values)
            {
                int column = 0;
                foreach (Individual female in females.Values)
                {
                    pairs.Add(new BreedingPair(female, male, row, column));
                    column++;
                }

                row++;
            }


            return pairs;
        }

        /// <summary>
        /// Gets a Population.
        /// </summary>
        /// <param name="populationGroupName">The name of the population group.</param>
        /// <param name="populationName">The name of the population.</param>
        public Population GetIndividual(string populationGroupName, string populationName)
        {
            return PopulationGroups[populationGroupName].GetPopulation(populationName);
        }

        /// <summary>
        /// Add a Individual.
        /// </summary>
        /// <param name="populationGroupName">The name of the population group.</param>
        /// <param name="populationName">The name of the population.</param>
        /// <param name="newIndividual">The Individual to add.</param>
        public void AddIndividual(string populationGroupName, string populationName, Individual newIndividual)
        {
            // Both the group and the population must already exist, otherwise the indexer throws.
            PopulationGroups[populationGroupName].GetPopulation(populationName).AddIndividual(newIndividual);
        }

        /// <summary>
        /// Checks if the PopulationGroups dictionary contains the given key.
        /// </summary>
        /// <param name="key">The key to find.</param>
        public bool ContainsKey(string key)
        {
            return PopulationGroups.ContainsKey(key);
        }

        /// <summary>
        /// Gets the number of populations in every group.
        /// </summary>
        public int GetPopulationsCount()
        {
            return PopulationGroups.Values.Sum(x => x.GetPopulationsCount());
        }

        /// <summary>
        /// Gets the number of groups.
        /// </summary>
        public int GetGroupsCount()
        {
            return PopulationGroups.Count;
        }
    }
}
