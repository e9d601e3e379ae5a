/*
 * Runs a console front end for a TheMind simulation, with a WinForms window that plots two of its
 * values. Main builds the plot form, starts the page loop in Start and then runs the form's
 * message loop. Start asks for the simulation once, then each second reads a key and draws
 * whichever page is selected. Choosing the run page hands control to Run, which starts the mind
 * and redraws the chosen view until the mind stops or Escape is pressed. The static ok flag, page,
 * stats and form_show are the state that KeyPress changes and the views and Update read.
 */
namespace Awesome.AI.Basic
{
    using Awesome.AI.Core;
    using Awesome.AI.Variables;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using static Awesome.AI.Variables.Enums;
    using ScottPlot.WinForms;
    using System.Net.Sockets;
    using System.Windows.Forms;
    using ScottPlot;

    public class Program
    {
        const string name = "Alex Morgan";
        const string web = "www.mindlab.example";
        const string ver = "v3.5";
        const string feat = "Basic";

        /// <summary>
        /// Target printed after the mind's own epoch count in each run view, as in "epochs:
        /// 12/180".
        /// </summary>
        const int epochs = 180;

        /// <summary>
        /// Null until the first run. CreateAndStart sets it before awaiting the mind's Run, and it
        /// keeps the last mind after a run ends, which KeyPress checks when Enter is pressed.
        /// </summary>
        public TheMind? mind { get; set; }

        /// <summary>
        /// Assigns the new mind before its first await, so a caller that does not await the
        /// returned task still sees mind set once this call returns.
        /// </summary>
        public async Task CreateAndStart(MINDS bot, ENV env)
        {
            this.mind = new TheMind(bot, env);
            await this.mind.Run();
        }

        /// <summary>
        /// Shared by the loop in Start, the loop in Run, the FormClosing handler and Main's final
        /// wait. Start sets it true and only Escape in KeyPress sets it false.
        /// </summary>
        static bool ok { get; set; }

        /// <summary>
        /// Setup blocks on Console.ReadKey, so the simulation is chosen before Start first yields
        /// back to Main at a pending delay.
        /// </summary>
        async Task Start()
        {
            ok = true;

            this.page = PAGE.INTRO;

            await Setup();

            // Each page method returns at once unless page matches, so only the current page
            // draws. Escape clears ok and ends this loop, and then the app.
            while(ok)
            {
                await KeyPress();

                await Intro();
                await Information();
                await Run();
                await Update();

                await Task.Delay(1000);
            }

            Application.Exit();
        }

        async Task Header1()
        {
            Console.WriteLine($"Awesome.AI.Basic {Program.ver}");
        }

        /// <summary>
        /// Fuller header for the info page, adding the creator, website and feature constants to
        /// the version line.
        /// </summary>
        async Task Header2()
        {
            Console.WriteLine($"Awesome.AI.Basic {Program.ver}");
            Console.WriteLine($"Creator: {Program.name}");
            Console.WriteLine($"Website: {Program.web}");
            Console.WriteLine($"feature: {Program.feat}");
        }

        /// <summary>
        /// Console.ReadKey blocks, and keys other than the top-row 1 are read and ignored. This
        /// returns only once 1 is pressed, with the basic mind type chosen.
        /// </summary>
        async Task Setup()
        {
            await Header1();
            Console.WriteLine("");
            Console.WriteLine("Choose Simulation:");
            Console.WriteLine("1. Basic");

            // A local that hides the static ok, so ending this loop does not touch the flag the
            // page loops use.
            bool ok = false;

            while(!ok)
            {
                var keyInfo = Console.ReadKey();
                string key = keyInfo.Key.ToString();

                if(key == ConsoleKey.D1.ToString())
                {
                    mindtype = MINDS.BASIC;
                    ok = true;
                }
            }
        }

        /// <summary>
        /// Draws only on the intro page, and redraws every second while that page stays selected,
        /// since the console is cleared each time.
        /// </summary>
        async Task Intro()
        {
            if(page != PAGE.INTRO)
            {
                return;
            }

            Console.Clear();

            await Header1();

            Console.WriteLine("Press 'i' for info.");
            Console.WriteLine("Press 'r' to run the app.");
            Console.WriteLine("Press 'd' flip to diagram.");
            Console.WriteLine("Press 'm' flip to monologue.");
            Console.WriteLine("Press 'Enter' to go back.");
            Console.WriteLine("Press 'ESC' to quit the app.");
        }

        /// <summary>
        /// Shows the longer header and nothing else until a key changes the page.
        /// </summary>
        async Task Information()
        {
            if(page != PAGE.INFO)
            {
                return;
            }

            Console.Clear();

            await Header2();

            Console.WriteLine();
        }

