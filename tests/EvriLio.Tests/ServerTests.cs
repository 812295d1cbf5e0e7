/*
 * Runs LicenseInspector and VersionChecker against a StandInServer, then stops the server to check
 * what each client returns when nothing answers. TestProduct gives both clients fixed product
 * details to send with their requests.
 */
using System.Diagnostics;
using EvriLioServer;
using Seal.General;
using Sealed;
using Xunit;

namespace EvriLio.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// Fixed keys and nickname, no file version info and settings version 1.
        /// </summary>
        class TestProduct : ProductDetail
        {
            protected override string getOemKey() => "OEM";
            protected override string getProductKey() => "PRODUCT";
            protected override FileVersionInfo getFileVersionInfo() => null;
            protected override string getProductNickname() => "Test Product";
            public override int getSettingsVersion() => 1;
        }

        [Fact]
        public void LicenseCheck_IsRefused_AndStaysUnlicensed()
        {
            // Port 0 lets the server pick a free port; the version string is the latest version
            // the server reports.
            var server = StandInServer.Start(0, "1.0.0.0");
            try
            {
                // The server refuses this code, so the result stays unlicensed and carries the
                // refusal as Message.
                LicenseInfo info = new LicenseInspector(new TestProduct(), server.Url).Check("ABCD-EFGH-1234");
                Assert.False(info.Enabled);
                Assert.Equal(ELicenseType.UNLICENSED, info.RunType);
                Assert.Equal("The activation code is not accepted.", info.Message);
            }
            finally
            {
                server.Stop();
            }

            // Without a code no request is made: a request to the stopped server would leave its error as Message.
            LicenseInfo none = new LicenseInspector(new TestProduct(), server.Url).Check(null);
            Assert.False(none.Enabled);
            Assert.Equal(ELicenseType.UNLICENSED, none.RunType);
            Assert.Null(none.Message);
        }

        [Fact]
        public void VersionCheck_ComparesWithLatest_AndErrorsWhenServerIsDown()
        {
            var server = StandInServer.Start(0, "1.2.3.4");
            try
            {
                Assert.Equal(EVersionCompareResult.NEED_UPDATE, VersionChecker.Compare(server.Url, new TestProduct(), "1.2.2.9"));
                Assert.Equal(EVersionCompareResult.NONEED_UPDATE, VersionChecker.Compare(server.Url, new TestProduct(), "1.2.3.4"));
            }
            finally
            {
                server.Stop();
            }
            // Once the server is stopped, Compare returns ERROR instead of throwing.
            Assert.Equal(EVersionCompareResult.ERROR, VersionChecker.Compare(server.Url, new TestProduct(), "1.2.3.4"));
        }
    }
}
