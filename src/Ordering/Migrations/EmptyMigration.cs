/*
 * Changes no schema, because Up and Down are both empty, so applying it only records the
 * migration.
 */
namespace Ordering.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class EmptyMigration : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
