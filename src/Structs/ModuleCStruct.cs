/*
 * Defines two value types. ModuleCStruct pairs a set name with per-locus LocusDescription values
 * and totals across loci, and LocusDescription holds one locus's allele count and heterozygoty.
 */
using System.Collections.Generic;
using Genassemblage.Model;
using Genassemblage.StaticResources;

namespace Genassemblage.Structs
{
    public struct ModuleCStruct
    {
        public string SetName { get; set; }

        IEnumerable<Individual> Individuals { get; set; }

        public IEnumerable<LocusDescription> LocusDescriptions { get; set; }

        public int AlleleAcrossLoci { get; set; }

        public double HeterozygotyAcrossLoci { get; set; }
    }

    public struct LocusDescription
    {
        public int AlleleCount { get; set; }

        public double Heterozygoty { get; set; }
    }
}
