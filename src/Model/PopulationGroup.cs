using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Model
{
    /// <summary>
    /// Represents a population group model.
    /// </summary>
    public class PopulationGroup
    {
        /// <summary>
        /// Dictionary of Population.
        /// </summary>
        public Dictionary<string, Population> Populations { get; set; }

        /// <summary>
        /// The name of the PopulationGroup.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name of the populationGroup (side-column label).</param>
        public PopulationGroup(string name)
        {
            Populations = new Dictionary<string, Population>();
            Name = name;
        }

        /// <summary>
        /// Gets the first population.
        /// </summary>
        public Population GetFirstPopulation()
        {
            return Populations.First().Value;
        }

        /// <summary>
        /// Gets a population.
        /// </summary>
        /// <param name="name">The name of the population.</param>
        public Population GetPopulation(string name)
        {
            return Populations[name];
        }

        /// <summary>
        /// Add a population.
        /// </summary>
        /// <param name="newPopulation">The new population to add.</param>
        public void AddPopulation(Population newPopulation)
        {
            // A population with the same name replaces the earlier one; a null name throws.
            Populations[newPopulation.Name] = newPopulation;
        }

        /// <summary>
        /// Checks if the Populations dictionary contains the given key.
        /// </summary>
        /// <param name="key">The key to find.</param>
        public bool ContainsKey(string key)
        {
            return Populations.ContainsKey(key);
        }

        /// <summary>
        /// Gets a Population that is the result of the fusion of all the populations in this group.
        /// </summary>
        /// <returns>The combined Population.</returns>
        public Population GetTotalPopulation()
        {
            // A new population is built on every call, so its cached sex split is always fresh;
            // individuals with the same name in different populations keep only the last one
            // added.
            Population population = new Population("Total");
            foreach (KeyValuePair<string, Population> keyValuePair in Populations)
            {
                population.AddPopulation(keyValuePair.Value);
            }

            return population;
        }

        /// <summary>
        /// Gets the number of populations in this group.
        /// </summary>
        public int GetPopulationsCount()
        {
            return Populations.Count;
        }
    }
}
