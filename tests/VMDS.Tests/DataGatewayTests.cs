using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Transactions;
using VMDS.Business.Entities;
using VMDS.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VMDS.Tests
{
    /// <summary>
    /// SqlDataGateway on a fresh SQLite database made from the shipped DDL script (Model.sql).
    /// </summary>
    public class DataGatewayTests
    {
        private readonly SqlDataGateway gw;

        public DataGatewayTests()
        {
            // Mono's WCF leaves an ambient transaction on a thread that called a service (the hosts'
            // tests); the connections below would enlist in it and lock the database.
            Transaction.Current = null;
            File.Delete("vmds_test.db");
            using (var c = new SQLiteConnection("data source=vmds_test.db"))
            {
                c.Open();
                new SQLiteCommand(File.ReadAllText("Model.sql"), c).ExecuteNonQuery();
            }
            gw = new SqlDataGateway();
        }

        [Fact]
        public void ClientPcWithoutIpIsStoredWithEmptyIp()
        {
            gw.AddClientPC(new ClientPC { Name = "LAB-01" });
            ClientPC pc = new SqlDataGateway().GetClientPCs().Single();
            Assert.Equal("", pc.IP);

            gw.UpdateClientPC(new ClientPC { Id = pc.Id, Name = "LAB-02", IP = "10.0.0.2" });
            Assert.Equal("10.0.0.2", new SqlDataGateway().GetClientPC(pc.Id).IP);
            gw.DeleteClientPC(pc);
            Assert.Empty(new SqlDataGateway().GetClientPCs());
        }
    }
}
