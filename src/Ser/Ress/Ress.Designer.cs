// Strongly typed access to the strings of Ress.resx (kept in step with it by hand).
namespace Ress {
    using System.Globalization;
    using System.Resources;

    public class Ress {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("Ress.Ress", typeof(Ress).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Adress {
            get { return ResourceManager.GetString("Adress", resourceCulture); }
        }

        public static string All {
            get { return ResourceManager.GetString("All", resourceCulture); }
        }

        public static string Approve {
            get { return ResourceManager.GetString("Approve", resourceCulture); }
        }

        public static string Approved {
            get { return ResourceManager.GetString("Approved", resourceCulture); }
        }

        public static string ApprovedAt {
            get { return ResourceManager.GetString("ApprovedAt", resourceCulture); }
        }

        public static string ApprovedBy {
            get { return ResourceManager.GetString("ApprovedBy", resourceCulture); }
        }

        public static string Arrival {
            get { return ResourceManager.GetString("Arrival", resourceCulture); }
        }

        public static string ConfirmPassword {
            get { return ResourceManager.GetString("ConfirmPassword", resourceCulture); }
        }

        public static string Contact {
            get { return ResourceManager.GetString("Contact", resourceCulture); }
        }

        public static string Disabled {
            get { return ResourceManager.GetString("Disabled", resourceCulture); }
        }

        public static string DisapproveReason {
            get { return ResourceManager.GetString("DisapproveReason", resourceCulture); }
        }

        public static string DontSendEmail {
            get { return ResourceManager.GetString("DontSendEmail", resourceCulture); }
        }

        public static string Email {
            get { return ResourceManager.GetString("Email", resourceCulture); }
        }

        public static string EnteredAt {
            get { return ResourceManager.GetString("EnteredAt", resourceCulture); }
        }

        public static string EnteredBy {
            get { return ResourceManager.GetString("EnteredBy", resourceCulture); }
        }

        public static string Error {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        public static string ErrorSendEmail {
            get { return ResourceManager.GetString("ErrorSendEmail", resourceCulture); }
        }

        public static string Fault {
            get { return ResourceManager.GetString("Fault", resourceCulture); }
        }

        public static string FinishedAt {
            get { return ResourceManager.GetString("FinishedAt", resourceCulture); }
        }

        public static string FinishedBy {
            get { return ResourceManager.GetString("FinishedBy", resourceCulture); }
        }

        public static string ForDate {
            get { return ResourceManager.GetString("ForDate", resourceCulture); }
        }

        public static string FriendlyName {
            get { return ResourceManager.GetString("FriendlyName", resourceCulture); }
        }

        public static string Hours {
            get { return ResourceManager.GetString("Hours", resourceCulture); }
        }

        public static string Id {
            get { return ResourceManager.GetString("Id", resourceCulture); }
        }

        public static string InHouse {
            get { return ResourceManager.GetString("InHouse", resourceCulture); }
        }

        public static string Invoice {
            get { return ResourceManager.GetString("Invoice", resourceCulture); }
        }

        public static string InvoiceNo {
            get { return ResourceManager.GetString("InvoiceNo", resourceCulture); }
        }

        public static string Made {
            get { return ResourceManager.GetString("Made", resourceCulture); }
        }

        public static string Mail {
            get { return ResourceManager.GetString("Mail", resourceCulture); }
        }

        public static string MailError {
            get { return ResourceManager.GetString("MailError", resourceCulture); }
        }

        public static string Material {
            get { return ResourceManager.GetString("Material", resourceCulture); }
        }

        public static string MaterialNames {
            get { return ResourceManager.GetString("MaterialNames", resourceCulture); }
        }

        public static string Name {
            get { return ResourceManager.GetString("Name", resourceCulture); }
        }

        public static string NoPartner {
            get { return ResourceManager.GetString("NoPartner", resourceCulture); }
        }

        public static string Note {
            get { return ResourceManager.GetString("Note", resourceCulture); }
        }

        public static string OnTheCase {
            get { return ResourceManager.GetString("OnTheCase", resourceCulture); }
        }

        public static string PartnerId {
            get { return ResourceManager.GetString("PartnerId", resourceCulture); }
        }

        public static string Password {
            get { return ResourceManager.GetString("Password", resourceCulture); }
        }

        public static string PersonName {
            get { return ResourceManager.GetString("PersonName", resourceCulture); }
        }

        public static string Piece {
            get { return ResourceManager.GetString("Piece", resourceCulture); }
        }

        public static string Price {
            get { return ResourceManager.GetString("Price", resourceCulture); }
        }

        public static string Remember {
            get { return ResourceManager.GetString("Remember", resourceCulture); }
        }

        public static string Section {
            get { return ResourceManager.GetString("Section", resourceCulture); }
        }

        public static string Serial {
            get { return ResourceManager.GetString("Serial", resourceCulture); }
        }

        public static string ServiceId {
            get { return ResourceManager.GetString("ServiceId", resourceCulture); }
        }

        public static string ShowFinances {
            get { return ResourceManager.GetString("ShowFinances", resourceCulture); }
        }

        public static string Special {
            get { return ResourceManager.GetString("Special", resourceCulture); }
        }

        public static string Status1 {
            get { return ResourceManager.GetString("Status1", resourceCulture); }
        }

        public static string Status2 {
            get { return ResourceManager.GetString("Status2", resourceCulture); }
        }

        public static string Status3 {
            get { return ResourceManager.GetString("Status3", resourceCulture); }
        }

        public static string Status4 {
            get { return ResourceManager.GetString("Status4", resourceCulture); }
        }

        public static string Status5 {
            get { return ResourceManager.GetString("Status5", resourceCulture); }
        }

        public static string Status6 {
            get { return ResourceManager.GetString("Status6", resourceCulture); }
        }

        public static string StornoBy {
            get { return ResourceManager.GetString("StornoBy", resourceCulture); }
        }

        public static string StornoReason {
            get { return ResourceManager.GetString("StornoReason", resourceCulture); }
        }

        public static string Sucess {
            get { return ResourceManager.GetString("Sucess", resourceCulture); }
        }

        public static string Title {
            get { return ResourceManager.GetString("Title", resourceCulture); }
        }

        public static string Total {
            get { return ResourceManager.GetString("Total", resourceCulture); }
        }

        public static string User {
            get { return ResourceManager.GetString("User", resourceCulture); }
        }

        public static string UserName {
            get { return ResourceManager.GetString("UserName", resourceCulture); }
        }

        public static string WhatWasMade {
            get { return ResourceManager.GetString("WhatWasMade", resourceCulture); }
        }
    }
}
