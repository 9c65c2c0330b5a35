/*
 * Reads users from the ASP.NET Identity store through one ApplicationDbContext held per instance.
 * It turns them into dropdown rows or looks up their names by numeric id. The parameterless
 * GetName resolves the signed-in user from HttpContext and delegates to GetName(int).
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Ser.Models;
using Microsoft.AspNet.Identity;
using Ser.Extensions;
using Ser.Interfaces;
using Ser.Models.MyHelpers;

namespace Ser.Logic
{
    public class LIdentity : IIdentity
    {
        private ApplicationDbContext Idb = new ApplicationDbContext();

        /// <summary>
        /// Loads every user into memory, then maps each Id and Name into a DropDown row.
        /// </summary>
        public List<DropDown> GetSystemUsersDropDown()
        {
            var list = Idb.Users.ToList();

            if (list != null)
            {
                List<DropDown> ret = new List<DropDown>();

                foreach (var item in list)
                {
                    DropDown row = new DropDown
                    {
                        Id = item.Id,
                        Name = item.Name
                    };
                    ret.Add(row);
                }
                return ret;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Every row carries the same Selected value, the requested user id. Null, zero or a
        /// negative id gives 0. For example, systemUserId 7 sets Selected = 7 on all rows, while
        /// each row's Id stays its own user id.
        /// </summary>
        public List<DropDown> GetSystemUsersDropDown(int? systemUserId)
        {
            int selected = 0;
            if (systemUserId.HasValue && systemUserId > 0)
            {
                selected = systemUserId.Value;
            }
            var list = Idb.Users.ToList();
            if (list != null)
            {
                List<DropDown> ret = new List<DropDown>();
                foreach (var item in list)
                {
                    DropDown row = new DropDown
                    {
                        Id = item.Id,
                        Name = item.Name,
                        Selected = selected
                    };
                    ret.Add(row);
                }
                return ret;
            }
            else
            {
                return null;
            }
        }

        public string GetUserName(int userId)
        {
            // Find looks up by primary key, checking entities the context already tracks before
            // querying. It yields null when no user has that id.
            var u = Idb.Users.Find(userId);
            if (u != null)
            {
                return u.UserName;
            }
            else
            {
                return null;
            }
        }
        public string GetName(int userId)
        {
            var u = Idb.Users.Find(userId);
            if (u != null)
            {
                return u.Name;

            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns an empty string, not null, for anonymous users or ids that are not positive. It
        /// can still return null through GetName(int) when the id matches no user.
        /// </summary>
        public string GetName()
        {
            var user = HttpContext.Current.User;
            if (user.Identity.IsAuthenticated)
            {

                int userId = user.Identity.GetUserId().StringToInt();
                if (userId > 0)
                {
                    return GetName(userId);
                }
            }
            return "";

        }

    }
}
