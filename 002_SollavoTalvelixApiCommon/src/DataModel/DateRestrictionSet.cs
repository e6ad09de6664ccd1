using System;
using System.Collections.Generic;
using Sollavo.Util.BaseTypes;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    /// <summary>
    /// DateRestrictionSet is a container for restrictions that may or may not be in effect depending on the rest of the account
    /// restriction set attributes.  
    /// 
    /// Restrictions are configured in the getType.xml, and then can be added to an account set with the RESTRICTION_NAME attribute
    /// or for ENTMNT_EXPR_TEMPLATE processing with the LIMIT_RESTR attribute.
    /// 
    /// If a user has a restrictionSet in effect but the data set being accessed is not subject to the date restriction, the restriction will be 
    /// ignored because it is configured at the data set level (eg. restricted at PRICE, not at an entitlement item node).
    /// 
    /// Multiple restrictions can be combined for more complex restriction situations.
    /// 
    /// three examples:
    ///  (a = RestrictionA)
    ///  (b = RestrictionB)
    ///  (c = RestrictionC)
    ///  
    ///  latestDate = 2013-01-25
    ///  
    /// blackout period restriction
    ///  block out data for the entire December 2012 month
    ///  a = endDateOffset=null/namedDate=""/Duration=null
    ///  b = endDateOffset=2012-11-30/namedDate="LAST_MONTH_END"/Duration="3M"
    ///  c = endDateOffset=2012-11-30/namedDate="LAST_MONTH_END"/Duration=null
    /// 
    /// financial blackout period restriction
    ///  block out data for the previous, current, and next fiscal quarters
    ///  a = endDateOffset="2M"/namedDate="LAST_MONTH_END"/Duration="1Q"
    ///  b = endDateOffset=null/namedDate=""/Duration=null
    ///  c = endDateOffset="4Q"/namedDate="LAST_QUARTER_END"/Duration="28D"
    /// 
    /// standard entitlement item node restriction
    ///  a = endDateOffset="3M"/namedDate=""/Duration=null
    ///  b = endDateOffset=null/namedDate=""/Duration=null
    ///  c = endDateOffset=null/namedDate=""/Duration=null
    /// 
    /// </summary>
    public class DateRestrictionSet : INamed
    {
        /// <summary>
        /// The name is used in the getType.xml for a dateRestrictionSet, then to add a restriction to an account restriction
        /// set with the RESTRICTION_NAME (for non-ENTMNT_EXPR_TEMPLATE) or LIMT_RESTR (for ENTMNT_EXPR_TEMPLATE)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Individual restrictions are stored in the set, whenever multiple restrictions exist.
        /// </summary>
        public List<DateRestriction> Restrictions { get; set; }

        public DateRestrictionSet()
        {
            Restrictions = new List<DateRestriction>();
        }

        /// <summary>
        /// Used by DateRestrictionSetList class for a common method of checking if any restrictions pass for a given date.
        /// </summary>
        /// <param name="date">the date to be checked for entitlement.</param>
        /// <param name="latestDate">the latest date in the system.</param>
        /// <returns>true if the specified date is permitted by any restrictions in the set, false otherwise.</returns>
        public bool isDatePermitted(DateTime date, DateTime latestDate)
        {
            // Restrictions are OR-ed, so any single passing restriction permits the date. An empty
            // set permits nothing.
            bool result = false;

            foreach (DateRestriction restriction in Restrictions)
            {
                if (restriction.isDatePermitted(date, latestDate))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Used by DateRestrictionSetList class for a common method of getting the date ranges that a given range would allow if restricted.
        /// This is only used by a Historical Data Service call.
        /// </summary>
        /// <param name="range">the range to be evaluated.</param>
        /// <param name="latestDate">the latest date in the system.</param>
        /// <returns>the dates permitted within the range given by the set of restrictions in this DateRestrictionSet.</returns>
        /// 
        public DateRangeSet getPermittedDates(DateRange range, DateTime latestDate)
        {
            // The union of each restriction's intersection with range. An empty Restrictions list
            // returns an empty set.
            DateRangeSet result = new DateRangeSet();

            foreach (DateRestriction restriction in Restrictions)
            {
                result.AddRange(restriction.getPermittedDates(range, latestDate));
            }

            return result;
        }

    }

    /// <summary>
    /// This is the list container for DateRestrictionSet objects as stored in getType.xml.  No extra implementation is needed, but this class
    /// allows the XmlSerializer to find it when serializing to the getType.xml.
    /// </summary>
    public class DateRestrictionSetList : NamedCollection<DateRestrictionSet>
    {
    }
}
