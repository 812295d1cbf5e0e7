/*
 * Startup writes EvriLio.external and EvriLio.internal into AppDataPath, and an unlicensed host
 * reports its license as not enabled. A mail created afterwards gets an accessor that reads its
 * subject.
 */
using System.IO;
using Xunit;

namespace EvriLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void Startup_WritesTheSettings_AndANewInspectorGetsItsAccessor()
        {
            using (var host = new AddinHost())
            {
                Assert.True(File.Exists(Path.Combine(host.Logic.AppDataPath, "EvriLio.external")));
                Assert.True(File.Exists(Path.Combine(host.Logic.AppDataPath, "EvriLio.internal")));
                Assert.False(host.Logic.CheckLicense().Enabled);

                var mail = host.NewMail("Hello");
                Assert.Equal("Hello", host.AccessorOf(mail).Subject);
            }
        }
    }
}
