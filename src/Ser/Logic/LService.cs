/*
 * Reads services from the database and keeps enabled services and name/id dropdown items in
 * HttpRuntime.Cache, with an absolute expiry set by the ShortCache app setting in seconds.
 * GetDropDown builds on GetAll, GetDropDown(int?) builds on GetDropDown, and GetName searches the
 * GetAll list, so all of these share the cached data; GetSingle reads the database directly.
 */
using System.Collections.Generic;
using System.Linq;
using Ser.Interfaces;
using Ser.Models;
using MyHelpers = Ser.Models.MyHelpers;
using Ser.Extensions;
using System.Configuration;
using System.Web;

namespace Ser.Logic
{
    public class LService : IService
    {

        DataContext db = new DataContext();

        /// <summary>
        /// Find can return disabled services too, unlike GetAll.
        /// </summary>
        public Service GetSingle(  int id)
        {
            if (id > 0)
            {
                return db.Service.Find(id);
            }
            return null;
        }
        public List<Service> GetAll()
        {
            // Every caller gets the same list instance until the entry expires; disabled services
            // are left out.
            string cacheKey = "ServiceGetAll-1";
            List<Service> model = HttpRuntime.Cache[cacheKey] as List<Service>;
            if (model == null)
            {
              model = db.Service.Where(x=>x.Disabled==false).ToList();

                HttpRuntime.Cache.Insert(cacheKey, model, null,
              System.DateTime.Now.AddSeconds(ConfigurationManager.AppSettings["ShortCache"].StringToInt()),
              System.Web.Caching.Cache.NoSlidingExpiration);
            }

            return model;
        }


        /// <summary>
        /// Cached under its own key with its own expiry, so it may be built from a GetAll list that
        /// is already partly through its lifetime.
        /// </summary>
        public List<MyHelpers.DropDown> GetDropDown()
        {

            string cacheKey = "ServiceDropDown-1";
            List<MyHelpers.DropDown> model = HttpRuntime.Cache[cacheKey] as List<MyHelpers.DropDown>;
            if (model == null)
            {
                List<MyHelpers.DropDown> lstModel = new List<MyHelpers.DropDown>();

                var list = GetAll();
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        lstModel.Add(new MyHelpers.DropDown() { Id = item.ServiceId, Name = item.Name });
                    }

                    model = lstModel;

                    HttpRuntime.Cache.Insert(cacheKey, model, null,
                System.DateTime.Now.AddSeconds(ConfigurationManager.AppSettings["ShortCache"].StringToInt()),
                System.Web.Caching.Cache.NoSlidingExpiration);
                }
            }

            return model;
        }


        /// <summary>
        /// Copies the cached items into a fresh list and sets Selected on every item to the given
        /// id, or to 0 when it is null.
        /// </summary>
        public List<MyHelpers.DropDown> GetDropDown(int? id)
        {
            List<MyHelpers.DropDown> lstModel = new List<MyHelpers.DropDown>();

            var list = GetDropDown();
            if (list != null)
            {
                foreach (var item in list)
                {
                    lstModel.Add(new MyHelpers.DropDown() { Id = item.Id, Name = item.Name, Selected = id != null ? (int)id : 0 });
                }
            }

            return lstModel;
        }

        /// <summary>
        /// Searches only enabled services in the cached list: gives "" for an id of zero or less
        /// and null when no enabled service has that id.
        /// </summary>
        public string GetName(int id)
        {
            if (id > 0)
            {
                var list = GetAll();
                if (list != null)
                {
                    return list.Where(x => x.ServiceId == id).Select(x => x.Name).FirstOrDefault();
                }
            }


            return "";
        }

    }
}
