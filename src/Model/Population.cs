using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Model
{
    /// <summary>
    /// Population model.
    /// </summary>
    public class Population
    {
        /// <summary>
        /// The population name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Dictionary of Individual.
        /// </summary>
        public Dictionary<string, Individual> Individuals { get; set; }

        /// <summary>
        /// The loci.
        /// </summary>
        public Dictionary<string, Locus> Loci { get; private set; }

        /// <summary>
        /// Public constructor.
        /// </summary>
        public Population()
        {
            Individuals = new Dictionary<string, Individual>();
        }

        /// <summary>
        /// Public Constructor.
        /// </summary>
        /// <param name="name">The name of the population.</param>
        public Population(string name): this()
        {
            Name = name;
        }

        /// <summary>
        /// Public Constructor.
        /// </summary>
        /// <param name="name">The name of the population.</param>
        /// <param name="individuals">The list of individuals</param>
        public Population(string name, List<Individual> individuals) : this(name)
        {
            foreach (Individual individual in individuals)
            {
                AddIndividual(individual);
            }
        }

        /// <summary>
        /// The females.
        /// </summary>
        private Dictionary<string, Individual> Females { get; set; }

        /// <summary>
        /// The males.
        /// </summary>
        private Dictionary<string, Individual> Males { get; set; }

        /// <summary>
        /// Gets the dictionary of female individuals.
        /// </summary>
        public Dictionary<string, Individual> GetFemales()
        {
            // The split by sex is computed only once; later calls to AddIndividual leave it out of
            // date.
            return Females ?? (Females = Individuals.Where(x => x.Value.IsFemale).ToDictionary(x => x.Key, x => x.Value));
        }

        /// <summary>
        /// Gets the dictionary of male individuals.
        /// </summary>
        public Dictionary<string, Individual> GetMales()
        {
            return Males ?? (Males = Individuals.Where(x => x.Value.IsMale).ToDictionary(x => x.Key, x => x.Value));
        }

        /// <summary>
        /// Gets the number of females in this population
        /// </summary>
        public int GetFemaleCount()
        {
            return GetFemales().Count;
        }

        /// <summary>
        /// Gets the size of the X of the breeding pair matrix (this is based on the sex that is the most numerous).
        /// </summary>
        public int GetGenderHigherCount()
        {
            // The larger of the two sex counts, e.g. 3 females and 5 males gives 5.
            return GetFemales().Count > GetMales().Count ? GetFemales().Count : GetMales().Count;
        }

        /// <summary>
        /// Get the individual count.
        /// </summary>
        public int GetCount()
        {
            return Individuals.Count;
        }

        /// <summary>
        /// Gets the number of males in this population
        /// </summary>
        public int GetMaleCount()
        {
            return GetMales().Count;
        }

        /// <summary>
        ///  Gets the number of breeding pairs possible ie the number of male * by the number of female.
        /// </summary>
        public int GetBreedingPairsCount()
        {
            // Every male is paired with every female, so a population with no males or no females
            // has 0 pairs.
            return GetMales().Count * GetFemales().Count;
        }

        /// <summary>
        /// Gets the first Individual.
        /// </summary>
        public Individual GetFirstIndividual()
        {
            return Individuals.First().Value;
        }

        /// <summary>
        /// Gets an Individual.
        /// </summary>
        /// <param name="name">The name of the individual.</param>
        public Individual GetIndividual(string name)
        {
            return Individuals[name];
        }

        /// <summary>
        /// Add an Individual to this population.
        /// </summary>
        /// <param name="newIndividual">The new Individual to add.</param>
        public void AddIndividual(Individual newIndividual)
        {
            if (Loci == null)
            {
                // The first individual's loci dictionary is shared by reference as the
                // population's loci; later individuals do not change it.
                Loci = newIndividual.Genotype.Loci;
            }

            // Individuals without a name are silently dropped; an individual with an existing name
            // replaces the earlier one.
            if(newIndividual.Name != null)
                Individuals[newIndividual.Name] = newIndividual;
        }

        /// <summary>
        /// Checks if the Individuals dictionary contains the given key.
        /// </summary>
        /// <param name="key">The key to find.</param>
        public bool ContainsKey(string key)
        {
            return key != null && Individuals.ContainsKey(key);
        }

        /// <summary>
        /// Add a Population to this population.
        /// </summary>
        /// <param name="newPopulation">The new Population to add.</param>
        public void AddPopulation(Population newPopulation)
        {
            foreach (KeyValuePair<string, Individual> item in newPopulation.Individuals)
            {
                AddIndividual(item.Value);
            }
        }

        /// <summary>
        /// Gets the unique alleles of the populations.
        /// </summary>
        public Dictionary<string, LocusAlleles> GetUniqueAlleles()
        {
            Dictionary<string, LocusAlleles> locusAlleles = new Dictionary<string, LocusAlleles>();

            bool firstTime = true;
            foreach (KeyValuePair<string, Individual> keyValuePair in Individuals)
            {
                Individual individual = keyValuePair.Value;
                foreach (KeyValuePair<string, Locus> valuePair in individual.Genotype.Loci)
                {
                    // Entries are created only while reading the first individual, so a locus name
                    // missing from that individual makes the indexer below throw for later
                    // individuals.
                    if (firstTime)
                    {
                        locusAlleles.Add(valuePair.Value.Name, new LocusAlleles
                        {
                            Locus = valuePair.Value,
                            Alleles = new HashSet<int>()
                        });
                    }

                    LocusAlleles locusAllele = locusAlleles[valuePair.Value.Name];

                    // Uses the locus method that skips null slots, so missing alleles do not fail
                    // here.
                    locusAllele.Alleles.UnionWith(valuePair.Value.GetAlleleDiversityCount());
                }

                firstTime = false;
            }

            return locusAlleles;
        }
    }

    /// <summary>
    /// This is a struct, but Locus and Alleles are references, so copies of it still share the same
    /// set.
    /// </summary>
    public struct LocusAlleles
    {
        public Locus Locus { get; set; }
        public HashSet<int> Alleles { get; set; }
        public int AllelesCount => Alleles.Count;
    }
}
