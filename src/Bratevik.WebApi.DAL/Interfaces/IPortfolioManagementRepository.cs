/*
 * Contract for reading a client site's default search and its site details by a site id, to be
 * disposed after use.
 */
using System.Collections.Generic;
using Bratevik.WebApi.DAL.Models;
using System;

namespace Bratevik.WebApi.DAL.Interfaces
{
    public interface IPortfolioManagementRepository : IDisposable
    {
        ClientSiteDefaultSearch GetDefaultSearch(int siteId);
        IEnumerable<SiteDetail> GetClientSitedetails(int siteId);
           
    }
}
