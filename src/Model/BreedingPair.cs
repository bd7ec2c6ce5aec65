using System;
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Logic;

namespace Genassemblage.Model
{
    /// <summary>
    /// A breeding pair.
    /// </summary>
    public class BreedingPair
    {
        /// <summary>
        /// One shared logic instance serves every pair; it is static so that scoring thousands of
        /// pairs does not allocate a logic object per pair.
        /// </summary>
        private static readonly IBreedingLogic BreedingLogic = new BreedingLogic();

        /// <summary>
        /// Null until the value is first read; the getter then computes it once through the static
        /// method, which stores the result back here.
        /// </summary>
        private double? _heterozygotyProbability;
        private double? _weakHeterozygotyProbability;
        /// <summary>
        /// Cached as an int even though the logic result is returned through a double-typed method.
        /// </summary>
        private int? _alleleCount;

        /// <summary>
        /// The female.
        /// </summary>
        public Individual Female { get; set; }

        /// <summary>
        /// The male.
        /// </summary>
        public Individual Male { get; set; }

        /// <summary>
        /// The row position in the breeding pair list.
        /// </summary>
        public int RowPosition { get; set; }

        /// <summary>
        /// The column position in the breeding pair list.
        /// </summary>
        public int ColumnPosition { get; set; }

        /// <summary>
        /// If displays the breeding child in the results.
        /// </summary>
        public bool Display { get; set; } = true;

        /// <summary>
        /// If displays in bold.
        /// </summary>
        public bool IsBold { get; set; } = false;

        /// <summary>
        /// The two Individuals who are breeding, as they are now.
        /// </summary>
        private Individual[] Parents => new[] {Male, Female};

        /// <summary>
        /// The average heterozygoty probability.
        /// </summary>
        public double HeterozygotyProbability
        {
            // The first read triggers the computation and caches it; later reads return the cached
            // value, so changes to the parents' genotypes after that point are not reflected.
            get => _heterozygotyProbability ?? GetAverageChildrenHeterozygotyProbability(this);
            private set => _heterozygotyProbability = value;
        }

        /// <summary>
        /// The average weak heterozygoty probability.
        /// </summary>
        public double WeakHeterozygotyProbability
        {
            get => _weakHeterozygotyProbability ?? GetAverageChildrenWeakHeterozygotyProbability(this);
            private set => _weakHeterozygotyProbability = value;
        }

        /// <summary>
        /// The average children allele count.
        /// </summary>
        public int AlleleCount
        {
            // The cast is needed because GetChildrenDiverseAlleleCount returns double; the value
            // it stores here is already an int.
            get => _alleleCount ?? (int)GetChildrenDiverseAlleleCount(this);
            private set => _alleleCount = value;
        }

        /// <summary>
        /// The children's component V1.
        /// </summary>
        public double Vh { get; private set; }

        /// <summary>
        /// The children's component V2.
        /// </summary>
        public double Vwh { get; private set; }

        /// <summary>
        /// The children's component V3.
        /// </summary>
        public double Var { get; private set; }

        /// <summary>
        /// V (Vh + Vwh + Var)
        /// </summary>
        public double V => Vh + Vwh + Var;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="female">The female.</param>
        /// <param name="male">The male.</param>
        public BreedingPair(Individual female, Individual male, int row, int column)
        {
            Female = female;
            Male = male;
            RowPosition = row;
            ColumnPosition = column;
            Display = true;
        }

        /// <summary>
        /// Checks if the pairs as a common Individual.
        /// </summary>
        /// <param name="pair1">The first pair.</param>
        /// <param name="pair2">The second pair.</param>
        /// <returns>If they have a parent in common.</returns>
        static public bool ContainsTheSameIndividual(BreedingPair pair1, BreedingPair pair2)
        {
            // True when the two pairs share at least one individual, in either role; a pair always
            // shares individuals with itself.
            return pair1.Parents.Contains(pair2.Female) || pair1.Parents.Contains(pair2.Male);
        }

        /// <summary>
        /// Set the average heterozygoty probability of the children for the specified breeding pair.
        /// </summary>
        /// <param name="pair">The pair.</param>
        static public double GetAverageChildrenHeterozygotyProbability(BreedingPair pair)
        {
            // The assignment goes through the private setter, so calling this also fills the cache
            // read by HeterozygotyProbability.
            return pair.HeterozygotyProbability = BreedingLogic.GetAverageChildrenHeterozygotyProbability(pair.Male, pair.Female);
        }

        /// <summary>
        /// Set the average weak heterozygoty probability of the children for the specified breeding pair.
        /// </summary>
        /// <param name="pair">The pair.</param>
        static public double GetAverageChildrenWeakHeterozygotyProbability(BreedingPair pair)
        {
            return pair.WeakHeterozygotyProbability = BreedingLogic.GetAverageChildrenWeakHeterozygotyProbability(pair.Male, pair.Female);
        }

        /// <summary>
        /// Set the average children's allele count for the specified breeding pair list.
        /// </summary>
        /// <param name="pair">The pair.</param>
        static public double GetChildrenDiverseAlleleCount(BreedingPair pair)
        {
            // Also fills the AlleleCount cache; the double return widens the stored int.
            return pair.AlleleCount = BreedingLogic.GetChildrenDiverseAlleleCount(pair.Male, pair.Female);
        }