        /// <summary>
        /// Prints mind.o_vars values under the Low Mech and High Mech headings. Every call
        /// dereferences mind, so this must only run after Run has set it.
        /// </summary>
        async Task Stats()
        {
            Console.Clear();

            await Header1();
            Console.WriteLine();

            Console.WriteLine($"epochs: {mind.o_vars.epochs}/{epochs}");
            Console.WriteLine($"cycles: {mind.o_vars.cycles}, cycles all: {mind.o_vars.cycles_total}");

            Console.WriteLine("");
            Console.WriteLine("--STATS--");
            Console.WriteLine("");

            string error = mind.o_vars.error.ToString() ?? "";
            string ratio_no_n = mind.o_vars.ratio_no_n;
            string ratio_yes_n = mind.o_vars.ratio_yes_n;

            string go_down = mind.o_vars.go_down;
            string velocity = mind.o_vars.vv_curr;
            string d_velocity = mind.o_vars.dv_curr;

            string position = mind.o_vars.position;
            string dependent = mind.o_vars.user_var;

            Console.WriteLine("Low Mech");
            Console.WriteLine($"error: {error}");
            Console.WriteLine($"ratio, yes: {ratio_yes_n}, no: {ratio_no_n}");
            Console.WriteLine($"down: {go_down}");
            Console.WriteLine("");
            Console.WriteLine("High Mech");
            Console.WriteLine($"velocity: {velocity}");
            Console.WriteLine($"d_velocity: {d_velocity}");
            Console.WriteLine($"position: {position}");
            Console.WriteLine($"dependent: {dependent}");
        }

        /// <summary>
        /// Prints a two-row table of the mind's hit counts for the keys 10 to 100. The Dictionary
        /// indexer throws KeyNotFoundException if hits lacks any of these keys.
        /// </summary>
        async Task Diagram()
        {
            Console.Clear();

            await Header1();
            Console.WriteLine();

            Console.WriteLine($"epochs: {mind.o_vars.epochs}/{epochs}");
            Console.WriteLine($"cycles: {mind.o_vars.cycles}, cycles all: {mind.o_vars.cycles_total}");

            Console.WriteLine("");
            Console.WriteLine("--DIAGRAM--");
            Console.WriteLine("");

            int[] keys = new int[10] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
            Dictionary<int, int> values = mind.stats.hits;

            string s = "";
            string t = "";

            foreach (int key in keys)
            {
                int value = values[key];
                // keys[key/10-1] is the key itself: key 30 gives index 2, which holds 30.
                s += $"{keys[key/10-1]}\t";
                t += $"{value}\t";
            }

            Console.WriteLine(s);
            Console.WriteLine(t);
        }

        async Task Monologue()
        {
            Console.Clear();

            await Header1();
            Console.WriteLine();

            Console.WriteLine($"epochs: {mind.o_vars.epochs}/{epochs}");
            Console.WriteLine($"cycles: {mind.o_vars.cycles}, cycles all: {mind.o_vars.cycles_total}");

            Console.WriteLine("");
            Console.WriteLine("--MONOLOGUE--");
            Console.WriteLine("");

            string mono_det_relevance = mind.o_vars.monologue_det_relevance;

            string mono_det_result = mind.o_vars.monologue_det_result?.Replace("||", mono_det_relevance ?? "") ?? "";

            string mono_det_subject = mind.o_vars.monologue_det_subject;

            string mono_lat_relevance = mind.o_vars.monologue_lat_relevance;

            string mono_lat_result = mind.o_vars.monologue_lat_result?.Replace("||", mono_lat_relevance ?? "") ?? "";

            string mono_lat_subject = mind.o_vars.monologue_lat_subject;

            // Until both sentences exist, only the header and counters are shown.
            if(mono_det_result == "" || mono_lat_result == "")
            {
                return;
            }

            Console.WriteLine("Deterministic");
            Console.WriteLine($"Sentence: {mono_det_result}");
            Console.WriteLine($"Subject: {mono_det_subject}");
            Console.WriteLine("");
            Console.WriteLine("Latin");
            Console.WriteLine($"Sentence: {mono_lat_result}");
            Console.WriteLine($"Subject: {mono_lat_subject}");
            Console.WriteLine("");
        }

        /// <summary>
        /// Plot control inside form. SetupPlot creates it, and Plot refreshes it after changing the
        /// arrays.
        /// </summary>
        static FormsPlot? forms_plot { get; set; }

