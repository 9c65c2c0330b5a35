/*
 * Adds nullable StornoBy and StornoReason to dbo.Order and a NOT NULL Disabled flag to dbo.Partner
 * and dbo.Service, and Down drops the same four columns.
 */
using System;
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class AddStornoAndDisabledFieldsMigration : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Order", "StornoBy", c => c.Int());
            AddColumn("dbo.Order", "StornoReason", c => c.String());
            AddColumn("dbo.Partner", "Disabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.Service", "Disabled", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Drops in the reverse order of Up, so each step undoes its counterpart.
            DropColumn("dbo.Service", "Disabled");
            DropColumn("dbo.Partner", "Disabled");
            DropColumn("dbo.Order", "StornoReason");
            DropColumn("dbo.Order", "StornoBy");
        }
    }
}
