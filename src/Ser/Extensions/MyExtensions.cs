using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNet.Identity;

namespace Ser.Extensions
{
    public static class MyExtensions
    {
        /// <summary>
        /// The number a text holds, or 0 when it is empty or not a whole number.
        /// </summary>
        public static int StringToInt(this string val)
        {
            int result;
            return int.TryParse(val, out result) ? result : 0;
        }

        /// <summary>
        /// True for "true" in any case, false for anything else.
        /// </summary>
        public static bool StringToBool(this string val)
        {
            bool result;
            return bool.TryParse(val, out result) && result;
        }

        /// <summary>
        /// Reads a comma-separated list of ids, as IntArrayToStringSort writes it; entries that are
        /// not numbers are skipped.
        /// </summary>
        public static List<int> StringToListInt(this string val)
        {
            if (string.IsNullOrWhiteSpace(val))
                return null;
            List<int> result = new List<int>();
            foreach (string item in val.Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                    result.Add(id);
            }
            return result;
        }

        /// <summary>
        /// Writes the ids as a comma-separated list, in ascending order when sort is true.
        /// </summary>
        public static string IntArrayToStringSort(this int[] ids, bool sort)
        {
            if (ids == null)
                return null;
            IEnumerable<int> list = sort ? ids.OrderBy(x => x) : ids.AsEnumerable();
            return string.Join(",", list);
        }
    }

    public static class My
    {
        /// <summary>
        /// A random, unguessable token for an order's access link.
        /// </summary>
        public static string GetRandomURL()
        {
            return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Stamps a note with the time and the signed-in user's name; a blank note stays null.
        /// </summary>
        public static string PrepareNote(string note)
        {
            if (string.IsNullOrWhiteSpace(note))
                return null;
            return DateTime.Now.ToString("dd.MM.yyyy HH:mm") + " " + new Logic.LIdentity().GetName() + ": " + note.Trim();
        }

        /// <summary>
        /// Adds a stamped note on a new line after the notes already kept.
        /// </summary>
        public static string AppendNote(string notes, string note)
        {
            string prepared = PrepareNote(note);
            if (prepared == null)
                return notes;
            if (string.IsNullOrWhiteSpace(notes))
                return prepared;
            return notes + Environment.NewLine + prepared;
        }

        /// <summary>
        /// The id of the signed-in user, or 0 when nobody is signed in.
        /// </summary>
        public static int GetLoggedUserId()
        {
            if (HttpContext.Current == null || HttpContext.Current.User == null)
                return 0;
            return HttpContext.Current.User.Identity.GetUserId().StringToInt();
        }
    }
}
