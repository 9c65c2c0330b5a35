/*
 * Adds a required boolean ShowFinances column to the Partner table, so no row may hold null there,
 * and Down drops the column with its values.
 */
namespace Ordering.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddPartnerShowFinances : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Partner", "ShowFinances", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Partner", "ShowFinances");
        }
    }
}
