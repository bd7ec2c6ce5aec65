/*
 * Represents one allele by its nucleotide count plus a settable frequency; a count of zero, or the
 * parameterless constructor, marks it as lacking data.
 */
namespace Genassemblage.Model
{
    public class Allele
    {
        public int NucleotideCount { get; }
        public double Frequency { get; set; }
        public bool HasAllData { get; }

        public Allele(int nucleotideCount)
        {
            NucleotideCount = nucleotideCount;

            if (nucleotideCount != 0)
                HasAllData = true;
            else
                HasAllData = false;
        }

        public Allele()
        {
            HasAllData = false;
        }

        /// <summary>
        /// Compares only nucleotide counts, so frequency is ignored and two empty alleles count as
        /// equal.
        /// </summary>
        public static bool AreAlleleTheSame(Allele allele1, Allele allele2)
        {
            return allele1.NucleotideCount == allele2.NucleotideCount;
        }
    }
}
