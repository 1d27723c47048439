using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

// The stand-in reads NBIOBSP_DEVICES and NBIOBSP_FINGER, which are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NBioServicex32.Tests
{
    public class NBioSrvx32Tests : IDisposable
    {
        readonly string finger = Path.GetTempFileName();
        readonly NBioSrvx32 service = new NBioSrvx32();

        public NBioSrvx32Tests()
        {
            File.WriteAllBytes(finger, new byte[] { 1, 2, 3 });
            Environment.SetEnvironmentVariable("NBIOBSP_DEVICES", "4:ReaderA,258:ReaderB");
            Environment.SetEnvironmentVariable("NBIOBSP_FINGER", finger);
        }

        public void Dispose()
        {
            File.Delete(finger);
        }

        [Fact]
        public void CheckDeviceListsTheReaders()
        {
            var devices = service.CheckDevice(0);

            Assert.Equal(2, devices.Count);
            Assert.Equal(4, devices[0].DeviceId);
            Assert.True(devices[0].AllowAutoOn);
            Assert.Equal("ReaderA", devices[0].DeviceDescricption);
            Assert.Equal(2, devices[1].DeviceId);
            Assert.False(devices[1].AllowAutoOn);
            Assert.Equal("ReaderB", devices[1].DeviceDescricption);
        }

        [Fact]
        public void CheckFingerTellsWhetherAFingerIsOnTheReader()
        {
            // Reader 0 becomes 255, which opens while any reader is attached; reader 9 is not
            // attached, so no finger is reported.
            Assert.True(service.CheckFinger(0));
            Assert.False(service.CheckFinger(9));

            File.Delete(finger);
            Assert.False(service.CheckFinger(4));
        }

        [Fact]
        public void ExtractOnlyReturnsTheCapturedFirAsImportGivesIt()
        {
            // Reader 2 opens ReaderB through the low byte of 258; both the capture and
            // FPDataImport encode bytes 1, 2, 3, so the two texts are equal.
            var result = service.ExtractOnly(2);

            Assert.True(result.Result);
            Assert.False(result.Error);
            Assert.Equal(service.FPDataImport(new byte[] { 1, 2, 3 }), result.MatchKey);
            Assert.StartsWith("FIR:", result.MatchKey);
        }

        [Fact]
        public void ExtractOnlyWithNoReaderReportsTheOpenError()
        {
            // With no readers even 255 fails to open, so the method returns before capturing and
            // MatchKey keeps its empty default.
            Environment.SetEnvironmentVariable("NBIOBSP_DEVICES", "");

            var result = service.ExtractOnly(0);

            Assert.True(result.Error);
            Assert.NotEqual(0, result.ErrorCode);
            Assert.NotEqual("", result.ErrorDesc);
            Assert.Equal("", result.MatchKey);
        }

        [Fact]
        public void FPDataImportOfNoBytesGivesNoFir()
        {
            Assert.Equal("", service.FPDataImport(new byte[0]));
        }

        [Fact]
        public void VerifySingleMatchComparesTwoFirs()
        {
            string a = service.FPDataImport(new byte[] { 1 });
            string b = service.FPDataImport(new byte[] { 2 });

            Assert.True(service.VerifySingleMatch(a, a, 5).Result);
            Assert.False(service.VerifySingleMatch(a, b, 5).Result);
            Assert.Equal(0, service.VerifySingleMatch(a, b, 5).ErrorCode);

            var empty = service.VerifySingleMatch("", a, 5);
            Assert.False(empty.Result);
            Assert.Equal(0, empty.ErrorCode);

            var foreign = service.VerifySingleMatch("not a fir", a, 5);
            Assert.False(foreign.Result);
            Assert.NotEqual(0, foreign.ErrorCode);
            Assert.NotEqual("", foreign.ErrorDesc);
        }

        [Fact]
        public void EachClientKeepsItsOwnList()
        {
            string a = service.FPDataImport(new byte[] { 1 });
            string b = service.FPDataImport(new byte[] { 2 });
            // The second append swaps c1/10's FIR b for a in place, which leaves c1/10 (a), c1/11
            // (b) and c2/20 (a).
            service.AppendFPForVerify("c1", "10", b);
            service.AppendFPForVerify("c1", "10", a);
            service.AppendFPForVerify("c1", "11", b);
            service.AppendFPForVerify("c2", "20", a);

            // Only c1/10 holds a among c1's entries, so the count is 1 and MatchKey is 10.
            Assert.Equal("10", service.VerifyMatchUsingFir("c1", a, 5).MatchKey);
            Assert.Equal("20", service.VerifyMatchUsingFir("c2", a, 5).MatchKey);

            // After this removal c1 holds only 11 with b, and clearing c1 later leaves c2's entry
            // untouched.
            service.RemoveFPByID("c1", "10");
            Assert.False(service.VerifyMatchUsingFir("c1", a, 5).Result);
            Assert.True(service.VerifyMatchUsingFir("c1", b, 5).Result);

            service.ClearFPForVerify("c1");
            Assert.False(service.VerifyMatchUsingFir("c1", b, 5).Result);
            Assert.True(service.VerifyMatchUsingFir("c2", a, 5).Result);
        }

        [Fact]
        public void VerifyMatchUsingFirReportsTwoMatches()
        {
            string a = service.FPDataImport(new byte[] { 1 });
            service.AppendFPForVerify("c1", "10", a);
            service.AppendFPForVerify("c1", "11", a);

            // The forward pass finds 10 and the backward pass finds 11, so Result is false and
            // ErrorCode is -100.
            var result = service.VerifyMatchUsingFir("c1", a, 5);

            Assert.False(result.Result);
            Assert.Equal(-100, result.ErrorCode);
            Assert.Contains("Id: 11", result.ErrorDesc);
        }

        [Fact]
        public void VerifyMatchUsingHamsterIdentifiesTheCapturedFinger()
        {
            service.AppendFPForVerify("c1", "7", service.FPDataImport(new byte[] { 1, 2, 3 }));

            var result = service.VerifyMatchUsingHamster("c1", 0, 5);
            Assert.True(result.Result);
            Assert.Equal("7", result.MatchKey);

            // With the finger lifted the capture is empty, which gives no match with Error false;
            // reader 9 then fails to open, which sets Error.
            File.Delete(finger);
            result = service.VerifyMatchUsingHamster("c1", 0, 5);
            Assert.False(result.Result);
            Assert.Equal("", result.MatchKey);
            Assert.False(result.Error);

            result = service.VerifyMatchUsingHamster("c1", 9, 5);
            Assert.False(result.Result);
            Assert.True(result.Error);
            Assert.NotEqual(0, result.ErrorCode);
            Assert.NotEqual("", result.ErrorDesc);
        }

        [Fact]
        public void EnrollFPWithNoEnrollmentServiceAnswersAnError()
        {
            // No enrollment service is started here, so the pipe call throws and EnrollFP returns
            // its default result with Error set.
            var enrolled = service.EnrollFP(0, "", 1, 5, 0);

            Assert.True(enrolled.Error);
            Assert.Equal("", enrolled.TextEncodedFir);
        }

        [Fact]
        public void OneServiceKeepsTheListBetweenCallsOverItsEndpoint()
        {
            // Binding to port 0 lets the system pick a free port, which is released for the host
            // to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "http://localhost:" + port + "/NBioSrvx32";

            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(INBioSrvx32), new BasicHttpBinding(), address);
            host.Open();
            try
            {
                var factory = new ChannelFactory<INBioSrvx32>(new BasicHttpBinding(), address);
                INBioSrvx32 client = factory.CreateChannel();

                Assert.True(client.CheckService());
                string fir = client.FPDataImport(new byte[] { 5, 6 });
                client.AppendFPForVerify("c1", "42", fir);
                // A second channel still finds entry 42, because every call reaches the one hosted
                // instance.
                Assert.Equal("42", factory.CreateChannel().VerifyMatchUsingFir("c1", fir, 5).MatchKey);
                factory.Close();
            }
            finally
            {
                host.Close();
            }
        }
    }
}
