using System.ComponentModel.DataAnnotations;

namespace Ser.Models
{
    /// <summary>
    /// SMTP settings, stored as the MailSetting_ rows of App.
    /// </summary>
    public class MailSettingsVM
    {
        public string From { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        [DataType(DataType.Password)]
        public string Password { get; set; }
        public bool SSL { get; set; }
    }
}
