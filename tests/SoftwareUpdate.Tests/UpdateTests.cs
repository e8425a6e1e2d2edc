/*
 * xUnit tests for Update and SerializationHelper. Each test writes release lists as XML into its
 * own temporary directory and checks the results. Release builds a SoftwareVerInfo, Xml turns
 * releases into an UpdateManager document, and Write saves text to a fresh file whose path becomes
 * the Update source. One test serves the same XML over a loopback HttpListener instead. Dispose
 * removes the directory after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SoftwareUpdate;
using Xunit;

namespace SoftwareUpdate.Tests
{
    // UpdateAllInfo.AllUpdateInfoList is static: every test that reads releases stays in this one class.
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so this initializer gives every test a
        /// separate directory with a unique name.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            // The recursive delete also removes every file Write created.
            Directory.Delete(dir, true);
        }

        private static SoftwareVerInfo Release(string ver, bool show = true)
        {
            return new SoftwareVerInfo { SoftwareName = "App", SoftwareFullName = "App " + ver, SoftwareVer = ver,
                DownLoadFileUrl = "http://example.invalid/App-" + ver + ".zip", UpdateTime = "2026-12-01", UpdateContent = "tip " + ver, ShowThisUpdate = show };
        }

        private static string Xml(params SoftwareVerInfo[] releases)
        {
            // Field values are concatenated without escaping, so test data must avoid characters
            // like < and &. ShowThisUpdate is written as lowercase true or false.
            return "<UpdateManager>" + string.Concat(releases.Select(r => "<UpdateInfo><Name>" + r.SoftwareName + "</Name><FullName>" + r.SoftwareFullName
                + "</FullName><Ver>" + r.SoftwareVer + "</Ver><DownLoadFileUrl>" + r.DownLoadFileUrl + "</DownLoadFileUrl><UpdateTime>" + r.UpdateTime
                + "</UpdateTime><UpdateTip>" + r.UpdateContent + "</UpdateTip><ShowThisUpdate>" + (r.ShowThisUpdate ? "true" : "false")
                + "</ShowThisUpdate></UpdateInfo>")) + "</UpdateManager>";
        }

        private string Write(string content)
        {
            string path = Path.Combine(dir, Guid.NewGuid() + ".xml");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void CheckLocalFileKeepsNewerShownReleases()
        {
            // Current version 1.2.0 is checked against five releases. 1.3.0 and 1.2.1 are newer
            // and shown, 1.2.5 is newer but hidden, 1.2.0 is equal and 1.1.9 is older, so only two
            // releases should be kept.
            var update = new Update("1.2.0", Write(Xml(Release("1.3.0"), Release("1.2.5", false), Release("1.2.1"), Release("1.2.0"), Release("1.1.9"))));

            Assert.True(update.UpdateCheck());
            // Each kept release's string form is followed by a blank line, in file order. The last
            // content and the last URL come from 1.3.0 alone.
            Assert.Equal(Release("1.3.0") + "\r\n\r\n" + Release("1.2.1") + "\r\n\r\n", update.UpdateAllContent);
            Assert.Equal(Release("1.3.0") + "\r\n\r\n", update.UpdateLastContent);
            Assert.Equal(Release("1.3.0").DownLoadFileUrl, update.UpdateLastDownLoadUrl);
        }

        [Fact]
        public void CheckHttpUrl()
        {
            // Binding to port 0 lets the OS choose a free port. The port is then released so
            // HttpListener can claim it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task.Run(() =>
                {
                    // Serves exactly two requests, one for each check below. Any path other than
                    // /update.xml gets a 404 with no body.
                    for (int i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(Xml(Release("2.0.0")));
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/update.xml" ? 200 : 404;
                        if (context.Response.StatusCode == 200)
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                var update = new Update("1.0.0", prefix + "update.xml");
                Assert.True(update.UpdateCheck());
                Assert.Equal(Release("2.0.0").DownLoadFileUrl, update.UpdateLastDownLoadUrl);
                // A 404 response is expected to count as no update.
                Assert.False(new Update("1.0.0", prefix + "missing.xml").UpdateCheck());
            }
        }

        [Fact]
        public void SaveAndLoadXml()
        {
            string path = Path.Combine(dir, "saved.xml");
            var releases = new List<SoftwareVerInfo> { Release("2.0.0"), Release("1.5.0", false) };
            var info = new UpdateAllInfo { AllUpdateInfoListS = releases };
            // The comparison covers name, URL, visibility and string form, so the round trip must
            // preserve each of them, including the hidden release.
            Func<SoftwareVerInfo, string> fields = r => r.SoftwareName + "|" + r.DownLoadFileUrl + "|" + r.ShowThisUpdate + "|" + r;

            Assert.True(SerializationHelper.SerializeXML(info, path));
            Assert.Equal(releases.Select(fields), SerializationHelper.DeSerializeXML<UpdateAllInfo>(path).AllUpdateInfoListS.Select(fields));
            // Null input is expected to give false, and a missing file is expected to give null.
            Assert.False(SerializationHelper.SerializeXML<UpdateAllInfo>(null, Path.Combine(dir, "null.xml")));
            Assert.Null(SerializationHelper.DeSerializeXML<UpdateAllInfo>(Path.Combine(dir, "no-such-file.xml")));
        }

        /// <summary>
        /// A higher patch counts as newer and a lower one does not. A two-part current version, a
        /// non-numeric part or a blank version all give no update.
        /// </summary>
        [Theory]
        [InlineData("1.2.0", "1.2.1", true)]
        [InlineData("1.2.0", "1.1.9", false)]
        [InlineData("1.2", "1.3.0", false)]
        [InlineData("1.x.0", "1.2.1", false)]
        [InlineData(" ", "1.2.1", false)]
        public void VersionRule(string current, string released, bool newer)
        {
            Assert.Equal(newer, new Update(current, Write(Xml(Release(released)))).UpdateCheck());
        }

        [Fact]
        public void CheckFailsOnBadSource()
        {
            // Baseline: the same XML read from a good file is accepted.
            Assert.True(new Update("1.0.0", Write(Xml(Release("2.0.0")))).UpdateCheck());
            // Failing sources are an empty string, a missing file, non-XML text, and valid
            // releases preceded by a DOCTYPE. Each must return false and leave UpdateAllContent
            // empty.
            foreach (string url in new[] { "", Path.Combine(dir, "no-such-file.xml"), Write("not xml"),
                Write("<!DOCTYPE UpdateManager []>" + Xml(Release("2.0.0"))) })
            {
                var update = new Update("1.0.0", url);
                Assert.False(update.UpdateCheck(), url);
                Assert.Equal("", update.UpdateAllContent);
            }
        }
    }
}
