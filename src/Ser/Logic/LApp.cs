/*
 * Reads and writes application settings stored as name/value rows in the App table, grouped by
 * name prefixes such as Company_, MailSetting_ and NotifyTo_Mail. Getters look in
 * HttpRuntime.Cache first. On a miss they query the instance's DataContext and cache the result
 * with an absolute expiry taken from the LongCache app setting. Save methods change rows and call
 * SaveChanges but leave cached entries in place, so readers see new values only after the entry
 * expires. The static wrappers build a fresh LApp on each call for callers that hold no instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

using System.Linq;
using System.Web;
using System.Web.Configuration;
using Microsoft.AspNet.Identity;
using Ser.Extensions;
using Ser.Interfaces;
using Ser.Models;

namespace Ser.Logic
{
    public class LApp : IApp
    {

        /// <summary>
        /// One context per LApp instance, shared by all its instance methods. Each static wrapper
        /// creates a new LApp and therefore a new context.
        /// </summary>
        private DataContext db = new DataContext();

        public List<App> GetCompanyDetails()
        {

            // The key is the same for every request in the app domain, so the cached list is
            // shared globally rather than kept per user.
            string key = "GetCompanyDetails-1";
            var result = HttpRuntime.Cache[key] as List<App>;
            if (result == null)
            {
                // Contains matches anywhere in the name, so any row whose name holds "Company_" is
                // returned, not only names that start with it.
                result = db.App.Where(x => x.Name.Contains("Company_")).ToList();
                // Absolute expiry is now plus the seconds that StringToInt gives for the LongCache
                // setting. TimeSpan.Zero turns off sliding expiry, so reads do not extend the
                // entry.
                HttpRuntime.Cache.Insert(key, result, null,
                   DateTime.Now.AddSeconds(Extensions.MyExtensions.StringToInt(System.Configuration.ConfigurationManager.AppSettings["LongCache"])), TimeSpan.Zero);
            }
            return result;
        }

        /// <summary>
        /// Returns false only for a null or empty list. Otherwise it returns true, even when some
        /// items matched no existing row.
        /// </summary>
        public bool SaveCompanyDetails(List<App> model)
        {
            if (model != null && model.Count > 0)
            {
                foreach (var item in model)
                {
                    // A positive Id means update an existing row. An Id of zero or less is treated
                    // as new, and the item is inserted as given.
                    if (item.Id > 0)
                    {
                        // The row must have this Id and contain the submitted name, otherwise the
                        // item is skipped without error. Only Val is copied; the stored name is
                        // kept.
                        var t = db.App.Where(x => x.Name.Contains(item.Name) && x.Id == item.Id).FirstOrDefault();
                        if (t != null)
                        {
                            t.Val = item.Val;
                            db.Entry(t).State = System.Data.Entity.EntityState.Modified;
                            // Saving per item means items already processed stay committed if a
                            // later SaveChanges throws.
                            db.SaveChanges();
                        }

                    }
                    else
                    {
                        db.App.Add(item);
                        db.SaveChanges();
                    }
                }


                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns only the values of the five listed rows, in the order the cached list holds
        /// them, not the order of the names below.
        /// </summary>
        public static List<string> StaticGetCompanyDetails()
        {

            List<string> result = new List<string>();
            var model = new LApp().GetCompanyDetails();
            if (model != null)
            {
                // Names are compared exactly here, whereas the query that filled the cache used a
                // substring match.
                var list = new List<string> { "Company_Title", "Company_Line1", "Company_Line2", "Company_Line3", "Company_Line4" };
                foreach (var item in model)
                {
                    if (list.Contains(item.Name))
                    {
                        result.Add(item.Val);

                    }
                }
            }
            return result;
        }

        public MailSettingsVM GetMailSettings()
        {

            string key = "GetMailSettings-1";
            var result = HttpRuntime.Cache[key] as MailSettingsVM;
            // If no MailSetting_ rows exist, the method returns null and caches nothing, so the
            // next call queries the database again.
            if (result == null)
            {
                MailSettingsVM vm = new MailSettingsVM();
                var model = db.App.Where(x => x.Name.Contains("MailSetting_")).ToList();
                if (model != null && model.Count > 0)
                {

                    // Each field takes the first row whose name contains its key; a missing key
                    // gives a null string before any conversion. For example, rows
                    // MailSetting_Port = "587" and MailSetting_SSL = "True" reach Port and SSL
                    // through StringToInt and StringToBool.
                    vm.From = model.Where(x => x.Name.Contains("MailSetting_From")).Select(x => x.Val).FirstOrDefault();
                    vm.Host = model.Where(x => x.Name.Contains("MailSetting_Host")).Select(x => x.Val).FirstOrDefault();
                    vm.Port = model.Where(x => x.Name.Contains("MailSetting_Port")).Select(x => x.Val).FirstOrDefault().StringToInt();
                    vm.Username = model.Where(x => x.Name.Contains("MailSetting_Username")).Select(x => x.Val).FirstOrDefault();
                    vm.Password = model.Where(x => x.Name.Contains("MailSetting_Password")).Select(x => x.Val).FirstOrDefault();
                    vm.SSL = model.Where(x => x.Name.Contains("MailSetting_SSL")).Select(x => x.Val).FirstOrDefault().StringToBool();
                    HttpRuntime.Cache.Insert(key, vm, null,
                      DateTime.Now.AddSeconds(Extensions.MyExtensions.StringToInt(System.Configuration.ConfigurationManager.AppSettings["LongCache"])), TimeSpan.Zero);
                    result = vm;
                }
            }
            return result;
        }

        public static MailSettingsVM StaticGetMailSettings()
        {

            return new LApp().GetMailSettings();
        }

        /// <summary>
        /// Replaces the whole MailSetting_ group: it deletes every existing row, then inserts the
        /// six rows built from vm. The deletes are committed before the inserts are saved. Port and
        /// SSL are stored through ToString, so 587 becomes "587" and true becomes "True".
        /// </summary>
        public bool SaveMailSettings(MailSettingsVM vm)
        {
            if (vm != null)
            {
                List<App> newModel = new List<Models.App>()
                {
                new App(){ Name="MailSetting_From",Val=vm.From},
                new App(){ Name="MailSetting_Host",Val=vm.Host},
                new App(){ Name="MailSetting_Port",Val=vm.Port.ToString()},
                new App(){ Name="MailSetting_Username",Val=vm.Username},
                new App(){ Name="MailSetting_Password",Val=vm.Password},
                new App(){ Name="MailSetting_SSL",Val=vm.SSL.ToString()}
                };

                var model = db.App.Where(x => x.Name.Contains("MailSetting_")).ToList();
                if (model != null && model.Count > 0)
                {
                    foreach (var item in model)
                    {
                        db.App.Remove(item);
                    }
                    db.SaveChanges();
                }
                foreach (var item in newModel)
                {
                    db.App.Add(item);
                }
                db.SaveChanges();

                return true;
            }
            else
                return false;
        }

        public string GetNotifyTo()
        {
            string key = "GetNotifyTo-1";
            var result = HttpRuntime.Cache[key] as string;
            if (result == null)
            {
                // Takes the first row whose name contains NotifyTo_Mail, with no ordering. A
                // missing row returns null and caches nothing.
                var row = db.App.Where(x => x.Name.Contains("NotifyTo_Mail")).FirstOrDefault();
                if (row != null)
                {
                    result = row.Val;
                    HttpRuntime.Cache.Insert(key, result, null,
                     DateTime.Now.AddSeconds(Extensions.MyExtensions.StringToInt(System.Configuration.ConfigurationManager.AppSettings["LongCache"])), TimeSpan.Zero);
                }
            }
            return result;
        }
        public bool SaveNotifyTo(string val)
        {
            // Always returns true. Every row whose name contains NotifyTo_Mail is removed, with a
            // save after each removal, and then a single new row holding val is added.
            var exist = db.App.Where(x => x.Name.Contains("NotifyTo_Mail")).ToList();
            if (exist != null && exist.Count > 0)
            {
                foreach (var item in exist)
                {
                    db.App.Remove(item);
                    db.SaveChanges();
                }
            }
            db.App.Add(new App() { Name = "NotifyTo_Mail", Val = val });

            db.SaveChanges();

            return true;
        }

        public static string StaticGetNotifyTo()
        {

            return new LApp().GetNotifyTo();
        }
        public static bool StaticIsUserPartner()
        {
            // A missing or non-numeric user id converts to a value that fails the positive check,
            // so anonymous users get false. Each call creates and disposes its own context.
            int userId = HttpContext.Current.User.Identity.GetUserId().StringToInt();
            if (userId > 0)
            {
                using (var db = new DataContext())
                {
                    // Only the first PartnerUsers row for the user is checked. A PartnerId of zero
                    // or less counts as not a partner.
                    var model = db.PartnerUsers.Where(x => x.UserId == userId).FirstOrDefault();
                    if (model != null && model.PartnerId > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GetMasterMail()
        {
            string key = "GetMasterMail-1";
            var result = HttpRuntime.Cache[key] as string;
            if (result == null)
            {
                var row = db.App.Where(x => x.Name.Contains("Company_MasterMail")).FirstOrDefault();
                if (row != null)
                {
                    // A blank or whitespace value returns null before anything is cached, so such
                    // a row is re-read from the database on every call.
                    if(string.IsNullOrWhiteSpace(row.Val) ){
                        return null;
                    }
                    result = row.Val;
                    HttpRuntime.Cache.Insert(key, result, null,
                     DateTime.Now.AddSeconds(Extensions.MyExtensions.StringToInt(System.Configuration.ConfigurationManager.AppSettings["LongCache"])), TimeSpan.Zero);
                }
            }
            return result;
        }


        public static string StaticGetMasterMail()
        {

            return new LApp().GetMasterMail();
        }
    }
}
