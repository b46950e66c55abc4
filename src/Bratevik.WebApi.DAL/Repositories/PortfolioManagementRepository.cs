/*
 * Reads portfolio settings for a client site from the portfolioManagement database with Dapper.
 * GetDefaultSearch loads the site's ClientSiteDefaultSearch row. GetClientSitedetails goes from a
 * clientsite id through its sitedetailid to the sitedetail row and maps it onto SiteDetail. Each
 * call builds its own connection, so the methods share no state and can run in any order. Both
 * lookups expect at most one row per id.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Bratevik.WebApi.DAL.Interfaces;
using Bratevik.WebApi.DAL.Models;

namespace Bratevik.WebApi.DAL.Repositories
{
    public class PortfolioManagementRepository : IPortfolioManagementRepository
    {
        #region ' Private Methods '
        /// <summary>
        /// Each access returns a fresh SqlConnection built from the portfolioManagement connection
        /// string; nothing is cached.
        /// </summary>
        private IDbConnection _db
        {
            get { return new SqlConnection(ConfigurationManager.ConnectionStrings["portfolioManagement"].ConnectionString); }
        }
        #endregion

        #region ' Public Methods '
        public ClientSiteDefaultSearch GetDefaultSearch(int siteId)
        {
            ClientSiteDefaultSearch tmp = null;

            // Filters on ClientSiteID, so the siteId argument must be a client site id.
            const string sql = @"SELECT [ID],[ClientSiteID],[Criteria],[SourceSystemSearchRef] FROM [ClientSiteDefaultSearch] WHERE ClientSiteID = @ClientSiteID";

            using (_db)
            {
                var p = new
                {
                    ClientSiteID = siteId
                };

                // Returns null when the site has no default search row and throws
                // InvalidOperationException when it has more than one.
                tmp = _db.Query<ClientSiteDefaultSearch>(sql, p).ToList().SingleOrDefault();
            }

            return tmp;
        }

        /// <summary>
        /// Returns a list that always holds exactly one element: the site detail linked to the
        /// given client site id, or null when there is none.
        /// </summary>
        public IEnumerable<SiteDetail> GetClientSitedetails(int siteId)
        {
            IEnumerable<SiteDetail> tmp = null;

            SiteDetail siteDetail = null;

            // Three-part names fix the database to PortfolioManagementGER whatever the
            // connection's default catalog is. The parameter matches clientsite.id, and the join
            // follows its sitedetailid to sitedetail. id and alertcriteria carry the sd prefix so
            // that they come from sitedetail. Dapper ignores alertlinktopmedia because SiteDetail
            // has no property of that name.
            const string sql = @"SELECT sd.[id],
                                  [databasename],
                                  [customfiltertitle],
                                  [lastupdated],
                                  [categorycriteria],
                                  [pagedays],
                                  [expirydate],
                                  [accountmanagerid],
                                  [supportnumberid],
                                  [haslocalmarketfilter],
                                  [isenabled],
                                  [isbratevik],
                                  [rssallowed],
                                  [xmlallowed],
                                  [mediauploadallowed],
                                  [showclientlogo],
                                  [showbrateviklogo],
                                  [canrequesttranslation],
                                  [requesttranslationaddress],
                                  [additionalinformationactive],
                                  [additionalinformationurl],
                                  [additionalinformationicon],
                                  [additionalinformationtooltip],
                                  [adshareallowed],
                                  [adshareemailaddress],
                                  [coveragepdfurl],
                                  [coveragepdfidentifier],
                                  [clientlogourl],
                                  [clientlogoidentifier],
                                  [cssfileurl],
                                  [cssidentifier],
                                  [classicsiteurl],
                                  sd.[alertcriteria],
                                  [mediaurl],
                                  [hasspendonly],
                                  [styletitle],
                                  [hasstyle],
                                  [abpmode],
                                  [externalref],
                                  [so_ref],
                                  [parent_so_ref],
                                  [haslibraryinsight],
                                  [libraryinsightdescription],
                                  [homepagestyle],
                                  [selectedtab],
                                  [alertwithdirectstreaming],
                                  [advertiserbasedfunctions],
                                  [linktopmedia],
                                  [alertlinktopmedia],
                                  [displaycurrency],
                                  [spendcriteria],
                                  [hasspendattributes],
                                  [attributelabel],
                                  [disablemeetallattributes],
                                  [autoexpandattributes],
                                  [specialistid],
                                  [specialistphoneid],
                                  [categoryfocus],
                                  [categoryfocuscriteria],
                                  [showbuytype],
                                  [ismediadigest],
                                  [mediaschedulebulkexport],
                                  [bulkexportemaillogo],
                                  [productbasedfunctions],
                                  [monthbasedfunctions],
                                  [alwaysuseadvancedwhenfilter],
                                  [translationorder],
                                  [countrytitle],
                                  [singlesearchmode],
                                  [mysearches],
                                  [abpfilterexclusion],
                                  [selectchecked],
                                  [smartcharts],
                                  [pptpdfimagesenabled],
                                  [exportenabled],
                                  [zipexportenabled],
                                  [adpreviewsenabled],
                                  [downloadsenabled],
                                  [etamschedulizerenabled],
                                  [featuredproductsenabled],
                                  [hasmediaagency],
                                  [hasnielsenarea],
                                  [haspostcode],
                                  [allowexportscheduletarps],
                                  [istrackingdisabled]
                           FROM   [PortfolioManagementGER].[dbo].[sitedetail] sd
                                  JOIN [PortfolioManagementGER].[dbo].[clientsite] cs
                                    ON cs.[sitedetailid] = sd.id
                           WHERE  cs.id = @ClientSiteID 
";

            using (_db)
            {
                var p = new
                {
                    ClientSiteID = siteId
                };

                // Dapper maps columns to properties without regard to case, for example so_ref to
                // So_Ref. SingleOrDefault gives null when the client site id does not exist and
                // throws when the join yields more than one row.
                siteDetail = _db.Query<SiteDetail>(sql, p).ToList().SingleOrDefault();

            }

            // The single result is wrapped even when it is null, so for an unknown id the caller
            // gets Count 1 with a null element and must check the element, not the count.
            tmp = new List<SiteDetail>() { siteDetail };

            return tmp;
        }

        /// <summary>
        /// No connection or other resource is held between calls, so disposing only suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
