/*
 * Form models for the company details edit page: one name/value slot each, where Id 0 means no
 * stored row, grouped under a shared name prefix.
 */
using System.Collections.Generic;

namespace Ser.Areas.Admin.Models.AdministrateApp
{
    public class CompanyDetailsVM
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Val { get; set; }
    }

    public class EditCompanyDetailsVM
    {
        public string Prefix { get; set; }

        public List<CompanyDetailsVM> CompanyDetails { get; set; }
    }
}
