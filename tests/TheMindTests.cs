/*
 * Unit tests that call TheMind.Cycle directly with chosen noise and goals in place of Run's random
 * ones. They check the answer, the velocity change, the error count, the hits per tenth, the epoch
 * monologue and the stop after 180 epochs. The goal is set before each cycle because Epoch draws a
 * new random goal.
 */
namespace Awesome.AI.Tests
{
    using Awesome.AI.Core;
    using System;
    using System.IO;
    using System.Linq;
    using Xunit;
    using static Awesome.AI.Variables.Enums;

    public class TheMindTests
    {
        [Fact]
        public void Answer_is_yes_above_the_goal_and_error_counts_noise_that_beats_the_push()
        {
            var mind = new TheMind(MINDS.BASIC, ENV.S1);

            // The point starts at 50.
            mind.goal = 40.0;
            // 50 is above 40, so the answer is YES and dv = 0.5 - 1 = -0.50, which follows the
            // answer, so there is no error.
            mind.Cycle(0.5);
            Assert.Equal("YES", mind.o_vars.go_down);
            Assert.Equal("-0.50", mind.o_vars.dv_curr);
            Assert.Equal(0, mind.o_vars.error);

            mind.goal = 100.0;
            // Now 49.5 is below 100, so the answer is NO, and dv = -1.5 + 1 = -0.50 goes down
            // against it: one error.
            mind.Cycle(-1.5);
            Assert.Equal("NO", mind.o_vars.go_down);
            Assert.Equal("-0.50", mind.o_vars.dv_curr);
            Assert.Equal(1, mind.o_vars.error);
            Assert.Equal("1", mind.o_vars.ratio_yes_n);
            Assert.Equal("1", mind.o_vars.ratio_no_n);
            // Mood is 100 * (2 - 1) / 2 = 50, and noise is 1.5 / 2 * 100 = 75.
            Assert.Equal(50.0, mind.o_vars.norm_mood);
            Assert.Equal(75.0, mind.o_vars.norm_noise);
        }

        [Fact]
        public void Hits_count_the_tenth_of_each_position_and_the_monologue_follows_the_epoch_hits()
        {
            var mind = new TheMind(MINDS.BASIC, ENV.S1);

            // Pushed up from 50 to the end of the line: 51, 53, 56, 60, 65, 71, 78, 86, 95, then 100.
            for(int i = 0; i < 20; i++)
            {
                mind.goal = 100.0;
                mind.Cycle(0.0);
            }

            // Positions 51, 53 and 56 fall in key 60, 60 and 65 in key 70, 71 and 78 in key 80, 86
            // in key 90, and 95 plus eleven capped cycles at 100 in key 100.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 3, 2, 2, 1, 12 }, mind.stats.hits.OrderBy(h => h.Key).Select(h => h.Value));
            Assert.Equal(20, mind.o_vars.cycles_total);
            // The twentieth cycle ran Epoch, which resets cycles and counts one epoch.
            Assert.Equal(0, mind.o_vars.cycles);
            Assert.Equal(1, mind.o_vars.epochs);
            Assert.Equal(mind.o_vars.user_var, mind.o_vars.monologue_det_subject);
            Assert.Equal($"I think || about {mind.o_vars.user_var}.", mind.o_vars.monologue_det_result);
            // 12 of 20 hits is 60 percent, at least 50, so the word is mostly.
            Assert.Equal("mostly", mind.o_vars.monologue_det_relevance);
            // The random thought is drawn from the tenths that were hit, 50 to 100.
            Assert.Contains(mind.o_vars.monologue_lat_subject, File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Core", "subjects.txt")).Skip(5));

            // All hits of the next epoch fall at 100, so the random thought can only be that one.
            for(int i = 0; i < 20; i++)
            {
                mind.goal = 100.0;
                mind.Cycle(0.0);
            }

            // The epoch hits were reset, so a draw from 0 to 19 passes the nine empty slots and
            // stops in the one holding 20.
            Assert.Equal(mind.o_vars.user_var, mind.o_vars.monologue_lat_subject);
            Assert.Equal("mostly", mind.o_vars.monologue_lat_relevance);
        }

        [Fact]
        public void Mind_stops_itself_after_180_epochs()
        {
            var mind = new TheMind(MINDS.BASIC, ENV.S1);

            // 3599 cycles leave the last epoch one cycle short; the 3600th runs the 180th Epoch,
            // which sets ok to false.
            for(int i = 0; i < 180 * 20 - 1; i++)
            {
                mind.Cycle(0.0);
            }
            Assert.True(mind.ok);

            mind.Cycle(0.0);
            Assert.False(mind.ok);
            Assert.Equal(180, mind.o_vars.epochs);
            // With ok false, Run's loop never awaits, so the task it returns is already complete.
            Assert.True(mind.Run().IsCompleted);
        }
    }
}
