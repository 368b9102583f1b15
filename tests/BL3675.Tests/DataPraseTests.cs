/*
 * Builds device frames byte by byte, feeds them through a fresh DataPrase, and checks the
 * TwoModeData raised and the static CMD state each frame sets. Frame, B and F assemble reports
 * with a correct length and checksum. Parse waits for a given number of events, and the last tests
 * check ValueVerification rounding and CToX.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BL3675;
using Xunit;

namespace BL3675.Tests
{
    // DataPrase sets the static CMD state, so the tests that read it stay in this one class.
    public class DataPraseTests
    {
        /// <summary>
        /// Holds what one praseEvent delivered, with the counters read inside the handler, so each
        /// pair is the counters just after that frame was parsed.
        /// </summary>
        class Received
        {
            public TwoModeData Data;
            public int SspcCount;
            public int ProgressCount;
        }

        // A 64-byte report holding one frame: AA LEN TYPE payload SUM.
        static byte[] Frame(byte type, params byte[][] payload)
        {
            byte[] body = payload.SelectMany(p => p).ToArray();
            byte[] report = new byte[64];
            // LEN counts the head, length, type and checksum bytes plus the payload, and the whole
            // frame must fit in 64 bytes.
            int len = body.Length + 4;
            report[0] = 0xAA;
            report[1] = (byte)len;
            report[2] = type;
            body.CopyTo(report, 3);
            // The checksum slot starts at zero and adds bytes 0 to LEN-2; byte addition wraps,
            // leaving the low byte of the sum that Prase compares.
            for (int i = 0; i < len - 1; i++)
            {
                report[len - 1] += report[i];
            }
            return report;
        }

        static byte[] B(params byte[] values) => values;

        /// <summary>
        /// Floats are written as BitConverter bytes, the same order Prase reads back with
        /// BitConverter.ToSingle.
        /// </summary>
        static byte[] F(params float[] values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        // Queues the reports as usbHID_DataReceived does and collects what praseEvent raises,
        // with the counters as they stand when each event is raised.
        static List<Received> Parse(int expected, params byte[][] reports)
        {
            DataPrase dataParse = new DataPrase();
            BlockingCollection<Received> got = new BlockingCollection<Received>();
            dataParse.praseEvent += o => got.Add(new Received { Data = (TwoModeData)o, SspcCount = dataParse.sspc_count, ProgressCount = dataParse.ProgressCount });
            foreach (byte[] report in reports)
            {
                dataParse.Enqueue(report);
            }
            List<Received> list = new List<Received>();
            // Waits up to five seconds for each event; if fewer arrive, the list comes back short
            // and the test's indexing fails.
            while (list.Count < expected && got.TryTake(out Received r, 5000))
            {
                list.Add(r);
            }
            return list;
        }

        [Fact]
        public void LiveReadingsSetTypeFromModeAndTheUnitState()
        {
            // Payload 1,1,1,2,3,7 plus a float gives LEN 14: iron base, mode byte 1 (not SSPC) so
            // RealTimeON, unit 1 mil, C:S 2 S, group 3, reading 7.
            List<Received> got = Parse(1, Frame(0x01, B(1, 1, 1, 2, 3, 7), F(12.5f)));
            TwoModeData t = got[0].Data;
            Assert.Equal(DataEnum.RealTimeON, t.Type);
            Assert.True(t.IsFe);
            Assert.Equal(3, t.Group);
            Assert.Equal(7, t.Number);
            Assert.Equal(12.5, t.Max);
            Assert.Equal(ThicknessEnum.mil, CMD.ThickUnit);
            Assert.Equal(CSEnum.S, CMD.CS);

            // Mode byte 2 equals Mode.SSPC, so the type becomes RealTimeSSPC.
            t = Parse(1, Frame(0x01, B(0, 2, 0, 1, 4, 2), F(150.25f)))[0].Data;
            Assert.Equal(DataEnum.RealTimeSSPC, t.Type);
            Assert.False(t.IsFe);
            Assert.Equal(4, t.Group);
            Assert.Equal(2, t.Number);
            Assert.Equal(150.25, t.Max);
            Assert.Equal(ThicknessEnum.um, CMD.ThickUnit);
            Assert.Equal(CSEnum.C, CMD.CS);
        }

        [Fact]
        public void EnvironmentFrameGivesTemperatureHumidityDewPointAndDeviceState()
        {
            // Three floats and four state bytes give LEN 20; bytes 15 to 18 are 3,1,2,1, which map
            // to TD, Fahrenheit, SSPC mode and the first device type.
            TwoModeData t = Parse(1, Frame(0x02, F(23.25f, 45.5f, 10.75f), B(3, 1, 2, 1)))[0].Data;
            Assert.Equal(DataEnum.RealTimeTemp, t.Type);
            Assert.Equal(23.25, t.Max);
            Assert.Equal(45.5, t.Min);
            Assert.Equal(10.75, t.Avg);
            Assert.Equal(THDEnum.TD, CMD.THD);
            Assert.Equal(TempEnum.F, CMD.TempUnit);
            Assert.Equal(Mode.SSPC, CMD.DevMode);
            Assert.Equal(DevTypeEnum.LORVENEX3791, CMD.DevType);
        }

        [Fact]
        public void StoredGroupGivesStatisticsAndReadings()
        {
            // Group 12 with three readings: 2 + 16 + 12 payload bytes give LEN 34, which matches
            // 22 + 4 × 3.
            TwoModeData t = Parse(1, Frame(0x03, B(12, 3), F(30f, 10f, 20f, 8.5f), F(10f, 20f, 30f)))[0].Data;
            Assert.Equal(DataEnum.StaticON, t.Type);
            Assert.Equal(12, t.Group);
            Assert.Equal(new double[] { 30, 10, 20, 8.5 }, new[] { t.Max, t.Min, t.Avg, t.Std });
            Assert.Equal(new double[] { 10, 20, 30 }, t.SS);
        }

        [Fact]
        public void SspcAreasCountUpToTheTotalThenZero()
        {
            // The bytes are index, total and count; index 3 equals the total 3, so sspc_count
            // drops to 0, and the empty store 0,0,0 gives 0 for both counters and SSPCNULL.
            List<Received> got = Parse(4,
                Frame(0x04, B(1, 3, 2), F(15f), F(14f, 16f)),
                Frame(0x04, B(2, 3, 1), F(20f), F(20f)),
                Frame(0x04, B(3, 3, 1), F(25f), F(25f)),
                Frame(0x04, B(0, 0, 0), F(0f)));
            Assert.Equal(new[] { 1, 2, 0, 0 }, got.Select(r => r.SspcCount));
            Assert.Equal(new[] { 3, 3, 3, 0 }, got.Select(r => r.ProgressCount));
            Assert.Equal(new[] { DataEnum.SSPC, DataEnum.SSPC, DataEnum.SSPC, DataEnum.SSPCNULL }, got.Select(r => r.Data.Type));
            Assert.Equal(1, got[0].Data.Group);
            Assert.Equal(15, got[0].Data.Avg);
            Assert.Equal(new double[] { 14, 16 }, got[0].Data.SS);
        }

        [Fact]
        public void BadFramesAreDroppedAndTheNextGoodOneStillArrives()
        {
            byte[] badSum = Frame(0x03, B(1, 0), F(1f, 1f, 1f, 0f));
            // Byte 21 is the checksum of this LEN 22 frame.
            badSum[21]++;
            // Says two readings but its length holds one.
            byte[] badCount = Frame(0x03, B(2, 2), F(1f, 1f, 1f, 0f), F(1f));
            byte[] unknownType = Frame(0x09, B(3, 0), F(1f, 1f, 1f, 0f));
            // Only the last frame is good, and the group 4 check shows that the three before it
            // raised nothing.
            List<Received> got = Parse(1, badSum, badCount, unknownType, Frame(0x03, B(4, 0), F(1f, 1f, 1f, 0f)));
            Assert.Equal(4, got[0].Data.Group);
            Assert.Empty(got[0].Data.SS);
        }

        [Fact]
        public void ValueVerificationRoundsByUnitAndSize()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CMD.ThickUnit = ThicknessEnum.um;
            // 12.25 is below 100 um, so it keeps one decimal; as an exact binary midpoint it
            // rounds away from zero to 12.3, and 150.5 keeps none, giving 151.
            Assert.Equal("12.3", CMD.ValueVerification(12.25));
            Assert.Equal("151", CMD.ValueVerification(150.5));
            CMD.ThickUnit = ThicknessEnum.mil;
            // In mil, 1.125 is below 10 and keeps two decimals (1.13), while 12.25 keeps one.
            Assert.Equal("1.13", CMD.ValueVerification(1.125));
            Assert.Equal("12.3", CMD.ValueVerification(12.25));
        }

        [Fact]
        public void CToXConvertsToFahrenheitOnly()
        {
            // 25 × 9 / 5 + 32 = 77.
            Assert.Equal(77, UnitClass.CToX(25, TempEnum.F));
            Assert.Equal(25, UnitClass.CToX(25, TempEnum.C));
        }
    }
}