        /// <summary>
        /// Sets the children component V1 based on the heterozygoty probability for the specified breeding pair
        /// with the specified IH for the breeding pairs and HMAX based on all the allele count of all the pairs HMAX = (n/(n-1))(1-(1/n^2)).
        /// </summary>
        /// <param name="pair">The pair.</param>
        /// <param name="ih">The heterozygoty probability.</param>
        /// <param name="hmax">The maximum heterozygoty probability.</param>
        static public double GetChildrenComponentVh(BreedingPair pair, double ih, double hmax)
        {
            // Reading HeterozygotyProbability here computes it first if it is not yet cached, so
            // Vh can be set without a prior explicit call.
            // Vh stays 0 until this runs, which means V and the Vh maximum and average only hold
            // meaning after every pair has been processed.
            return pair.Vh = BreedingLogic.GetChildrenComponentVh(pair.HeterozygotyProbability, ih, hmax);
        }

        /// <summary>
        /// Sets the children component V2 based on the weak heterozygoty probability for the specified breeding pair
        /// with the specified IWH for the breeding pairs and WHMAX based on all the allele count of all the pairs HMAX = (n/(n-1))(1-(1/n^2)).
        /// </summary>
        /// <param name="pair">The pair.</param>
        /// <param name="iwh">The weak heterozygoty probability.</param>
        /// <param name="whmax">The maximum weak heterozygoty probability.</param>
        static public double GetChildrenComponentVwh(BreedingPair pair, double iwh, double whmax)
        {
            return pair.Vwh = BreedingLogic.GetChildrenComponentVwh(pair.WeakHeterozygotyProbability, iwh, whmax);
        }

        /// <summary>
        /// Sets the children component V3 based on the number of alleles in the children breeding pair with the specified IAR for the breeding pairs and ARMAX based on all the allele count of all the pairs.
        /// </summary>
        /// <param name="pair">The pair.</param>
        /// <param name="iar">The total number of allele in the breeding pair.</param>
        /// <param name="armax">The maximum mumber of allele of all pairs</param>
        static public double GetChildrenComponentVar(BreedingPair pair, double iar, double armax)
        {
            return pair.Var = BreedingLogic.GetChildrenComponentVar(pair.AlleleCount, iar, armax);
        }

        /// <summary>
        /// Gets the children component V (Vh + Vwh + Var).
        /// </summary>
        /// <param name="pair">The breeding pair.</param>
        public static double GetChildrenComponentV(BreedingPair pair)
        {
            // V sums the three stored components, so it reflects whichever of them have been set
            // so far.
            return pair.V;
        }

        /// <summary>
        /// Gets the maximum heterozygoty probability.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxHeterozygotyProbability(IEnumerable<BreedingPair> breedingPairs)
        {
            // Reading each property computes any uncached values, so this also fills the caches;
            // Max throws on an empty sequence.
            return breedingPairs.Select(x => x.HeterozygotyProbability).Max();
        }

        /// <summary>
        /// Gets the maximum weak heterozygoty probability.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxWeakHeterozygotyProbability(IEnumerable<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.WeakHeterozygotyProbability).Max();
        }

        /// <summary>
        /// Gets the maximum allele count.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxAlleleCount(IEnumerable<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.AlleleCount).Max();
        }

        /// <summary>
        /// Gets the maximum children's component V1.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxVh(IEnumerable<BreedingPair> breedingPairs)
        {
            // Pairs whose Vh has not been set count as 0 here.
            return breedingPairs.Select(x => x.Vh).Max();
        }

        /// <summary>
        /// Gets the maximum children's component V2.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxVwh(IEnumerable<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.Vwh).Max();
        }

        /// <summary>
        /// Gets the maximum children's component V3.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetMaxVar(IEnumerable<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.Var).Max();
        }

        /// <summary>
        /// Gets the average heterozygoty probability.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageHeterozygotyProbability(List<BreedingPair> breedingPairs)
        {
            // Average throws on an empty list.
            return breedingPairs.Select(x => x.HeterozygotyProbability).Average();
        }

        /// <summary>
        /// Gets the average weak heterozygoty probability.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageWeakHeterozygotyProbability(List<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.WeakHeterozygotyProbability).Average();
        }

        /// <summary>
        /// Gets the average allele count.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageAlleleCount(List<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.AlleleCount).Average();
        }

        /// <summary>
        /// Gets the average children's component V1.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageVh(List<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.Vh).Average();
        }

        /// <summary>
        /// Gets the average children's component V2.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageVwh(List<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.Vwh).Average();
        }

        /// <summary>
        /// Gets the average children's component V3.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        static public double GetAverageVar(List<BreedingPair> breedingPairs)
        {
            return breedingPairs.Select(x => x.Var).Average();
        }

        /// <summary>
        /// Gets the best pairs.
        /// </summary>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="pairsCount">The pairs count.</param>
        static public List<BreedingPair> GetBestPairs(List<BreedingPair> breedingPairs, int pairsCount)
        {
            // Returns null for every input, whatever pairsCount is.
            return null;
        }

        /// <summary>
        /// If a breeding pair has all it's data loaded.
        /// </summary>
        public bool HasAllData()
        {
            return Female.HasAllData && Male.HasAllData;
        }

        /// <summary>
        /// Operator equal between two BreedindPair.
        /// </summary>
        /// <param name="pair1">The first pair.</param>
        /// <param name="pair2">The second pair.</param>
        public static bool operator ==(BreedingPair pair1, BreedingPair pair2)
        {
            // Two pairs are equal when both individuals of the second pair are among the first
            // pair's parents, so the order of the individuals does not matter; a null operand
            // equals only null.
            if (pair1 is null || pair2 is null)
                return ReferenceEquals(pair1, pair2);
            return pair1.Parents.Contains(pair2.Female) && pair1.Parents.Contains(pair2.Male);
        }

        /// <summary>
        /// Operator not equal between two BreedindPair.
        /// </summary>
        /// <param name="pair1">The first pair.</param>
        /// <param name="pair2">The second pair.</param>
        public static bool operator !=(BreedingPair pair1, BreedingPair pair2)
        {
            return !(pair1 == pair2);
        }
    }
}
