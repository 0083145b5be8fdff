using System.Globalization;

namespace Zaltanix.IdleMarket.Example
{
    /// <summary>
    /// What the scene is built with: the command-line options, and the spawn intervals that the
    /// scene file would set.
    /// </summary>
    public class MarketOptions
    {
        public float Seconds = 120f;
        public int Slots = 6;
        public int Underground = 4;
        public int Queue = 3;
        public int Seed = 1;
        public float CarSpawnInterval = 3f;
        public float BusSpawnInterval = 7f;
        public float VipSpawnInterval = 30f;

        /// <summary>
        /// Reads --seconds --slots --underground --queue --seed, each followed by its value.
        /// </summary>
        public static MarketOptions Parse(string[] args)
        {
            MarketOptions options = new MarketOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--seconds": options.Seconds = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "--slots": options.Slots = int.Parse(value); break;
                    case "--underground": options.Underground = int.Parse(value); break;
                    case "--queue": options.Queue = int.Parse(value); break;
                    case "--seed": options.Seed = int.Parse(value); break;
                    default: throw new System.ArgumentException("Unknown option " + args[i]);
                }
            }
            return options;
        }
    }
}
