/*
 * Changes no schema and only records a step and its target model.
 */
using System.Data.Entity.Migrations;

namespace Ordering.Migrations
{
    public partial class EmptyMigration2 : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
