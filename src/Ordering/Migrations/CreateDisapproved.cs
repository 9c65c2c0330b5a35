/*
 * Creates the Disapproved table, where each row is an approval decision tied to an Order through
 * OrderId, and turns Order.ApprovedBy into a text column, and Down undoes both in reverse order.
 */
namespace Ordering.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CreateDisapproved : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Disapproved",
                c => new
                    {
                        DisapprovedId = c.Int(nullable: false, identity: true),
                        OrderId = c.Int(nullable: false),
                        IsApproved = c.Boolean(nullable: false),
                        UserId = c.Int(nullable: false),
                        UserName = c.String(),
                        Comment = c.String(),
                        Date = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DisapprovedId)
                .ForeignKey("dbo.Order", t => t.OrderId)
                .Index(t => t.OrderId);
            
            AlterColumn("dbo.Order", "ApprovedBy", c => c.String());
        }
        
        public override void Down()
        {
            // The foreign key and the index on OrderId are removed before the table they belong to
            // is dropped.
            DropForeignKey("dbo.Disapproved", "OrderId", "dbo.Order");
            DropIndex("dbo.Disapproved", new[] { "OrderId" });
            // Turning ApprovedBy back into an integer fails in the database if any stored value is
            // text that is not a number.
            AlterColumn("dbo.Order", "ApprovedBy", c => c.Int());
            DropTable("dbo.Disapproved");
        }
    }
}
