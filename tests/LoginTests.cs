/*
 * Checks ProgramLogin's three outcomes on port 8601: an accepted user, a refused empty user, and a
 * connection the server dropped.
 */
using Xunit;

namespace KSlCareqBD.Tests
{
    public class LoginTests : ServerTest
    {
        public LoginTests() : base(8601) { }

        [Fact]
        public void AcceptedLoginBringsBackTheServersData()
        {
            object data;
            string text;
            Assert.Equal(0, this.Login("ana", out data, out text));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal("", text);
        }

        [Fact]
        public void RefusedLoginGivesOneAndTheServersText()
        {
            object data;
            string text;
            Assert.Equal(1, this.Login("", out data, out text));
            Assert.Equal("No user was given", text);
        }

        [Fact]
        public void DroppedConnectionGivesZeroAndTheTransportsText()
        {
            this.LogInAsAna();
            this.StopServer();
            object data;
            string text;
            // A dropped connection also gives 0, so 0 alone does not mean the login was accepted.
            // It gives the integer 0 as data and a non-empty text.
            Assert.Equal(0, this.Login("ana", out data, out text));
            Assert.Equal(0, data);
            Assert.False(string.IsNullOrEmpty(text));
        }
    }
}
