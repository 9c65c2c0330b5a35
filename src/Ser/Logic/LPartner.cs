/*
 * Manages partners and the links between users and partners through one Entity Framework context.
 * Active partners, and the DropDown list built from them, are held in the ASP.NET runtime cache
 * for the number of seconds in the ShortCache app setting, each under its own key so they expire
 * separately. Each link is a PartnerUsers row, which UpdateUserToPartner creates, changes or
 * removes depending on the existing row and the partner id passed.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using Ser.Interfaces;
using Ser.Extensions;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;

namespace Ser.Logic
{
    public class LPartner : IPartner
    {
        DataContext db = new DataContext();
        #region IPartner Members

        /// <summary>
        /// Disabled partners are left out. The cached list itself is returned, so a caller that
        /// changes it changes what every other caller sees until it expires.
        /// </summary>
        public List<Partner> GetAll()
        {
            string cacheKey = "PartnerGetAll-1";
            List<Partner> list = HttpRuntime.Cache[cacheKey] as  List<Partner>;
            if (list == null)
            {
                list = db.Partner.Where(x => x.Disabled == false).ToList();
                HttpRuntime.Cache.Insert(cacheKey, list, null, DateTime.Now.AddSeconds(ConfigurationManager.AppSettings["ShortCache"].StringToInt()), TimeSpan.Zero);
            }
            return list;
        }

        /// <summary>
        /// Built from GetAll but cached under its own key, so it can expire before or after the
        /// partner list it came from.
        /// </summary>
        public List<DropDown> GetDropDown()
        {
            string cacheKey = "PartnerDropDown-1";
            List<DropDown> list = HttpRuntime.Cache[cacheKey] as List<DropDown>;
            if (list == null)
            {
                List<DropDown> result = new List<DropDown>();
                List<Partner> tmp = GetAll();
                if (tmp != null)
                {
                    foreach (Partner p in tmp)
                    {
                        result.Add(new DropDown() { Id = p.PartnerId, Name = p.Name });
                    }
                    list = result;
                    HttpRuntime.Cache.Insert(cacheKey, list, null, DateTime.Now.AddSeconds(ConfigurationManager.AppSettings["ShortCache"].StringToInt()), TimeSpan.Zero);
                }
            }
            return list;
        }

        /// <summary>
        /// Copies each cached entry into a new DropDown, so setting Selected never alters the
        /// shared cached list. A null id gives Selected 0 on every entry.
        /// </summary>
        public List<DropDown> GetDropDown(int? id)
        {
            List<DropDown> result = new List<DropDown>();
            List<DropDown> tmp = GetDropDown();
            if (tmp != null)
            {
                foreach (var t in tmp)
                {
                    result.Add(new DropDown() { Id = t.Id, Name = t.Name, Selected = id.HasValue ? id.Value : 0 });
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the PartnerId of the first link found for the user. It returns null when the
        /// user id is not positive, no link exists or the linked id is not positive.
        /// </summary>
        public int? GetPartnerUserId(int userId)
        {
            if (userId > 0)
            {
                PartnerUsers pu = db.PartnerUsers.Where(x => x.UserId == userId).FirstOrDefault();
                if (pu != null && pu.PartnerId > 0)
                {
                    return pu.PartnerId;
                }
            }
            return null;
        }

        public Partner GetSingle(int id)
        {
            if (id < 1)
                return null;
            else
                return db.Partner.Find(id);
        }
        #endregion

        /// <summary>
        /// Adds a link row without looking for one the user already has; UpdateUserToPartner looks
        /// first and only calls this when no link exists.
        /// </summary>
        public bool AddUserToPartner(int UserId, int PartnerId)
        {
            if (UserId > 0 && PartnerId > 0)
            {
                db.PartnerUsers.Add(new PartnerUsers() { PartnerId = PartnerId, UserId = UserId });
                db.SaveChanges();
                return true;
            } return false;
        }

        /// <summary>
        /// With an existing link, the same partner id returns true without writing, a positive new
        /// id rewrites the row, and null or a non-positive id removes the row; for example, user 5
        /// linked to partner 2 moves to partner 3 when called with 3. Without a link, null returns
        /// true and any other value goes to AddUserToPartner, which returns false for a
        /// non-positive id.
        /// </summary>
        public bool UpdateUserToPartner(int UserId, int? PartnerId)
        {
            if (UserId > 0)
            {
                PartnerUsers pu = db.PartnerUsers.Where(x => x.UserId == UserId).FirstOrDefault();
                if (pu != null)
                {
                    if (pu.PartnerId == PartnerId)
                    {
                        return true;
                    }
                    else
                    {
                        if (PartnerId.HasValue && PartnerId.Value > 0)
                        {
                            pu.PartnerId = PartnerId.Value;
                            db.Entry(pu).State = System.Data.Entity.EntityState.Modified;
                            db.SaveChanges();
                            return true;
                        }
                        else
                        {
                            db.PartnerUsers.Remove(pu);
                            db.SaveChanges();
                            return true;
                        }
                    }
                }
                else
                {
                    if (!PartnerId.HasValue)
                    {
                        return true;
                    }
                    else
                    {
                        return AddUserToPartner(UserId, PartnerId.Value);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does the same lookup as GetPartnerUserId(int) for the signed-in user, whose string id
        /// from ASP.NET Identity is converted with StringToInt. Unauthenticated requests get null.
        /// </summary>
        public int? GetPartnerUserId()
        {
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                int userId = HttpContext.Current.User.Identity.GetUserId().StringToInt();
                PartnerUsers pu = db.PartnerUsers.Where(x => x.UserId == userId).FirstOrDefault();
                if (pu != null && pu.PartnerId > 0)
                {
                    return pu.PartnerId;
                }
            }
            return null;
        }
    }
}
