/*
 * Takes a Web API key, a controller name and a method name from the command line, looks up the
 * license of that key and prints its fields. It also prints what HasMethodAccess and
 * EncryptionEnabled return for that controller and method, and the license's access definitions.
 * It then prints what GetDefaultSearch and GetClientSitedetails return for the license's site id.
 * The license repository is disposed before the portfolio repository is opened, and only the site
 * id passes between them. The exit code is 2 for a wrong argument count, 1 when no license has the
 * key and 0 otherwise.
 */
using System;
using Bratevik.WebApi.DAL.Repositories;

namespace Bratevik.WebApi.DAL.Example
{
    // Does the host program's part: calls the data access layer as the Web API does, for one key and method.
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: <webApiKey> <controller> <method>");
                return 2;
            }

            // Guid.Parse throws on a malformed key, so that case ends in an exception, not an exit
            // code.
            var webApiKey = Guid.Parse(args[0]);
            var controllerName = args[1];
            var methodName = args[2];
            int siteId;

            using (var licenses = new LicenseManagementRepository())
            {
                var license = licenses.GetLicense(webApiKey);
                if (license == null)
                {
                    Console.WriteLine($"No license has the key {webApiKey}.");
                    return 1;
                }

                Console.WriteLine($"License {license.Id}: site {license.SiteId}, membership {license.MembershipId}, portfolio {license.PortfolioRef}, search mode {license.SearchMode}");
                Console.WriteLine($"{controllerName}.{methodName}: may call {licenses.HasMethodAccess(license.Id, methodName, controllerName)}, encrypted {licenses.EncryptionEnabled(license.Id, methodName, controllerName)}");
                foreach (var definition in licenses.GetLicenseAccessDefinitions(license.Id))
                {
                    Console.WriteLine($"  access {definition.Id}: {definition.ControllerName}.{definition.MethodName}, search {definition.PortfolioSearchRef}");
                }
                siteId = license.SiteId;
            }

            using (var portfolios = new PortfolioManagementRepository())
            {
                var search = portfolios.GetDefaultSearch(siteId);
                Console.WriteLine(search == null ? $"Site {siteId} has no default search." : $"Default search of site {siteId}: {search.Criteria}");
                foreach (var detail in portfolios.GetClientSitedetails(siteId))
                {
                    Console.WriteLine($"Site detail {detail.ID}: database {detail.DatabaseName}, enabled {detail.IsEnabled}, expires {detail.ExpiryDate?.ToString("yyyy-MM-dd") ?? "never"}, logo {detail.ClientLogoIdentifier}");
                }
            }

            return 0;
        }
    }
}
