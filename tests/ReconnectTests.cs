using System;
using Xunit;

namespace KSlCareqBD.Tests
{
    public class ReconnectTests : ServerTest
    {
        public ReconnectTests() : base(8604) { }

        [Fact]
        public void AfterADroppedSessionTheLastLoginIsReplayedAndTheCallRetried()
        {
            this.LogInAsAna();
            this.RestartServer();

            object data;
            string error;
            Assert.Equal(0, this.client.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal(new object[] { "ana", "select 1" }, data);

            this.RestartServer();
            int count;
            object parameters = DBNull.Value, owner = "o";
            Assert.Equal("5 records of t with []", this.client.AS_GetRecords("dsp", 5, out count, 0, "t", ref parameters, ref owner));
        }
    }
}
