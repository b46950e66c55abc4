/*
 * Answers license questions from the License and LicenseAccessDefintion tables through Dapper
 * queries with named parameters. Each method builds its own connection from the apiService
 * connection string, so calls share no state and need no set order. Access and encryption checks
 * count matching grant rows instead of loading them.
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
    public class LicenseManagementRepository : ILicenseManagementRepository
    {
        /// <summary>
        /// Each access builds a new SqlConnection from the apiService connection string; no
        /// connection is kept between calls.
        /// </summary>
        private IDbConnection _db
        {
            get { return new SqlConnection(ConfigurationManager.ConnectionStrings["apiService"].ConnectionString); }
        }
        public License GetLicense(Guid webApiKey)
        {
            License tmp = null;

            // Encrypt is not selected, so the License returned by this method always has Encrypt
            // 0.
            const string sql = @"SELECT [Id],[WebApiKey],[MembershipId],[PublicKey],[SiteId],[PortfolioRef],[SearchMode] FROM [License] WHERE WebApiKey = @WebApiKey";

            using (_db)
            {
                var p = new
                {
                    WebApiKey = webApiKey
                };

                // SingleOrDefault returns null when no license has this key and throws
                // InvalidOperationException when two or more rows share it.
                tmp = _db.Query<License>(sql, p).ToList().SingleOrDefault();
            }

            return tmp;
        }

        public bool HasMethodAccess(int licenseId, string methodName, string controllerName)
        {
            var tmp = false;

            // Name matching depends on the column collation in the database; the query itself does
            // no case folding.
            const string sql = @"SELECT COUNT(*) FROM [LicenseAccessDefintion] WHERE LicenseId = @LicenseId AND MethodName = @MethodName AND ControllerName = @ControllerName";

            using (_db)
            {
                var p = new
                {
                    LicenseId = licenseId,
                    MethodName = methodName,
                    ControllerName = controllerName
                };

                // Any count above zero grants access, so 0 rows gives false while 1 or 2 duplicate
                // rows both give true.
                tmp = _db.ExecuteScalar<int>(sql, p) > 0;
            }

            return tmp;
        }

        public bool EncryptionEnabled(int licenseId, string methodName, string controllerName)
        {
            var tmp = false;

            // Only rows whose EncryptionEnabled is exactly 1 count; a grant row with 0 or any
            // other value does not.
            const string sql = @"SELECT COUNT(*) FROM [LicenseAccessDefintion] WHERE LicenseId = @LicenseId AND MethodName = @MethodName AND ControllerName = @ControllerName AND EncryptionEnabled = 1";

            using (_db)
            {
                var p = new
                {
                    LicenseId = licenseId,
                    MethodName = methodName,
                    ControllerName = controllerName
                };

                // True when at least one matching grant has encryption on; with no grant at all
                // the result is false, the same as an unencrypted grant.
                tmp = _db.ExecuteScalar<int>(sql, p) > 0;
            }

            return tmp;
        }

        public IEnumerable<LicenseAccessDefintion> GetLicenseAccessDefinitions(int licenseId)
        {
            IEnumerable<LicenseAccessDefintion> tmp = null;

            // Columns are selected by name; EncryptionEnabled is not among them.
            const string sql = @"SELECT [Id],[LicenseId],[MethodName],[ControllerName],[PortfolioSearchRef] FROM [LicenseAccessDefintion] WHERE LicenseId = @LicenseId";

            using (_db)
            {
                var p = new
                {
                    LicenseId = licenseId
                };

                // ToList runs the query at once; a license with no grants gives an empty list, not
                // null.
                tmp = _db.Query<LicenseAccessDefintion>(sql, p).ToList();
            }

            return tmp;
        }

        /// <summary>
        /// The class keeps no connection or other resource, so Dispose only suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
