namespace Ordering.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddPartnerShowFinances : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddPartnerShowFinances));
        
        string IMigrationMetadata.Id
        {
            get { return "201601051559448_10"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
