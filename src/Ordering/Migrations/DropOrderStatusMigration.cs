/*
 * Removes Order's StatusId link to dbo.Status, and Down restores the column, index and foreign
 * key.
 */
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class DropOrderStatusMigration : DbMigration
    {
        public override void Up()
        {
            // The foreign key and index depend on StatusId, so they go before the column.
            DropForeignKey("dbo.Order", "StatusId", "dbo.Status");
            DropIndex("dbo.Order", new[] { "StatusId" });
            DropColumn("dbo.Order", "StatusId");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Order", "StatusId", c => c.Int(nullable: false));
            CreateIndex("dbo.Order", "StatusId");
            AddForeignKey("dbo.Order", "StatusId", "dbo.Status", "StatusId");
        }
    }
}
