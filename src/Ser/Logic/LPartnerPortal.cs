/*
 * Handles the partner portal: it counts the signed-in partner's orders by stage and stores new
 * work orders that a partner enters. Both methods read the current user from HttpContext, convert
 * the user id to an int and map it to a partner through LPartner. Each instance owns one
 * DataContext, and a new order is saved in two steps: the order goes first, so that its OrderId,
 * read after saving, can link an optional OrderWhatWasMade row.
 */
using Microsoft.AspNet.Identity;
using Ser.Extensions;
using Ser.Interfaces;
using Ser.Models;
using Ser.Models.PartnerPortalVM;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ser.Logic
{
    public class LPartnerPortal : IPartnerPortal
    {
        private DataContext db = new DataContext();
        private LPartner lPartner = new LPartner();






        /// <summary>
        /// Counts orders in one stage, chosen by status, and every stage also requires StornoBy to
        /// be unset. Status 1 has no OnTheCase, 2 has OnTheCase but no FinishedBy, 3 has both but
        /// is not approved, and 4 has both and is approved; any other status gives 0.
        /// </summary>
        public int NumberOfOrders(int status)
        {

            string userId = HttpContext.Current.User.Identity.GetUserId();
            int partner = (int)lPartner.GetPartnerUserId(userId.StringToInt()); 
            if (status == 1)
            {
                return db.Order.Where(x => x.OnTheCase == null && x.FinishedBy == null && x.Approved == false && x.StornoBy == null   && x.PartnerId == partner).Count();
            }
            else if (status == 2)
            {
                return db.Order.Where(x => x.OnTheCase.HasValue == true && x.FinishedBy == null && x.Approved == false && x.StornoBy == null && x.PartnerId == partner).Count();
            }
            else if (status == 3)
            {
                return db.Order.Where(x => x.OnTheCase.HasValue == true && x.FinishedBy.HasValue == true && x.Approved == false && x.StornoBy == null && x.PartnerId == partner).Count();
            }
            else if (status == 4)
            {
                return db.Order.Where(x => x.OnTheCase.HasValue == true && x.FinishedBy.HasValue == true && x.Approved == true && x.StornoBy == null && x.PartnerId == partner).Count();
            }
            return 0;
        }


     
        
        /// <summary>
        /// Returns the new OrderId, or null when the model is null, the mapping yields null, the
        /// user is not authenticated or has no partner; nothing is written in those cases.
        /// </summary>
        public int? SaveNewWorkOrder(NewOrderPartnerPortalVM vm)
        {
            if (vm != null)
            {
               var newModel = AutoMapper.Mapper.Map<NewOrderPartnerPortalVM, Order>(vm);

                if (newModel != null)
                {
                    if (System.Web.HttpContext.Current.User.Identity.IsAuthenticated)
                    {
                        string userId = System.Web.HttpContext.Current.User.Identity.GetUserId();
                        newModel.EnteredBy = userId.StringToInt();
                       
                        int? partnerId = lPartner.GetPartnerUserId(userId.StringToInt());
                        if (partnerId == null)
                        {
                            return null;
                        }
                        newModel.PartnerId = partnerId.Value;
                    }
                    else
                    {
                        return null;
                    }

                    newModel.EnteredAt = DateTime.Now;
                 
                    // defDate fills FinishedAt and ApprovedAt when no finisher or approver is set,
                    // and any ForDate at or before it is replaced by today's date.
                    DateTime defDate = DateTime.Parse("1.1.2001");
                    if (!newModel.FinishedBy.HasValue)
                    {
                        newModel.FinishedAt = defDate;
                    }
                    if (newModel.ApprovedBy == null)
                    {
                        newModel.ApprovedAt = defDate;
                    }
                    if (newModel.ForDate <= defDate)
                    {
                        newModel.ForDate = DateTime.Now.Date;
                    }

                    newModel.AccessLink = My.GetRandomURL();

                    // The service is the first row the Service query returns, which overrides any
                    // ServiceId the mapping carried.
                    newModel.ServiceId = db.Service.FirstOrDefault().ServiceId;
                    newModel.EnteredByPartner = true;

                    db.Order.Add(newModel);
                    db.SaveChanges();


                    //Posebnosti
                    if (!string.IsNullOrWhiteSpace(vm.Section))
                    {
                        // This second save needs the OrderId assigned by the first one, and it
                        // runs only when a Section was entered.
                        db.OrderWhatWasMade.Add(new OrderWhatWasMade()
                        {
                            Section = vm.Section,
                            OrderId = newModel.OrderId
                        });
                        db.SaveChanges();
                    }

                    return newModel.OrderId;
                }
            }
            return null;
        }


    }
}
