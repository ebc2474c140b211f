// Stand-in for the DatabaseFactory class of the Enterprise Library data block: it hands out a
// Database for MariaDB, in place of SQL Server.
namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }
}
