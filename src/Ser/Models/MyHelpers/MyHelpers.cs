/*
 * Small value holders that views use to build checkbox and drop-down lists. Each pairs an id or
 * user name with display text and a selection marker. The marker's type differs by class (bool,
 * int or string), so the view must compare it with a value of the same kind.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models.MyHelpers
{
    /// <summary>
    /// CheckBox helper
    /// </summary>
    public class CheckBox
    {
        public int Id { get; set; }
        public string Val { get; set; }
        /// <summary>
        /// The initializer only restates the bool default; new boxes start unticked.
        /// </summary>
        public bool Selected { get; set; } = false;
    }

    /// <summary>
    /// DropDown helper
    /// </summary>
    public class DropDown
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// An int rather than a flag, so it can carry an id to match against, unlike
        /// CheckBox.Selected.
        /// </summary>
        public int Selected { get; set; }
    }

    /// <summary>
    /// DropDown helper
    /// </summary>
    public class IntDecimalString
    {
        public int Id { get; set; }
        public decimal Price { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// DropDown helper (Identity. string Id)
    /// </summary>
    public class DropDownIdentity
    {
        /// <summary>
        /// Keyed by user name (a string) rather than an int id; Selected is a string to match that
        /// key.
        /// </summary>
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Selected { get; set; }
    }

    /// <summary>
    /// DropDown helper
    /// </summary>
    public class DropDownSelectedString
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Two string members, SelectedVal and Selected, sit beside the int Id; which one a view
        /// reads is decided by the view.
        /// </summary>
        public string SelectedVal { get; set; }
        public string Selected { get; set; }
    }

    /// <summary>
    /// DropDown helper
    /// </summary>
    public class DropDownWithBool
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Selected { get; set; }
        public bool Other { get; set; }
    }

    /// <summary>
    /// DropDown helper
    /// </summary>
    public class IntStringListInt
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Not initialised, so Ids is null until the caller assigns a list.
        /// </summary>
        public List<int> Ids { get; set; }
    }
}
