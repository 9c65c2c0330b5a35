/*
 * Adds a nullable text column named Adress to the Partner table, and Down removes the column along
 * with any data it holds.
 */
namespace Ordering.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddPartnerAddress : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Partner", "Adress", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Partner", "Adress");
        }
    }
}
