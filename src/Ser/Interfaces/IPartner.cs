/*
 * Partner contract: listing partners, drop-down items and the partner-user id with or without a
 * user id. It also links users to partners, where the update takes a nullable partner id and the
 * add does not.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using System.Collections.Generic;

namespace Ser.Interfaces
{
    public interface IPartner
    {

        List<Partner> GetAll();
        Partner GetSingle(int id);
        List<DropDown> GetDropDown();
        List<DropDown> GetDropDown(int? id);
        int? GetPartnerUserId();
        int? GetPartnerUserId(int userId);

        bool AddUserToPartner(int UserId, int PartnerId);
        bool UpdateUserToPartner(int UserId, int? PartnerId);
    }
}
