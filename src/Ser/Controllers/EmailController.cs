using System;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using Ser.Logic;
using Ser.Models;

namespace Ser.Controllers
{
    /// <summary>
    /// Sends the application's mails through SMTP with the mail settings stored in App. Each method
    /// answers false when the mail could not be sent (no settings, no address, no order, SMTP error).
    /// </summary>
    public class EmailController : Controller
    {
        public static bool Test(string to)
        {
            return Send(to, "Test", "This is a test mail of the work-order application.");
        }

        /// <summary>
        /// Tells the NotifyTo address that a partner entered a new order.
        /// </summary>
        public static bool NewOrderNotifier(int orderId)
        {
            Order order = new LOrder().GetSingle(orderId);
            if (order == null)
                return false;
            return Send(LApp.StaticGetNotifyTo(), "New order " + order.OrderId,
                "Partner: " + (order.Partner != null ? order.Partner.Name : "") + "\r\nTitle: " + order.Title + "\r\nFault: " + order.Fault);
        }

        /// <summary>
        /// Sends the order's partner the link where the finished order is approved or disapproved.
        /// </summary>
        public static bool OrderForAuthorization(int orderId)
        {
            Order order = new LOrder().GetSingle(orderId);
            if (order == null || order.Partner == null || string.IsNullOrWhiteSpace(order.AccessLink))
                return false;
            return Send(order.Partner.Mail, "Order " + order.OrderId + " for approval",
                "Order " + order.OrderId + " (" + order.Title + ") is finished. Approve or disapprove it here:\r\n" + SignOrderUrl(order.AccessLink));
        }

        /// <summary>
        /// Sends the company's master mail a copy of a finished order.
        /// </summary>
        public static bool SendMasterMail(int orderId)
        {
            Order order = new LOrder().GetSingle(orderId);
            if (order == null)
                return false;
            return Send(LApp.StaticGetMasterMail(), "Order " + order.OrderId + " finished",
                "Partner: " + (order.Partner != null ? order.Partner.Name : "") + "\r\nTitle: " + order.Title + "\r\nTotal: " + order.Total + "\r\n" + SignOrderUrl(order.AccessLink));
        }

        private static string SignOrderUrl(string accessLink)
        {
            string root = "";
            if (System.Web.HttpContext.Current != null)
            {
                Uri url = System.Web.HttpContext.Current.Request.Url;
                root = url.GetLeftPart(UriPartial.Authority) + System.Web.HttpContext.Current.Request.ApplicationPath.TrimEnd('/');
            }
            return root + "/Home/SignOrder/" + accessLink;
        }

        private static bool Send(string to, string subject, string body)
        {
            MailSettingsVM settings = LApp.StaticGetMailSettings();
            if (settings == null || string.IsNullOrWhiteSpace(settings.Host) || string.IsNullOrWhiteSpace(settings.From) || string.IsNullOrWhiteSpace(to))
                return false;
            try
            {
                using (MailMessage message = new MailMessage(settings.From, to, subject, body))
                using (SmtpClient client = new SmtpClient(settings.Host, settings.Port > 0 ? settings.Port : 25))
                {
                    client.EnableSsl = settings.SSL;
                    if (!string.IsNullOrWhiteSpace(settings.Username))
                        client.Credentials = new NetworkCredential(settings.Username, settings.Password);
                    client.Send(message);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
