// Stand-in for Microsoft.AspNet.Identity.Core, .EntityFramework and .Owin (not served here): the
// subset the application calls. Users, roles and their links are stored by EF in the app's database;
// passwords are kept as salted PBKDF2 hashes.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;

namespace Microsoft.AspNet.Identity
{
    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";
    }

    public interface IUser<out TKey>
    {
        TKey Id { get; }
        string UserName { get; set; }
    }

    public interface IRole<out TKey>
    {
        TKey Id { get; }
        string Name { get; set; }
    }

    public class IdentityResult
    {
        public IdentityResult(params string[] errors) { Errors = errors ?? new string[0]; Succeeded = Errors.Count() == 0; }
        public bool Succeeded { get; private set; }
        public IEnumerable<string> Errors { get; private set; }
        public static IdentityResult Success { get { return new IdentityResult(); } }
    }

    public interface IUserStore<TUser, in TKey> : IDisposable where TUser : class, IUser<TKey>
    {
        IQueryable<TUser> Users { get; }
        TUser FindById(TKey userId);
        TUser FindByName(string userName);
        void Create(TUser user);
        void Update(TUser user);
        string GetPasswordHash(TUser user);
        void SetPasswordHash(TUser user, string hash);
        IList<string> GetRoles(TUser user);
        bool AddToRole(TUser user, string roleName);
        void RemoveFromRole(TUser user, string roleName);
    }

    public interface IRoleStore<TRole, in TKey> : IDisposable where TRole : class, IRole<TKey>
    {
        IQueryable<TRole> Roles { get; }
        TRole FindById(TKey roleId);
        TRole FindByName(string roleName);
        void Create(TRole role);
        void Update(TRole role);
    }

    public class PasswordValidator
    {
        public int RequiredLength { get; set; }
        public IdentityResult Validate(string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < RequiredLength)
                return new IdentityResult(string.Format("Passwords must be at least {0} characters.", RequiredLength));
            return IdentityResult.Success;
        }
    }

    public class PasswordHasher
    {
        public string HashPassword(string password)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                return Convert.ToBase64String(kdf.Salt.Concat(kdf.GetBytes(32)).ToArray());
            }
        }

        public bool VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            if (hashedPassword == null || providedPassword == null) return false;
            var bytes = Convert.FromBase64String(hashedPassword);
            using (var kdf = new Rfc2898DeriveBytes(providedPassword, bytes.Take(16).ToArray(), 1000))
            {
                return kdf.GetBytes(32).SequenceEqual(bytes.Skip(16));
            }
        }
    }

    public class UserManager<TUser, TKey> : IDisposable where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        protected IUserStore<TUser, TKey> Store { get; private set; }
        public PasswordValidator PasswordValidator { get; set; }
        public PasswordHasher PasswordHasher { get; set; }

        public UserManager(IUserStore<TUser, TKey> store)
        {
            Store = store;
            PasswordValidator = new PasswordValidator();
            PasswordHasher = new PasswordHasher();
        }

        public IQueryable<TUser> Users { get { return Store.Users; } }

        public Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
                return Task.FromResult(new IdentityResult("Name cannot be null or empty."));
            if (Store.FindByName(user.UserName) != null)
                return Task.FromResult(new IdentityResult(string.Format("Name {0} is already taken.", user.UserName)));
            var valid = PasswordValidator.Validate(password);
            if (!valid.Succeeded) return Task.FromResult(valid);
            Store.SetPasswordHash(user, PasswordHasher.HashPassword(password));
            Store.Create(user);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<IdentityResult> UpdateAsync(TUser user)
        {
            var other = Store.FindByName(user.UserName);
            if (other != null && !other.Id.Equals(user.Id))
                return Task.FromResult(new IdentityResult(string.Format("Name {0} is already taken.", user.UserName)));
            Store.Update(user);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<TUser> FindByIdAsync(TKey userId) { return Task.FromResult(Store.FindById(userId)); }

        /// <summary>The user of that name when the password matches, else null.</summary>
        public Task<TUser> FindAsync(string userName, string password)
        {
            var user = Store.FindByName(userName);
            if (user != null && PasswordHasher.VerifyHashedPassword(Store.GetPasswordHash(user), password))
                return Task.FromResult(user);
            return Task.FromResult<TUser>(null);
        }

        public Task<IList<string>> GetRolesAsync(TKey userId) { return Task.FromResult(Store.GetRoles(Store.FindById(userId))); }

        public Task<IdentityResult> AddToRolesAsync(TKey userId, params string[] roles)
        {
            var user = Store.FindById(userId);
            if (user == null) return Task.FromResult(new IdentityResult("UserId not found."));
            var have = Store.GetRoles(user);
            foreach (var r in roles.Where(r => !have.Contains(r)))
            {
                if (!Store.AddToRole(user, r)) return Task.FromResult(new IdentityResult(string.Format("Role {0} does not exist.", r)));
            }
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<IdentityResult> RemoveFromRolesAsync(TKey userId, params string[] roles)
        {
            var user = Store.FindById(userId);
            if (user == null) return Task.FromResult(new IdentityResult("UserId not found."));
            foreach (var r in roles) Store.RemoveFromRole(user, r);
            return Task.FromResult(IdentityResult.Success);
        }

        /// <summary>The claims identity of a user: id, name, identity provider and one claim per role.</summary>
        public Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            var id = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
            id.AddClaim(new Claim(ClaimTypes.NameIdentifier, Convert.ToString(user.Id)));
            id.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
            id.AddClaim(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider", "ASP.NET Identity"));
            foreach (var r in Store.GetRoles(user)) id.AddClaim(new Claim(ClaimTypes.Role, r));
            return Task.FromResult(id);
        }

        public void Dispose() { Store.Dispose(); }
    }

    public class RoleManager<TRole, TKey> : IDisposable where TRole : class, IRole<TKey> where TKey : IEquatable<TKey>
    {
        protected IRoleStore<TRole, TKey> Store { get; private set; }
        public RoleManager(IRoleStore<TRole, TKey> store) { Store = store; }

        public IQueryable<TRole> Roles { get { return Store.Roles; } }

        public Task<IdentityResult> CreateAsync(TRole role)
        {
            if (string.IsNullOrWhiteSpace(role.Name)) return Task.FromResult(new IdentityResult("Name cannot be null or empty."));
            if (Store.FindByName(role.Name) != null) return Task.FromResult(new IdentityResult(string.Format("Name {0} is already taken.", role.Name)));
            Store.Create(role);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<IdentityResult> UpdateAsync(TRole role)
        {
            var other = Store.FindByName(role.Name);
            if (other != null && !other.Id.Equals(role.Id)) return Task.FromResult(new IdentityResult(string.Format("Name {0} is already taken.", role.Name)));
            Store.Update(role);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<TRole> FindByIdAsync(TKey roleId) { return Task.FromResult(Store.FindById(roleId)); }

        public void Dispose() { Store.Dispose(); }
    }

    public static class IdentityExtensions
    {
        /// <summary>The user id claim of a signed-in identity, or null.</summary>
        public static string GetUserId(this System.Security.Principal.IIdentity identity)
        {
            var ci = identity as ClaimsIdentity;
            var claim = ci == null ? null : ci.FindFirst(ClaimTypes.NameIdentifier);
            return claim == null ? null : claim.Value;
        }
    }
}

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserRole<TKey>
    {
        public virtual TKey UserId { get; set; }
        public virtual TKey RoleId { get; set; }
    }

    public class IdentityUser<TKey, TUserRole> : IUser<TKey> where TUserRole : IdentityUserRole<TKey>
    {
        public IdentityUser() { Roles = new List<TUserRole>(); }
        public virtual TKey Id { get; set; }
        public virtual string UserName { get; set; }
        public virtual string Email { get; set; }
        public virtual bool EmailConfirmed { get; set; }
        public virtual string PasswordHash { get; set; }
        public virtual string SecurityStamp { get; set; }
        public virtual string PhoneNumber { get; set; }
        public virtual bool PhoneNumberConfirmed { get; set; }
        public virtual bool TwoFactorEnabled { get; set; }
        public virtual DateTime? LockoutEndDateUtc { get; set; }
        public virtual bool LockoutEnabled { get; set; }
        public virtual int AccessFailedCount { get; set; }
        public virtual ICollection<TUserRole> Roles { get; private set; }
    }

    public class IdentityRole<TKey, TUserRole> : IRole<TKey> where TUserRole : IdentityUserRole<TKey>
    {
        public IdentityRole() { Users = new List<TUserRole>(); }
        public TKey Id { get; set; }
        public string Name { get; set; }
        public virtual ICollection<TUserRole> Users { get; private set; }
    }

    public class IdentityDbContext<TUser, TRole, TKey, TUserRole> : DbContext
        where TUser : IdentityUser<TKey, TUserRole> where TRole : IdentityRole<TKey, TUserRole> where TUserRole : IdentityUserRole<TKey>
    {
        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString) { }
        public virtual IDbSet<TUser> Users { get; set; }
        public virtual IDbSet<TRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var user = modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            user.HasMany(u => u.Roles).WithRequired().HasForeignKey(ur => ur.UserId);
            user.Property(u => u.UserName).IsRequired();
            modelBuilder.Entity<TUserRole>().HasKey(r => new { r.UserId, r.RoleId }).ToTable("AspNetUserRoles");
            var role = modelBuilder.Entity<TRole>().ToTable("AspNetRoles");
            role.Property(r => r.Name).IsRequired();
            role.HasMany(r => r.Users).WithRequired().HasForeignKey(ur => ur.RoleId);
        }
    }

    public class UserStore<TUser, TRole, TKey, TUserRole> : IUserStore<TUser, TKey>
        where TUser : IdentityUser<TKey, TUserRole> where TRole : IdentityRole<TKey, TUserRole>
        where TUserRole : IdentityUserRole<TKey>, new() where TKey : IEquatable<TKey>
    {
        public UserStore(DbContext context) { Context = context; }
        public DbContext Context { get; private set; }
        public IQueryable<TUser> Users { get { return Context.Set<TUser>(); } }
        public TUser FindById(TKey userId) { return Context.Set<TUser>().Find(userId); }
        public TUser FindByName(string userName) { return Context.Set<TUser>().FirstOrDefault(u => u.UserName.ToUpper() == userName.ToUpper()); }
        public void Create(TUser user) { Context.Set<TUser>().Add(user); Context.SaveChanges(); }
        public void Update(TUser user) { Context.Entry(user).State = EntityState.Modified; Context.SaveChanges(); }
        public string GetPasswordHash(TUser user) { return user.PasswordHash; }
        public void SetPasswordHash(TUser user, string hash) { user.PasswordHash = hash; }

        public IList<string> GetRoles(TUser user)
        {
            var ids = Context.Set<TUserRole>().AsEnumerable().Where(ur => ur.UserId.Equals(user.Id)).Select(ur => ur.RoleId).ToList();
            return Context.Set<TRole>().AsEnumerable().Where(r => ids.Contains(r.Id)).Select(r => r.Name).ToList();
        }

        public bool AddToRole(TUser user, string roleName)
        {
            var role = Context.Set<TRole>().FirstOrDefault(r => r.Name == roleName);
            if (role == null) return false;
            Context.Set<TUserRole>().Add(new TUserRole { UserId = user.Id, RoleId = role.Id });
            Context.SaveChanges();
            return true;
        }

        public void RemoveFromRole(TUser user, string roleName)
        {
            var role = Context.Set<TRole>().FirstOrDefault(r => r.Name == roleName);
            if (role == null) return;
            var link = Context.Set<TUserRole>().AsEnumerable().FirstOrDefault(ur => ur.UserId.Equals(user.Id) && ur.RoleId.Equals(role.Id));
            if (link == null) return;
            Context.Set<TUserRole>().Remove(link);
            Context.SaveChanges();
        }

        public void Dispose() { }
    }

    public class RoleStore<TRole, TKey, TUserRole> : IRoleStore<TRole, TKey>
        where TRole : IdentityRole<TKey, TUserRole> where TUserRole : IdentityUserRole<TKey> where TKey : IEquatable<TKey>
    {
        public RoleStore(DbContext context) { Context = context; }
        public DbContext Context { get; private set; }
        public IQueryable<TRole> Roles { get { return Context.Set<TRole>(); } }
        public TRole FindById(TKey roleId) { return Context.Set<TRole>().Find(roleId); }
        public TRole FindByName(string roleName) { return Context.Set<TRole>().FirstOrDefault(r => r.Name.ToUpper() == roleName.ToUpper()); }
        public void Create(TRole role) { Context.Set<TRole>().Add(role); Context.SaveChanges(); }
        public void Update(TRole role) { Context.Entry(role).State = EntityState.Modified; Context.SaveChanges(); }
        public void Dispose() { }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public class IdentityFactoryOptions<T> where T : IDisposable { }

    public static class OwinContextExtensions
    {
        public static T Get<T>(this IOwinContext context) { return context.Get<T>(typeof(T).AssemblyQualifiedName); }
        public static IOwinContext Set<T>(this IOwinContext context, T value) { return context.Set(typeof(T).AssemblyQualifiedName, value); }
        public static TManager GetUserManager<TManager>(this IOwinContext context) { return context.Get<TManager>(); }
    }
}

namespace Owin
{
    public static class AppBuilderExtensions
    {
        /// <summary>Registers a factory that makes one T for each request's OwinContext.</summary>
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback) where T : class, IDisposable
        {
            ((Microsoft.Owin.Host.SystemWeb.AppBuilder)app).PerContext.Add(ctx => ctx.Set(createCallback(new IdentityFactoryOptions<T>(), ctx)));
            return app;
        }

        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<T> createCallback) where T : class, IDisposable
        {
            return app.CreatePerOwinContext<T>((o, c) => createCallback());
        }
    }
}
