namespace Ordering.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using Ser.Models;

    internal sealed class Configuration : DbMigrationsConfiguration<Ser.Models.DataContext>
    {
        public Configuration()
        {
            // Schema changes are applied only through explicit migration classes, so a model
            // change without a matching migration will not reach the database.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(Ser.Models.DataContext context)
        {
            //  This method will be called after migrating to the latest version.

            //  You can use the DbSet<T>.AddOrUpdate() helper extension method 
            //  to avoid creating duplicate seed data.
        }
    }
}
