using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlCareqBD.Tests
{
    public class CallTests : ServerTest
    {
        public CallTests() : base(8603) { }

        [Fact]
        public void EachCallBringsBackWhatTheServerMadeOfItsInput()
        {
            // The login comes first because the server refuses most calls on a session that has
            // not logged in.
            this.LogInAsAna();
            object data;
            // DBNull.Value is expected to reach the server as one empty string. Generic echoes it
            // back and counts one item.
            Assert.Equal(1, this.client.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
            // The server runs in this same process, so its date can only differ from the local
            // clock by how long the call takes.
            Assert.InRange(this.client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            this.client.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "ana", out data);
            Assert.Equal(new object[] { "A/ana/P1.exe -x", "A/ana/P2.exe -x" }, data);
            Assert.Equal(2, this.client.GenerarRMT(new object[] { "2026", "12" }));
            this.client.AsignaEmpresa(new object[] { "E1" });
            this.client.ActualizarSalidas("P1");
            string error;
            // EjecutarSQL counts the items after the SQL text: two items give 1.
            Assert.Equal(1, this.client.EjecutarSQL(new object[] { "select @p", 7 }, out data, out error));
            Assert.Equal(new object[] { "ana", "select @p" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void ServerFaultsReachTheCallerAsCOMExceptionsWithTheServersText()
        {
            Assert.Equal("The session has not logged in", Assert.Throws<COMException>(() => this.client.AS_GetProviderNames()).Message);
            this.LogInAsAna();
            Assert.Equal("Missing company", Assert.Throws<COMException>(() => this.client.AsignaEmpresa(new object[] { "" })).Message);
            Assert.Equal("Missing program code", Assert.Throws<COMException>(() => this.client.ActualizarSalidas("")).Message);
            object data;
            string error;
            Assert.Equal("Missing SQL text", Assert.Throws<COMException>(() => this.client.EjecutarSQL(new object[] { "" }, out data, out error)).Message);
        }

        [Fact]
        public void OtherFailuresAreWordedWithTheirTypeName()
        {
            this.LogInAsAna();
            // The expected message is the type name followed by two spaces.
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => this.client.GenerarRMT("x")).Message);
            this.StopServer();
            object data;
            // The host was aborted, so this call expects the inactivity text, not the transport's
            // own message.
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.client.Generic(DBNull.Value, out data)).Message);
        }

        [Fact]
        public void AfterDisposeACallFails()
        {
            this.LogInAsAna();
            this.client.Dispose();
            object data;
            Assert.Throws<COMException>(() => this.client.Generic(DBNull.Value, out data));
        }
    }
}
