/*
 * End-to-end tests that start the built program under mono in a detached tmux session, on a
 * separate tmux server named by -L, and drive it with keystrokes. Each test gets a new session
 * from the constructor, which waits for the main menu, and Dispose kills that session. Screen
 * reads the pane as text, WaitFor polls it until some expected text appears, and PlotShown asks
 * the X server's window tree whether the plot window is mapped.
 */
namespace Awesome.AI.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Starts the program in a tmux terminal on the test's display, as a user would, presses its
    /// keys and reads its screen.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A new name for each test instance, so each one has its own pane on the shared tmux
        /// server.
        /// </summary>
        readonly string session = "app" + Guid.NewGuid().ToString("N");

        public ProgramTests()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Awesome.AI.Basic.exe");
            // The pane is 120 by 40; after the program ends, the shell prints its exit code and
            // keeps the pane open for 60 seconds, so a test can still read exit=0.
            Shell("tmux", $"-L awesome_tests new-session -d -s {session} -x 120 -y 40 \"mono {exe}; echo exit=$?; sleep 60\"");
            // Each test starts from the menu, so the constructor blocks until the menu is drawn or
            // WaitFor throws.
            WaitFor("1. Basic");
        }

        public void Dispose()
        {
            Shell("tmux", $"-L awesome_tests kill-session -t {session}");
        }

        static string Shell(string file, string args)
        {
            // Only standard output is redirected, and it is read to the end before waiting, so the
            // child cannot block on a full pipe.
            var process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        void Press(string key)
        {
            // Words such as Enter or Escape are tmux key names; single letters are typed as they
            // are.
            Shell("tmux", $"-L awesome_tests send-keys -t {session} {key}");
        }

        string Screen()
        {
            return Shell("tmux", $"-L awesome_tests capture-pane -p -t {session}");
        }

        string WaitFor(string text)
        {
            // Tries 60 times, 250 ms apart, so for about 15 seconds plus capture time, then throws
            // with the last screen.
            for(int i = 0; i < 60; i++)
            {
                string screen = Screen();
                if(screen.Contains(text))
                {
                    return screen;
                }
                Thread.Sleep(250);
            }
            throw new Exception($"'{text}' not shown:\n{Screen()}");
        }

        int Number(string screen, string label)
        {
            // Takes the first run of digits after the label; if the label is missing, the group is
            // empty and int.Parse throws.
            return int.Parse(Regex.Match(screen, label + @"(\d+)").Groups[1].Value);
        }

        // The plot form is the program's only 800x600 window.
        static bool PlotShown()
        {
            // Takes the id of the first window listed at 800x600; xwininfo -id then reports
            // IsViewable only while that window is mapped.
            string id = Regex.Match(Shell("xwininfo", "-root -tree"), @"(0x\w+) .*800x600").Groups[1].Value;
            return Shell("xwininfo", "-id " + id).Contains("IsViewable");
        }

        [Fact]
        public void Menu_ignores_other_keys_and_1_opens_the_intro()
        {
            // An unknown key must leave the menu in place, so after 1.5 seconds the intro text is
            // still absent.
            Press("x");
            Thread.Sleep(1500);
            Assert.DoesNotContain("Press 'i' for info.", Screen());

            Press("1");
            WaitFor("Press 'ESC' to quit the app.");
        }

        [Fact]
        public void Info_shows_version_creator_website_and_feature_and_enter_goes_back()
        {
            Press("1");
            Press("i");
            string screen = WaitFor("Creator: Alex Morgan");
            Assert.Contains("Awesome.AI.Basic v3.5", screen);
            Assert.Contains("Website: www.mindlab.example", screen);
            Assert.Contains("feature: Basic", screen);

            Press("Enter");
            WaitFor("Press 'r' to run the app.");
        }

        [Fact]
        public void Run_redraws_the_stats_until_enter_and_r_runs_again()
        {
            Press("1");
            Press("r");
            // Reads cycles all as soon as the stats appear, then checks two seconds later that it
            // grew, which shows the screen is redrawn while the mind runs.
            int cycles = Number(WaitFor("d_velocity: "), "cycles all: ");
            Thread.Sleep(2000);
            string screen = WaitFor("dependent: ");
            Assert.True(Number(screen, "cycles all: ") > cycles);
            Assert.Matches(@"epochs: \d+/180", screen);
            Assert.Matches(@"ratio, yes: \d+, no: \d+", screen);
            Assert.Matches(@"down: (YES|NO)", screen);

            Press("Enter");
            WaitFor("Press 'r' to run the app.");
            Press("r");
            WaitFor("--STATS--");
        }

        [Fact]
        public void Diagram_shows_the_hits_of_the_ten_keys_adding_up_to_cycles_all()
        {
            Press("1");
            Press("r");
            WaitFor("--STATS--");
            Press("d");
            string[] lines = WaitFor("--DIAGRAM--").Split('\n');
            // The diagram prints the ten keys on one row and their hits on the next; each cycle
            // adds one hit to exactly one key, so the hits must sum to cycles all.
            int row = Array.FindIndex(lines, l => l.StartsWith("10 "));
            Assert.Equal("10 20 30 40 50 60 70 80 90 100", Regex.Replace(lines[row].Trim(), @"\s+", " "));
            int[] hits = Regex.Split(lines[row + 1].Trim(), @"\s+").Select(int.Parse).ToArray();
            Assert.Equal(10, hits.Length);
            Assert.Equal(Number(string.Join("\n", lines), "cycles all: "), hits.Sum());

            Press("d");
            WaitFor("--STATS--");
        }

        [Fact]
        public void Monologue_shows_both_sentences_and_subjects()
        {
            Press("1");
            Press("r");
            WaitFor("--STATS--");
            Press("m");
            string screen = WaitFor("Latin");
            // The screen sentence carries one of the three words Relevance returns, where
            // TheMind's result text has ||.
            Assert.Matches(@"Deterministic\nSentence: I think (mostly|often|now and then) about \w+\.\nSubject: \w+", screen);
            Assert.Matches(@"Latin\nSentence: I think (mostly|often|now and then) about \w+\.\nSubject: \w+", screen);
        }

        [Fact]
        public void Plot_opens_the_window_with_noise_and_mood_and_p_hides_it()
        {
            Press("1");
            Press("r");
            WaitFor("--STATS--");
            Press("p");
            // The plot screen shows two numbers after arrows and the window must be mapped; a
            // second p must unmap it.
            Assert.Matches(@"--PLOT--\n\n-> [\d.]+\n-> [\d.]+", WaitFor("-> "));
            Assert.True(PlotShown());

            Press("p");
            WaitFor("--STATS--");
            Assert.False(PlotShown());
        }

        [Fact]
        public void Escape_after_a_run_ends_the_process()
        {
            Press("1");
            Press("r");
            WaitFor("--STATS--");
            Press("Enter");
            WaitFor("Press 'r' to run the app.");
            // Escape from the menu must end the process with exit code 0, which the shell prints
            // in the still-open pane.
            Press("Escape");
            WaitFor("exit=0");
        }
    }
}