        /// <summary>
        /// History drawn as the first series, newest value at index 0. ShiftAndInsert overwrites it
        /// in place, so its length stays 10.
        /// </summary>
        static double[] noise_values = { 99, 99, 99, 99, 99, 99, 99, 99, 99, 99 };
        /// <summary>
        /// History drawn as the second series, kept the same way as noise_values.
        /// </summary>
        static double[] mood_values = { 03, 03, 03, 03, 03, 03, 03, 03, 03, 03 };
        /// <summary>
        /// X positions 1 to 10, one for each slot in noise_values and mood_values.
        /// </summary>
        static double[] x_values = { 01, 02, 03, 04, 05, 06, 07, 08, 09, 10 };

        /// <summary>
        /// Builds an 800 by 600 window with a plot filling it and both series drawn over x_values.
        /// The form is created but not shown, and Main calls this before anything uses form or
        /// forms_plot.
        /// </summary>
        static void SetupPlot()
        {
            Application.EnableVisualStyles();

            form = new Form();
            form.Width = 800;
            form.Height = 600;

            forms_plot = new FormsPlot();
            forms_plot.Dock = DockStyle.Fill;

            forms_plot.Plot.Add.Scatter(x_values, noise_values);
            forms_plot.Plot.Add.Scatter(x_values, mood_values);

            // Set up the plot
            forms_plot!.Plot.Title("Simple Graph");
            forms_plot!.Plot.XLabel("X axis");
            forms_plot!.Plot.YLabel("Y axis");

            form.Controls.Add(forms_plot);
        }


        /// <summary>
        /// Pushes the mind's norm_noise and norm_mood values into the series arrays through Invoke,
        /// which needs the handle Main forces. It then refreshes the plot on the form's thread and
        /// echoes both values to the console.
        /// </summary>
        async Task Plot()
        {
            Console.Clear();

            await Header1();
            Console.WriteLine();

            Console.WriteLine($"epochs: {mind.o_vars.epochs}/{epochs}");
            Console.WriteLine($"cycles: {mind.o_vars.cycles}, cycles all: {mind.o_vars.cycles_total}");

            Console.WriteLine("");
            Console.WriteLine("--PLOT--");
            Console.WriteLine("");

            double noise = mind.o_vars.norm_noise;
            double mood = mind.o_vars.norm_mood;

            form.Invoke(new Action(() =>
            {
                ShiftAndInsert(noise_values, noise);
                ShiftAndInsert(mood_values, mood);
                forms_plot!.Refresh();
            }));

            Console.WriteLine("-> " + noise.ToString());
            Console.WriteLine("-> " + mood.ToString());
        }

        /// <summary>
        /// Moves every element up one place, dropping the last, and puts newValue at index 0: [5,
        /// 4, 3] with 9 becomes [9, 5, 4]. A null or empty array is left alone.
        /// </summary>
        void ShiftAndInsert(double[] array, double newValue)
        {
            if (array == null || array.Length < 1)
            {
                return;
            }

            // Walks down from the end so each element is copied before it is overwritten.
            for (int i = array.Length - 1; i >= 1; i--)
            {
                array[i] = array[i - 1];
            }
            array[0] = newValue;
        }

        /// <summary>
        /// Set to 1 on entering Run's work and back to 0 after its loop ends. Run returns at once
        /// while it is not 0.
        /// </summary>
        int counter = 0;

        /// <summary>
        /// Which view Run draws each second. KeyPress switches it, and Run sets it to STATS on
        /// entry and after its loop.
        /// </summary>
        STATS stats { get; set; }

        /// <summary>
        /// Set by Setup and passed to CreateAndStart.
        /// </summary>
        MINDS mindtype { get; set; }

