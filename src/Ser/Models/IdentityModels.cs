using Microsoft.AspNet.Identity.EntityFramework;

namespace Ser.Models
{
    public class CustomUserRole : IdentityUserRole<int> { }

    public class ApplicationUser : IdentityUser<int, CustomUserRole>
    {
        public string Name { get; set; }
        public string Contact { get; set; }
    }

    public class ApplicationRole : IdentityRole<int, CustomUserRole>
    {
        public ApplicationRole() { }
        public ApplicationRole(string name) { Name = name; }
    }

    public class ApplicationDbContext : IdentityDbContext<ApplicationUser, ApplicationRole, int, CustomUserRole>
    {
        static ApplicationDbContext()
        {
            System.Data.Entity.Database.SetInitializer<ApplicationDbContext>(null);
        }

        public ApplicationDbContext() : base("DefaultConnection")
        {
        }

        public static ApplicationDbContext Create()
        {
            return new ApplicationDbContext();
        }
    }
}
