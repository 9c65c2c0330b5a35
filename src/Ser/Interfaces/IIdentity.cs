/*
 * Contract for listing system users as drop-down items, optionally by a user id, and for resolving
 * names by user id.
 */
using Ser.Models.MyHelpers;
using System.Collections.Generic;

namespace Ser.Interfaces
{
    public interface IIdentity
    {
        List<DropDown> GetSystemUsersDropDown();
        List<DropDown> GetSystemUsersDropDown(int? systemUserId);
        string GetUserName(int userId);
        string GetName(int userId);
        string GetName();
    }
}
