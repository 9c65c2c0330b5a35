namespace Ordering.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class PartnerUsersMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PartnerUsersMigration));

        string IMigrationMetadata.Id
        {
            get { return "201601102320229_14"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        public override void Up()
        {
            CreateTable(
                "dbo.PartnerUsers",
                c => new
                    {
                        PartnerUsersId = c.Int(nullable: false, identity: true),
                        PartnerId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PartnerUsersId)
                .ForeignKey("dbo.Partner", t => t.PartnerId, cascadeDelete: false)
                .Index(t => t.PartnerId);
            
            AddColumn("dbo.Order", "EnteredByPartner", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PartnerUsers", "PartnerId", "dbo.Partner");
            DropIndex("dbo.PartnerUsers", new[] { "PartnerId" });
            DropColumn("dbo.Order", "EnteredByPartner");
            DropTable("dbo.PartnerUsers");
        }
    }
}
