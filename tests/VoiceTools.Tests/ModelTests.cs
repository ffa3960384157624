/*
 * Unit tests of StatsModel and FloatDataModel without the app. Every StatsModel test sleeps 900 ms
 * before reading figures. FloatDataModel tests place samples at chosen offsets from a start time
 * and read RawData at IndexFor(time) modulo RawDataLength.
 */
using System;
using System.Threading;
using VoiceTools.Core.Models;
using Xunit;

namespace VoiceTools.Tests
{
    public class ModelTests
    {
        [Fact]
        public void StatsGivesPitchAndVolumeFiguresAndTheEnvironmentFromUnvoicedPasses()
        {
            var stats = new StatsModel();
            for (int i = 0; i < 100; i++)
            {
                // Pitches run 200 to 239.6 in steps of 0.4, so median and average are 219.8, with
                // about 202 and 238 near the 5th and 95th percentiles. Volumes 60 to 69.9 give a
                // median of 64.95.
                stats.AddData(200 + i * 0.4f, 60 + i * 0.1f);
            }
            // Passes without pitch feed the environment volume: (30 + 40) / 2 = 35.
            stats.AddData(null, 30);
            stats.AddData(null, 40);
            Thread.Sleep(900);

            Assert.InRange(stats.Pitch_Median.Value, 219.5f, 220.5f);
            Assert.InRange(stats.Pitch_Average.Value, 219.5f, 220.5f);
            Assert.InRange(stats.Pitch_Low95.Value, 201.5f, 202.5f);
            Assert.InRange(stats.Pitch_High95.Value, 237.5f, 238.5f);
            Assert.InRange(stats.Volume_Median.Value, 64.9f, 65.1f);
            Assert.Equal(35f, stats.Volume_Environment_Average);
            // Half of the 100 pitches, those from 200 to 219.6, count in the range.
            Assert.Equal(0.5f, stats.PercentOfPitchSamplesInRange(200, 220));

            stats.Reset();
            stats.AddData(null, 50);
            Thread.Sleep(900);
            // After Reset the old pitches are gone and the environment average holds only the new
            // 50.
            Assert.Null(stats.Pitch_Median);
            Assert.Equal(50f, stats.Volume_Environment_Average);
        }

        [Fact]
        public void StatsIgnoresPitchOutsideItsRangeAndDataWhilePaused()
        {
            var stats = new StatsModel();
            // Pitch 20 falls outside the accepted range; after PauseContinue pauses, the 200 is
            // dropped too, so both figures stay null.
            stats.AddData(20, 60);
            stats.PauseContinue();
            stats.AddData(200, 60);
            Thread.Sleep(900);
            Assert.Null(stats.Pitch_Median);
            Assert.Null(stats.PercentOfPitchSamplesInRange(0, 900));
        }

        [Fact]
        public void FloatDataConsolidatesSamplesInOneSlotByItsMode()
        {
            var start = DateTime.UtcNow;
            var average = new FloatDataModel(10, 2000, 100, FloatDataModel.ConsolidationModeEnum.Average);
            var closest = new FloatDataModel(10, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);
            // The last three samples share one slot; 1000 ms lands in an earlier one.
            foreach (var (ms, value) in new[] { (1000, 200f), (1110, 300f), (1120, 210f), (1130, 100f) })
            {
                average.AddSample(start.AddMilliseconds(ms), value);
                closest.AddSample(start.AddMilliseconds(ms), value);
            }
            // IndexFor gives a running index; the modulo maps it into the ring buffer.
            var slot = average.IndexFor(start.AddMilliseconds(1110)) % average.RawDataLength;

            // Average mode stores (300 + 210 + 100) / 3 = 610/3 ≈ 203.33.
            Assert.Equal(610f / 3, average.RawData[slot], 3);
            // ClosestToPrevious keeps 210, the value nearest the 200 of the previous slot.
            Assert.Equal(210f, closest.RawData[slot]);
        }

        [Fact]
        public void FloatDataClearsSlotsWithoutSamplesAfterAReset()
        {
            var data = new FloatDataModel(1, 0, 100, FloatDataModel.ConsolidationModeEnum.Last);
            var start = DateTime.UtcNow;
            data.AddSample(start.AddMilliseconds(5000), 220);
            data.Reset();
            start = DateTime.UtcNow;
            data.AddSample(start.AddMilliseconds(300), 180);
            data.AddSample(start.AddMilliseconds(1350), 0);

            // The assertion expects the 300 ms slot to read 0 once the 1350 ms sample is added.
            Assert.Equal(0f, data.RawData[data.IndexFor(start.AddMilliseconds(300)) % data.RawDataLength]);
        }
    }
}
