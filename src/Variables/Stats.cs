namespace Awesome.AI.Variables
{
    using System.Collections.Generic;
    using System.Linq;

    public class Stats
    {
        /// <summary>
        /// Hits of each tenth of the line, keyed 10, 20, ..., 100.
        /// </summary>
        public Dictionary<int, int> hits { get; set; } = Enumerable.Range(1, 10).ToDictionary(i => i * 10, i => 0);
    }
}
