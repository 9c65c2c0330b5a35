using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace Ser.Models
{
    /// <summary>
    /// The application's EF context; tables are named in the singular as in the Ordering migrations.
    /// The schema comes from App_Data/Schema.sql, so no initializer runs.
    /// </summary>
    public class DataContext : DbContext
    {
        static DataContext()
        {
            Database.SetInitializer<DataContext>(null);
        }

        public DataContext() : base("DefaultConnection")
        {
        }

        public DbSet<App> App { get; set; }
        public DbSet<Order> Order { get; set; }
        public DbSet<Partner> Partner { get; set; }
        public DbSet<Service> Service { get; set; }
        public DbSet<PriceList> PriceList { get; set; }
        public DbSet<Disapproved> Disapproved { get; set; }
        public DbSet<OrderWhatWasMade> OrderWhatWasMade { get; set; }
        public DbSet<OrderMaterial> OrderMaterial { get; set; }
        public DbSet<PartnerUsers> PartnerUsers { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
