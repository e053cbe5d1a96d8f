using System;
using System.Runtime.InteropServices;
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

            int count;
            object parameters = DBNull.Value, owner = "o";
            Assert.Equal("5 records of t with []", this.client.AS_GetRecords("dsp", 5, out count, 0, "t", ref parameters, ref owner));
        }

        /// <summary>
        /// Under Mono the first call on a dropped session ends in a TimeoutException, which could
        /// also come after the server had run it: updates and SQL reconnect but are not sent again.
        /// </summary>
        [Fact]
        public void AnUpdateOrStatementThatTimedOutIsNotSentAgain()
        {
            this.LogInAsAna();
            this.RestartServer();
            object data;
            string error;
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.client.EjecutarSQL(new object[] { "select 1" }, out data, out error)).Message);
            Assert.Equal(0, this.client.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal(new object[] { "ana", "select 1" }, data);

            this.RestartServer();
            int errors;
            object owner = "o";
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.client.AS_ApplyUpdates("dsp", "d", 0, out errors, ref owner)).Message);
            Assert.Equal(DBNull.Value, this.client.AS_ApplyUpdates("dsp", "d", 0, out errors, ref owner));
        }
    }
}
