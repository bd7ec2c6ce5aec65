using System;
using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Model
{
    /// <summary>
    /// Represents the genotype of an Individual.
    /// </summary>
    public class Genotype
    {
        /// <summary>
        /// The loci by name.
        /// </summary>
        public Dictionary<string, Locus> Loci { get; set; }

        /// <summary>
        /// The allele diversity count.
        /// </summary>
        public int DifferentAlleleCount => GetDifferentAllele().Count;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="loci">The loci by name.</param>
        public Genotype(Dictionary<string, Locus> loci)
        {
            Loci = loci;
        }

        /// <summary>
        /// Gets the allele diversity.
        /// </summary>
        public HashSet<int> GetDifferentAllele()
        {
            // Alleles from every locus go into one set, so the same size seen at two different
            // loci counts only once.
            HashSet<int> uniqueAlleleSet = new HashSet<int>();

            foreach (Locus item in Loci.Values)
            {
                // Assumes every allele slot is filled; a null slot throws here, unlike
                // Locus.GetAlleleDiversityCount, which skips nulls.
                uniqueAlleleSet.UnionWith(item.Alleles.Select(x => x.NucleotideCount));
            }

            return uniqueAlleleSet;
        }

        /// <summary>
        /// Maps each locus to its own count of distinct allele sizes; passing the same locus
        /// instance twice makes Add throw.
        /// </summary>
        public static Dictionary<Locus, int> GetDifferentAllele(List<Locus> loci)
        {
            Dictionary<Locus, int> alleleByLocus = new Dictionary<Locus, int>();

            foreach (Locus locus in loci)
            {
                alleleByLocus.Add(locus, locus.GetAlleleDiversityCount().Count);
            }

            return alleleByLocus;
        }
    }
}
