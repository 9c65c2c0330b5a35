/*
 * Creates dbo.OrderMaterial, one row per material code and quantity tied to an order through
 * OrderId, and Down removes it again.
 */
using System;
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class CreateOrderMaterialMigration : DbMigration
    {
        public override void Up()
        {
            // With identity: true the database assigns OrderMaterialId, and the index on OrderId
            // backs the foreign key to dbo.Order.
            CreateTable(
                "dbo.OrderMaterial",
                c => new
                    {
                        OrderMaterialId = c.Int(nullable: false, identity: true),
                        OrderId = c.Int(nullable: false),
                        Code = c.String(nullable: false),
                        Quantity = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.OrderMaterialId)
                .ForeignKey("dbo.Order", t => t.OrderId)
                .Index(t => t.OrderId);
            
        }
        
        public override void Down()
        {
            // Undoes Up in reverse order: constraint, then index, then table.
            DropForeignKey("dbo.OrderMaterial", "OrderId", "dbo.Order");
            DropIndex("dbo.OrderMaterial", new[] { "OrderId" });
            DropTable("dbo.OrderMaterial");
        }
    }
}
