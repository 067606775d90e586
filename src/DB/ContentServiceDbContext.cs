using GALREVAN.ContentService.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ContentService.DB;

public class ContentServiceDbContext : DbContext
{
    public ContentServiceDbContext(DbContextOptions<ContentServiceDbContext> options) : base(options)
    {
    }

    public DbSet<ArticleObjectRelation> ArticleObjectRelations { get; set; }

    public DbSet<ArticleEntity> Articles { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // A relation is one article in one category of one application.
        modelBuilder.Entity<ArticleObjectRelation>()
            .HasKey(x => new { x.ApplicationId, x.ArticleId, x.CategoryId });
    }
}
