namespace Awesome.AI.Core
{
    using Awesome.AI.Variables;
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using static Awesome.AI.Variables.Enums;

    /// <summary>
    /// A point on a line from 0 to 100, pushed each cycle by noise and by its own answer to
    /// "go down?". One epoch is a fixed number of cycles; the mind stops itself after 180 epochs.
    /// </summary>
    public class TheMind
    {
        const int epochs = 180;
        const int cycles = 20;
        // Milliseconds between cycles, so a whole run lasts a minute or more.
        const int pace = 20;
        const double noise_max = 2.0;
        const double push = 1.0;

        // One subject for each tenth of the line, 0 to 10 first.
        static readonly string[] subjects = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Core", "subjects.txt"));

        Random random = new Random();
        int[] epoch_hits = new int[10];
        double pos = 50.0;
        double velocity = 0.0;
        int yes = 0;
        int no = 0;

        internal double goal { get; set; }

        public bool ok { get; set; }

        public OutVars o_vars { get; set; } = new OutVars();

        public Stats stats { get; set; } = new Stats();

        public TheMind(MINDS bot, ENV env)
        {
            ok = true;
            goal = random.NextDouble() * 100.0;
            Show(pos > goal, 0.0, 0.0);
        }

        public async Task Run()
        {
            while(ok)
            {
                await Task.Delay(pace);
                Cycle(random.NextDouble() * 2.0 * noise_max - noise_max);
            }
        }

        internal void Cycle(double noise)
        {
            // Low mech: YES when above the goal, and the mind pushes the way of its answer.
            bool down = pos > goal;
            double d_velocity = noise + (down ? -push : push);

            // High mech
            velocity += d_velocity;
            pos = Math.Min(100.0, Math.Max(0.0, pos + velocity));
            if(pos == 0.0 || pos == 100.0)
            {
                velocity = 0.0;
            }

            if(down)
            {
                yes++;
            }
            else
            {
                no++;
            }
            if(down ? d_velocity > 0.0 : d_velocity < 0.0)
            {
                o_vars.error++;
            }

            stats.hits[Key(pos)]++;
            epoch_hits[Key(pos) / 10 - 1]++;
            o_vars.cycles++;
            o_vars.cycles_total++;

            Show(down, d_velocity, noise);

            if(o_vars.cycles == cycles)
            {
                Epoch();
            }
        }

        void Epoch()
        {
            int det = Array.IndexOf(epoch_hits, epoch_hits.Max());

            int lat = 0;
            for(int draw = random.Next(cycles); draw >= epoch_hits[lat]; lat++)
            {
                draw -= epoch_hits[lat];
            }

            o_vars.monologue_det_subject = subjects[det];
            o_vars.monologue_det_result = $"I think || about {subjects[det]}.";
            o_vars.monologue_det_relevance = Relevance(epoch_hits[det]);
            o_vars.monologue_lat_subject = subjects[lat];
            o_vars.monologue_lat_result = $"I think || about {subjects[lat]}.";
            o_vars.monologue_lat_relevance = Relevance(epoch_hits[lat]);

            epoch_hits = new int[10];
            goal = random.NextDouble() * 100.0;
            o_vars.cycles = 0;
            o_vars.epochs++;

            if(o_vars.epochs == epochs)
            {
                ok = false;
            }
        }

        void Show(bool down, double d_velocity, double noise)
        {
            o_vars.go_down = down ? "YES" : "NO";
            o_vars.ratio_yes_n = $"{yes}";
            o_vars.ratio_no_n = $"{no}";
            o_vars.vv_curr = $"{velocity:0.00}";
            o_vars.dv_curr = $"{d_velocity:0.00}";
            o_vars.position = $"{pos:0.00}";
            o_vars.user_var = subjects[Key(pos) / 10 - 1];
            o_vars.norm_noise = Math.Abs(noise) / noise_max * 100.0;
            o_vars.norm_mood = 100.0 * (o_vars.cycles_total - o_vars.error) / Math.Max(1, o_vars.cycles_total);
        }

        static string Relevance(int hits)
        {
            int share = hits * 100 / cycles;
            if(share >= 50)
            {
                return "mostly";
            }
            if(share >= 25)
            {
                return "often";
            }
            return "now and then";
        }

        // 0 to 10 is key 10, up to 90 to 100, the end included, which is key 100.
        static int Key(double position)
        {
            return Math.Min(10, (int)(position / 10.0) + 1) * 10;
        }
    }
}
