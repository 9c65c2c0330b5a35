/*
 * Makes Partner's FriendlyName and PersonName nullable strings, and Down makes them required
 * again.
 */
using System;
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class AlterPartnerNamesMigration : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Partner", "FriendlyName", c => c.String());
            AlterColumn("dbo.Partner", "PersonName", c => c.String());
        }
        
        public override void Down()
        {
            // Restoring NOT NULL fails if any Partner row holds a null in these columns by then.
            AlterColumn("dbo.Partner", "PersonName", c => c.String(nullable: false));
            AlterColumn("dbo.Partner", "FriendlyName", c => c.String(nullable: false));
        }
    }
}
