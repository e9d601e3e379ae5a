/*
 * Holds what TheMind exposes for display: counters it raises each cycle and epoch, and the text
 * and percentages that its Show and Epoch methods rewrite.
 */
namespace Awesome.AI.Variables
{
    public class OutVars
    {
        public int epochs { get; set; }
        /// <summary>
        /// Set back to zero at each epoch, while cycles_total keeps counting.
        /// </summary>
        public int cycles { get; set; }
        public int cycles_total { get; set; }
        /// <summary>
        /// Counts cycles whose velocity change went against the answer; norm_mood is the share of
        /// cycles without one.
        /// </summary>
        public int error { get; set; }
        public string ratio_yes_n { get; set; }
        public string ratio_no_n { get; set; }
        public string go_down { get; set; }
        public string vv_curr { get; set; }
        public string dv_curr { get; set; }
        public string position { get; set; }
        public string user_var { get; set; }
        public string monologue_det_result { get; set; }
        public string monologue_det_subject { get; set; }
        public string monologue_det_relevance { get; set; }
        public string monologue_lat_result { get; set; }
        public string monologue_lat_subject { get; set; }
        public string monologue_lat_relevance { get; set; }
        /// <summary>
        /// Size of the last noise as a percentage of its maximum, from 0 to 100.
        /// </summary>
        public double norm_noise { get; set; }
        public double norm_mood { get; set; }
    }
}
