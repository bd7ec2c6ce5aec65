/*
 * Declares the breeding calculations on individuals and pairs. Child loci and allele combinations
 * feed per-pair averages of heterozygosity, weak heterozygosity and diverse allele count. Each
 * average has a per-locus dictionary form keyed by string. The V components come in two overloads:
 * one starts from the two individuals, the other from an already computed value, each with a
 * weight and a maximum. GetStatisticX2 compares all-pair and set averages for the three measures,
 * either as six numbers or as two AverageFor values. The Select methods return nothing and take
 * the pairs and a count of best pairs.
 */
using Genassemblage.Model;
using System.Collections.Generic;

namespace Genassemblage.Logic
{
    public interface IBreedingLogic
    {
        double GetStandardDeviation(IEnumerable<double> doubleList);
        List<Locus> GetAllPossibleChildrenLocus(Locus femaleLocus, Locus maleLocus);
        List<Allele[]> GetAllAllelesCombinations(Locus locus);
        double GetAverageChildrenHeterozygotyProbability(Individual male, Individual female);
        double GetAverageChildrenWeakHeterozygotyProbability(Individual male, Individual female);
        int GetChildrenDiverseAlleleCount(Individual male, Individual female);
        Dictionary<string, double> GetAverageChildrenHomozygotyProbabilityDict(Individual male, Individual female);
        Dictionary<string, double> GetAverageChildrenWeakHeterozygotyProbabilityDict(Individual male, Individual female);
        Dictionary<string, double> GetChildrenDiverseAlleleCountDict(Individual male, Individual female);
        double GetChildrenComponentVh(Individual male, Individual female, double ih, double hmax);
        double GetChildrenComponentVar(Individual male, Individual female, double iar, double armax);
        double GetChildrenComponentVwh(Individual male, Individual female, double iwh, double whmax);
        double GetChildrenComponentVh(double h, double ih, double hmax);
        double GetChildrenComponentVar(double ar, double iar, double armax);
        double GetChildrenComponentVwh(double wh, double iwh, double whmax);
        double GetStatisticX2(double Hall, double Hset, double whall, double whset, double arall, double arset);
        double GetStatisticX2(Structs.AverageFor allPairsAverage, Structs.AverageFor setAverage);
        void SelectBestBreedingPairsHeterozygoty(IEnumerable<BreedingPair> pairs, int bestPairsCount);
        void SelectBestBreedingPairsWeakHeterozygoty(IEnumerable<BreedingPair> pairs, int bestPairsCount);
        void SelectBestBreedingAlleleCount(IEnumerable<BreedingPair> pairs, int bestPairsCount);
        void SelectBestBreedingPairsVindex(IEnumerable<BreedingPair> pairs, int bestPairsCount);
    }
}
