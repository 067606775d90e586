// Stand-in for Microsoft SQL Server, which does not run on these machines: UseSqlServer hands the
// connection string to SQLite, so settings hold SQLite's ("Data Source=content.db").
namespace Microsoft.EntityFrameworkCore;

public static class SqlServerDbContextOptionsExtensions
{
    public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string? connectionString)
    {
        return optionsBuilder.UseSqlite(connectionString);
    }
}
