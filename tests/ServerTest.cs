/*
 * Each test class passes its own port, because xUnit runs test classes in parallel and they would
 * otherwise open the same endpoint. The constructor starts the host before it points the client at
 * it. StopServer aborts the host, and RestartServer opens a new host at the same address, so the
 * client's existing session is gone. Dispose stops the host after each test.
 */
using System;
using System.ServiceModel;
using Xunit;
using CareServer;

namespace KSlCareqBD.Tests
{
    /// <summary>
    /// Hosts the stand-in server on a port of the test class's own and connects a KSlCareq to it.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        private const string Service = "KSlCareqWCF";
        /// <summary>
        /// Tests expect this text at the end of a call's message after the server has dropped the
        /// session.
        /// </summary>
        protected const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly string address;
        private ServiceHost host;
        protected readonly KSlCareq client = new KSlCareq();

        protected ServerTest(int port)
        {
            this.address = "localhost:" + port;
            this.host = CareService.Start(this.address, Service);
            this.client.Set_Appserver(this.address, Service);
        }

        protected int Login(string user, out object data, out string text)
        {
            return this.client.ProgramLogin(new object[] { user }, out data, out text);
        }

        protected void LogInAsAna()
        {
            object data;
            string text;
            Assert.Equal(0, this.Login("ana", out data, out text));
        }

        protected void StopServer()
        {
            // Abort closes the host at once and does not wait for open sessions to end.
            this.host.Abort();
        }

        protected void RestartServer()
        {
            this.StopServer();
            this.host = CareService.Start(this.address, Service);
        }

        public void Dispose()
        {
            this.StopServer();
        }
    }
}
