/*
 * Service contract: single and full lookups, drop-down items with an optional id, and a service
 * name by id.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using System.Collections.Generic;

namespace Ser.Interfaces
{
    public interface IService
    {

        Service GetSingle(int id);
        List<Service> GetAll();
        List<DropDown> GetDropDown();
        List<DropDown> GetDropDown(int? id);
        string GetName(int id);

    }
}
