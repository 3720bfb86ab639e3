using Xunit;

namespace alriZo.Tests
{
    public class PayloadTests
    {
        [Fact]
        public void DataSetPayloadRoundTrips()
        {
            var ds = new System.Data.DataSet("NewDataSet");
            var t = ds.Tables.Add("Table");
            t.Columns.Add("Nick");
            t.Rows.Add("teacher");
            var back = alriZo.Data.ProcessData.DecompressDataSet(alriZo.Data.ProcessData.CompressDataSet(ds));
            Assert.Equal("teacher", back.Tables[0].Rows[0]["Nick"]);
        }
    }
}
