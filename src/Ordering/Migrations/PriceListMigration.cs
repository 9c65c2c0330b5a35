/*
 * Creates the PriceList table, which links a Partner and a Service with a price, and adds an
 * Invoice text column to Order, and Down removes them in reverse order.
 */
namespace Ordering.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PriceListMigration : DbMigration
    {
        public override void Up()
        {
            // Price is decimal(18,2), holding up to 16 digits before the point and two after, so
            // 1234.5 is stored as 1234.50; Index is the only nullable number, and ServiceId and
            // PartnerId each get their own index.
            CreateTable(
                "dbo.PriceList",
                c => new
                    {
                        PriceListId = c.Int(nullable: false, identity: true),
                        ServiceId = c.Int(nullable: false),
                        PartnerId = c.Int(nullable: false),
                        Price = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Index = c.Int(),
                        IsDelete = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListId)
                .ForeignKey("dbo.Partner", t => t.PartnerId)
                .ForeignKey("dbo.Service", t => t.ServiceId)
                .Index(t => t.ServiceId)
                .Index(t => t.PartnerId);
            
            AddColumn("dbo.Order", "Invoice", c => c.String());
        }
        
        public override void Down()
        {
            // Both foreign keys and their indexes are dropped first, then the Invoice column, and
            // only then is PriceList itself removed.
            DropForeignKey("dbo.PriceList", "ServiceId", "dbo.Service");
            DropForeignKey("dbo.PriceList", "PartnerId", "dbo.Partner");
            DropIndex("dbo.PriceList", new[] { "PartnerId" });
            DropIndex("dbo.PriceList", new[] { "ServiceId" });
            DropColumn("dbo.Order", "Invoice");
            DropTable("dbo.PriceList");
        }
    }
}
