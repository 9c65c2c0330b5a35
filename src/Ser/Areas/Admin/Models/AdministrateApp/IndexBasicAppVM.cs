/*
 * Model of the settings summary page: stored company rows, mail settings and the notify-to
 * address.
 */
using Ser.Models;
using System.Collections.Generic;

namespace Ser.Areas.Admin.Models.AdministrateApp
{
    public class IndexBasicAppVM
    {
        public List<App> CompanyDetails { get; set; }

        public MailSettingsVM MailSettings { get; set; }

        public string NotifyToMail { get; set; }
    }
}
