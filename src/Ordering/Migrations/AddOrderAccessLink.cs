/*
 * Adds a nullable text column named AccessLink to the Order table, and Down drops it again to
 * revert the change.
 */
namespace Ordering.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddOrderAccessLink : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Order", "AccessLink", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Order", "AccessLink");
        }
    }
}
