using System.IO;
using System.ServiceModel;
using System.Text;
using App.Config;
using CTPUI.ServiceReference1;
using Xunit;

namespace CTPUI.Tests
{
    public class BuildJoinTests
    {
        [Fact]
        public void LastLinesReadersSplitTheTailOfAFile()
        {
            string path = Path.GetTempFileName();
            // Three rows are written; the readers below must return the tail of the file.
            File.WriteAllText(path, "20161017,90000,1\r\n20161017,90100,2\r\n20161017,90200,3\r\n", Encoding.GetEncoding("gb2312"));
            string[][] rows = FileUtil.ReadLastLines(path, 2, ',');
            Assert.Equal(2, rows.Length);
            Assert.Equal(new[] { "20161017", "90200", "3" }, rows[1]);
            Assert.Equal(new[] { "20161017,90200,3" }, FileUtil.ReadFileEntries(path, 1));
            File.WriteAllText(path, string.Empty); // a bar file that exists but is empty gets the row
            FileUtil.ReplaceLastLines(path, "20161017,90300,4", 1);
            Assert.Equal("20161017,90300,4\r\n", File.ReadAllText(path));
            File.Delete(path);
            // Once the file is gone, both readers return empty rather than throw.
            Assert.Empty(FileUtil.ReadFileEntries(path, 1));
            Assert.Empty(FileUtil.ReadLastLines(path, 600, ','));
        }

        [Fact]
        public void GeneratedClientBuildsOnTheServiceContract()
        {
            // Nothing listens on port 9; the test reads only contract metadata and never calls the
            // service.
            var client = new WebFunctionsSoapClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:9/WebFunctions.asmx"));
            Assert.Equal("http://tempuri.org/", client.Endpoint.Contract.Namespace);
            Assert.NotNull(client.Endpoint.Contract.Operations.Find("getCSV"));
            Assert.NotNull(client.Endpoint.Contract.Operations.Find("setText"));
        }
    }
}
