/*
 * Moves FinishedBy, FinishedAt and ForDate from dbo.OrderWhatWasMade onto dbo.Order and adds a
 * text column Special there, while the Designer half supplies the migration Id and target model.
 */
using System;
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class AddOrderFinishFieldsMigration : DbMigration
    {
        public override void Up()
        {
            // Only FinishedBy is nullable, since c.Int() without arguments allows NULL, unlike the
            // two DateTime columns below.
            AddColumn("dbo.Order", "FinishedBy", c => c.Int());
            AddColumn("dbo.Order", "FinishedAt", c => c.DateTime(nullable: false));
            AddColumn("dbo.Order", "ForDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.Order", "Special", c => c.String());
            DropColumn("dbo.OrderWhatWasMade", "FinishedBy");
            DropColumn("dbo.OrderWhatWasMade", "FinishedAt");
            DropColumn("dbo.OrderWhatWasMade", "ForDate");
        }
        
        public override void Down()
        {
            // Restores the old columns on OrderWhatWasMade before dropping the Order ones, undoing
            // Up.
            AddColumn("dbo.OrderWhatWasMade", "ForDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.OrderWhatWasMade", "FinishedAt", c => c.DateTime(nullable: false));
            AddColumn("dbo.OrderWhatWasMade", "FinishedBy", c => c.Int());
            DropColumn("dbo.Order", "Special");
            DropColumn("dbo.Order", "ForDate");
            DropColumn("dbo.Order", "FinishedAt");
            DropColumn("dbo.Order", "FinishedBy");
        }
    }
}
