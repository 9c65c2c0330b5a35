/*
 * Contract for application-wide settings: reading and saving company details, mail settings and
 * the notification recipient, and reading the master mail address.
 */
using Ser.Models;
using System.Collections.Generic;

namespace Ser.Interfaces
{
    public interface IApp
    {
        List<App> GetCompanyDetails();
        bool SaveCompanyDetails(List<App> model);
        MailSettingsVM GetMailSettings();
        bool SaveMailSettings(MailSettingsVM vm);
        string GetNotifyTo();
        bool SaveNotifyTo(string val);
        string GetMasterMail();
    }
}