        /// <summary>
        /// On first entry to the run page, starts a mind and keeps drawing the selected view until
        /// the mind stops or Escape is pressed. It then resets and returns to the intro.
        /// </summary>
        async Task Run()
        {
            if(page != PAGE.RUN)
            {
                return;
            }
            if(counter != 0)
            {
                return;
            }
            counter++;
            stats = STATS.STATS;

            try
            {
                Console.WriteLine("Loading...");

                // Not awaited, so the mind keeps running while this method draws views.
                this.CreateAndStart(mindtype, ENV.S1);

                // CreateAndStart assigns mind before its first await, so this wait ends once mind
                // is set. After an earlier run mind is already non-null.
                while(this.mind == null)
                {
                    await Task.Delay(500);
                }

                // Start's loop stays blocked while Run awaits this loop, so Update and KeyPress
                // are called here as well. The loop ends once mind.ok turns false, for example
                // when Enter is pressed on the stats view, or once Escape clears ok.
                while (mind.ok == true && ok)
                {
                    switch (stats)
                    {
                        case STATS.STATS:
                            await Stats();
                            break;

                        case STATS.DIAGRAM:
                            await Diagram();
                            break;

                        case STATS.MONO:
                            await Monologue();
                            break;

                        case STATS.PLOT:
                            await Plot();
                            break;

                        default:
                            throw new Exception("Program Run");
                    }
                    await Update();
                    await KeyPress();

                    await Task.Delay(1000);
                }

                // Reset
                counter = 0;
                // Going back to INTRO lets Start's next pass draw the menu again.
                stats = STATS.STATS;
                this.page = PAGE.INTRO;
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Which top-level page Start draws. INFO is the first member and so the default value
        /// until Start sets INTRO.
        /// </summary>
        enum PAGE
        {
            INFO,
            INTRO,
            RUN
        }

        /// <summary>
        /// Views Run can draw. KeyPress reaches the others only from STATS.
        /// </summary>
        enum STATS
        {
            STATS,
            MONO,
            DIAGRAM,
            PLOT
        }

        PAGE page { get; set; }

        /// <summary>
        /// Wanted visibility of the plot window, applied by Update on each pass. FormClosing also
        /// clears it.
        /// </summary>
        static bool form_show { get; set; }

        /// <summary>
        /// Shows or hides form on its own thread through Invoke on every pass. Since form_show
        /// starts false, the window that Application.Run shows is hidden again on the next pass.
        /// </summary>
        async Task Update()
        {
            form.Invoke(new Action(() =>
            {
                if(form_show == true)
                {
                    form.Show();    
                }
                if(form_show == false)
                {
                    form.Hide();
                }
            }));
        }

        /// <summary>
        /// Never waits for input: it returns at once when no key is buffered, and after a key it
        /// echoes it and pauses a second before acting. Keys are matched by lower-cased ConsoleKey
        /// names, and unlisted keys are ignored.
        /// </summary>
        async Task KeyPress()
        {
            // Check for key pressed
            if (Console.KeyAvailable)
            {
                // true means don't display the key pressed
                ConsoleKeyInfo keyInfo = Console.ReadKey(true);

                Console.WriteLine($"You pressed: {keyInfo.Key}");

                await Task.Delay(1000);

                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.I.ToString().ToLower())
                {
                    this.page = PAGE.INFO;
                }
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.R.ToString().ToLower())
                {
                    this.page = PAGE.RUN;
                }
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.Escape.ToString().ToLower())
                {
                    ok = false;
                }
                // P, M and D each switch only between STATS and their own view, so a different
                // view key does nothing until STATS is shown again. Only P and Enter change
                // form_show, which Update turns into Show or Hide.
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.P.ToString().ToLower())
                {
                    if(stats == STATS.STATS)
                    {
                        stats = STATS.PLOT;
                    }
                    else if(stats == STATS.PLOT)
                    {
                        stats = STATS.STATS;
                    }

                    if(stats == STATS.STATS)
                    {
                        form_show = false;
                    }
                    else if(stats == STATS.PLOT)
                    {
                        form_show = true;
                    }
                }
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.M.ToString().ToLower())
                {
                    if(stats == STATS.STATS)
                    {
                        stats = STATS.MONO;
                    }
                    else if(stats == STATS.MONO)
                    {
                        stats = STATS.STATS;
                    }
                }
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.D.ToString().ToLower())
                {
                    if(stats == STATS.STATS)
                    {
                        stats = STATS.DIAGRAM;
                    }
                    else if(stats == STATS.DIAGRAM)
                    {
                        stats = STATS.STATS;
                    }
                }
                // While a mind exists and a view other than STATS is shown, Enter goes back to
                // STATS and hides the plot. Otherwise it returns to the intro and stops the mind,
                // which ends the loop in Run.
                if(keyInfo.Key.ToString().ToLower() == ConsoleKey.Enter.ToString().ToLower())
                {
                    if(this.mind != null && stats != STATS.STATS)
                    {
                        stats = STATS.STATS;
                        form_show = false;
                    }
                    else
                    {
                        this.page = PAGE.INTRO;
                        if(this.mind != null)
                        {
                            this.mind.ok = false;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Created by SetupPlot and null before that call.
        /// </summary>
        static Form form { get; set; }

        static async Task Main(string[] args)
        {
            SetupPlot();

            _ = form!.Handle; // Forces handle creation

            // Prevent the form from closing when the close button is clicked
            form.FormClosing += (s, e) =>
            {
                e.Cancel = ok; // Cancel the close operation until Escape clears ok
                form.Hide();     // Optionally hide the form
                form_show = false;
            };

            Program program = new Program();
            // Not awaited: Start runs here until Setup has its key and the loop reaches its first
            // pending delay, and only then does Main go on to the form's message loop.
            program.Start();
            // Application.Run returns once this form closes, which is why FormClosing cancels the
            // close while ok is true.
            Application.Run(form!);

            // Keeps Main alive while ok is still true after the message loop returns.
            while (ok)
            {
                await Task.Delay(1000);
            }
        }
    }
}
