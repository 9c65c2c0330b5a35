/*
 * AutoMapper value resolvers, each filling one view-model member from an Order. The destination
 * type is object, so any mapping from Order can use them. They keep no state and create their
 * helpers (LIdentity, LService, LPriceList, DataContext) on every call, so each mapped order may
 * cost separate lookups or a database query. Some members read related data: user names, the
 * service and material drop-downs, hours and prices. Others do not depend on the order at all:
 * today's date and the company details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AutoMapper;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Models;
using Ser.Models.MyHelpers;
using Ser.Logic;

namespace Ser.Areas.WorkOrder.Logic {
    public class Resolvers {

        public class StornoByResolver : IValueResolver<Order, object, string> {
            public string Resolve(Order source, object destination, string destMember, ResolutionContext context) {
                // A missing or non-positive StornoBy gives an empty string, whereas OnTheCase and
                // FinishedBy below give null.
                if (source.StornoBy!=null && source.StornoBy>0) {
                    LIdentity lIdentity = new LIdentity();
                    return lIdentity.GetName(source.StornoBy.Value);
                }
                return "";
            }
        }

        public class DisapprovedResolver : IValueResolver<Order, object, bool> {
            public bool Resolve(Order source, object destination, bool destMember, ResolutionContext context) {
                using (DataContext db = new DataContext()) {
                    // Counts this order's Disapproved rows that are not yet Resolved. One open row
                    // is enough to return true.
                    int itemCount = db.Disapproved.Where(x => x.OrderId == source.OrderId && x.Resolved == false).Count();
                    if (itemCount > 0) {
                        return true;
                    }
                    return false;
                }
            }
        }

        public class TodayResolver : IValueResolver<Order, object, DateTime> {
            public DateTime Resolve(Order source, object destination, DateTime destMember, ResolutionContext context) {
                // The source is ignored; every mapping gets today's date at midnight.
                return DateTime.Today.Date;
            }
        }

        public class ServiceDropDownResolver : IValueResolver<Order, object, List<DropDown>> {
            public List<DropDown> Resolve(Order source, object destination, List<DropDown> destMember, ResolutionContext context) {
                LService lService = new LService();
                return lService.GetDropDown(source.ServiceId);
            }
        }

        public class ShowFinancesResolver : IValueResolver<Order, object, bool> {
            public bool Resolve(Order source, object destination, bool destMember, ResolutionContext context) {
                // A null order or missing Partner means finances are hidden.
                if (source != null && source.Partner != null) {
                    return source.Partner.ShowFinances;
                }
                return false;
            }
        }

        public class EnteredByResolver : IValueResolver<Order, object, string> {
            public string Resolve(Order source, object destination, string destMember, ResolutionContext context) {
                LIdentity lIdentity = new LIdentity();
                // EnteredBy is not nullable, so the name lookup always runs.
                return lIdentity.GetName(source.EnteredBy);
            }
        }

        public class OnTheCaseResolver : IValueResolver<Order, object, string> {
            public string Resolve(Order source, object destination, string destMember, ResolutionContext context) {
                if (source.OnTheCase != null) {
                    LIdentity lIdentity = new LIdentity();
                    return lIdentity.GetName(source.OnTheCase.Value);
                }
                return null;
            }
        }

        public class FinishedByResolver : IValueResolver<Order, object, string> {
            public string Resolve(Order source, object destination, string destMember, ResolutionContext context) {
                if (source.FinishedBy != null) {
                    LIdentity lIdentity = new LIdentity();
                    return lIdentity.GetName(source.FinishedBy.Value);
                }
                return null;
            }
        }

        public class MadeVMResolver : IValueResolver<Order, object, List<WhatWasMadeVM>> {
            public List<WhatWasMadeVM> Resolve(Order source, object destination, List<WhatWasMadeVM> destMember, ResolutionContext context) {
                if (source.Made != null && source.Made.Count() > 0) {
                    // Uses the static Mapper, so it relies on a globally configured
                    // OrderWhatWasMade to WhatWasMadeVM map. A null or empty Made collection
                    // yields null, not an empty list.
                    return Mapper.Map<ICollection<OrderWhatWasMade>, List<WhatWasMadeVM>>(source.Made);
                }
                return null;
            }
        }

        public class MaterialNamesResolver : IValueResolver<Order, object, List<DropDown>> {
            public List<DropDown> Resolve(Order source, object destination, List<DropDown> destMember, ResolutionContext context) {
                if (source.Material != null && source.Material.Count() > 0) {
                    List<DropDown> materialNames = new List<DropDown>();
                    foreach (var item in source.Material) {
                        // Id holds the material's Piece value, not a material key.
                        DropDown dropDown = new DropDown() {
                            Id = item.Piece,
                            Name = item.Name
                        };
                        materialNames.Add(dropDown);
                    }
                    return materialNames;
                }
                return null;
            }
        }

        public class PriceVMResolver : IValueResolver<Order, object, PriceForOrderVM> {
            public PriceForOrderVM Resolve(Order source, object destination, PriceForOrderVM destMember, ResolutionContext context) {
                // Hours is the sum over Made entries; e.g. 1.5 and 2 give 3.5. Price is the rate
                // from GetPrice, which TotalTotalResolver treats as a price per hour.
                if (source.Made != null && source.Made.Count > 0) {

                    LPriceList lPriceList = new LPriceList();
                    PriceForOrderVM priceForOrder = new PriceForOrderVM();
                    decimal hours = 0;
                    foreach (var item in source.Made) {
                        hours += item.Hours;
                    }
                    priceForOrder.Hours = hours;
                    priceForOrder.Price = lPriceList.GetPrice(source);
                    return priceForOrder;
                }
                return null;
            }
        }

        public class TotalTotalResolver : IValueResolver<Order, object, decimal> {
            public decimal Resolve(Order source, object destination, decimal destMember, ResolutionContext context) {
                if (source.Made != null && source.Made.Count > 0) {
                    LPriceList lPriceList = new LPriceList();
                    decimal cHours = 0;
                    decimal PriceForHour = 0;
                    foreach (var item in source.Made) {
                        cHours += item.Hours;
                    }
                    // A stored Total overrides the computed amount. Otherwise the amount is hours
                    // times the hourly rate plus any Arrival charge. For example, 3.5 hours at 20
                    // with Arrival 10 gives 80. Orders with no Made entries give 0 even when Total
                    // is set.
                    if (source.Total == null) {
                        PriceForHour = lPriceList.GetPrice(source);
                        if (source.Arrival != null) {
                            return (cHours * PriceForHour) + source.Arrival.Value;
                        } else {
                            return (cHours * PriceForHour);
                        }
                    } else {
                        return source.Total.Value;
                    }
                }
                return 0;
            }
        }

        public class CompanyDetailsResolver : IValueResolver<Order, object, List<string>> {
            public List<string> Resolve(Order source, object destination, List<string> destMember, ResolutionContext context) {
                // The result is the same company details for every order.
                return LApp.StaticGetCompanyDetails();
            }
        }

    }
}
