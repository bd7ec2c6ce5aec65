/*
 * Holds four settable double values with no logic of its own.
 */
namespace Genassemblage.Structs
{
    public class AverageFor
    {
        public double H { get; set; }
        public double Wh { get; set; }
        public double Ar { get; set; }
        public double V { get; set; }
    }
}
