/*
 * Checks the provider calls on port 8602. The constructor logs in, and xUnit makes a new instance
 * for each test, so every test starts on its own logged-in session with an empty list of provider
 * names.
 */
using System;
using Xunit;

namespace KSlCareqBD.Tests
{
    public class ProviderTests : ServerTest
    {
        public ProviderTests() : base(8602)
        {
            this.LogInAsAna();
        }

        [Fact]
        public void DBNullInputIsSentAsOneEmptyItem()
        {
            int count;
            object parameters = DBNull.Value, owner = "o";
            // DBNull params is expected to reach the server as one empty item, which joins to
            // "[]". owner comes back as "dsp:o" because the server puts the provider's name in
            // front of it.
            Assert.Equal("10 records of t with []", this.client.AS_GetRecords("dsp", 10, out count, 0, "t", ref parameters, ref owner));
            Assert.Equal(10, count);
            Assert.Equal("", parameters);
            Assert.Equal("dsp:o", owner);
            Assert.Equal("dsp got 1 items []", this.client.AS_DataRequest("dsp", DBNull.Value));
            Assert.Equal("dsp got 2 items [a,b]", this.client.AS_DataRequest("dsp", new object[] { "a", "b" }));
        }

        [Fact]
        public void ApplyUpdatesGivesDBNullWhenTheServerFindsNoErrors()
        {
            int errors;
            object owner = "o";
            // The server returns null when there are no errors, and the caller is expected to see
            // DBNull.Value.
            Assert.Equal(DBNull.Value, this.client.AS_ApplyUpdates("dsp", "delta", 3, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("dsp:o", owner);
            Assert.Equal("Nothing to apply to dsp", this.client.AS_ApplyUpdates("dsp", "", 3, out errors, ref owner));
            Assert.Equal(1, errors);
        }

        [Fact]
        public void EachOtherCallBringsBackItsAnswerAndRefValues()
        {
            object owner = "o";
            Assert.Equal("Params of dsp", this.client.AS_GetParams("dsp", ref owner));
            Assert.Equal("dsp:o", owner);
            // owner is reset so that the next check again expects "dsp:o" and not "dsp:dsp:o".
            owner = "o";
            Assert.Equal("Row r1 of type 2", this.client.AS_RowRequest("dsp", "r1", 2, ref owner));
            Assert.Equal("dsp:o", owner);
            object parameters = "p";
            this.client.AS_Execute("cds", "update", ref parameters, ref owner);
            Assert.Equal("Executed update with p", parameters);
            // Names are listed in the order this session first used them: dsp, then cds.
            Assert.Equal("dsp,cds", this.client.AS_GetProviderNames());
        }
    }
}
