/*
 * Runs xUnit tests of the two repositories over TDS against SqlServer.Program, which
 * SqlServerFixture starts after loading Schema.sql and TestData.sql from the output folder and
 * stops on Dispose. Through IClassFixture, xUnit builds the fixture once before the first test of
 * RepositoryTests and disposes it after the last, so every test shares the same database files.
 * Each test opens its own repository and asserts values that TestData.sql has to provide, such as
 * license 1 with key Key on site 7.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Bratevik.WebApi.DAL.Repositories;
using Xunit;

namespace Bratevik.WebApi.DAL.Tests
{
    // Starts the SQL Server stand-in on the port that App.config names, with the schema and TestData.sql.
    public sealed class SqlServerFixture : IDisposable
    {
        /// <summary>
        /// The port is a literal here, so it has to change together with the connection string in
        /// App.config, or the repositories cannot connect.
        /// </summary>
        private readonly TcpListener _listener = SqlServer.Program.Start(51433,
            Path.Combine(AppContext.BaseDirectory, "Schema.sql"),
            Path.Combine(AppContext.BaseDirectory, "TestData.sql"));

        public void Dispose()
        {
            _listener.Stop();
        }
    }

    public class RepositoryTests : IClassFixture<SqlServerFixture>
    {
        private static readonly Guid Key = new Guid("0b6f3c1e-2d7a-4c59-8e14-93a5f0d2b7c8");

        [Fact]
        public void GetLicense_ReturnsTheLicenseOfTheKey_OrNullForAKeyNoLicenseHas()
        {
            using (var repository = new LicenseManagementRepository())
            {
                var tmp = repository.GetLicense(Key);

                Assert.Equal(1, tmp.Id);
                Assert.Equal(Key, tmp.WebApiKey);
                Assert.Equal("member-1", tmp.MembershipId);
                Assert.Equal(7, tmp.SiteId);
                Assert.Equal("PF-1", tmp.PortfolioRef);
                Assert.Equal(2, tmp.SearchMode);
                // A new random Guid serves as a key that TestData.sql does not contain, to reach
                // the null result.
                Assert.Null(repository.GetLicense(Guid.NewGuid()));
            }
        }

        [Fact]
        public void HasMethodAccess_IsTrueForAGrantedMethod_AndFalseUnderAnotherController()
        {
            using (var repository = new LicenseManagementRepository())
            {
                Assert.True(repository.HasMethodAccess(1, "Get", "Portfolio"));
                // The method name is the same as in the line above, so only the controller name
                // can make this false.
                Assert.False(repository.HasMethodAccess(1, "Get", "Report"));
            }
        }

        [Fact]
        public void GetLicenseAccessDefinitions_ReturnsOnlyThatLicensesDefinitions()
        {
            using (var repository = new LicenseManagementRepository())
            {
                // Sorted by Id so the assertions below do not depend on the order the repository
                // returns.
                var tmp = repository.GetLicenseAccessDefinitions(1).OrderBy(d => d.Id).ToList();

                Assert.Equal(new[] { 1, 2 }, tmp.Select(d => d.Id));
                Assert.All(tmp, d => Assert.Equal(1, d.LicenseId));
                Assert.Equal(new[] { "Get", "List" }, tmp.Select(d => d.MethodName));
                Assert.Equal("Portfolio", tmp[0].ControllerName);
            }
        }

        [Fact]
        public void EncryptionEnabled_IsTrueOnlyForAGrantedMethodWithEncryptionOn()
        {
            using (var repository = new LicenseManagementRepository())
            {
                Assert.True(repository.EncryptionEnabled(1, "Get", "Portfolio"));
                // List is granted to license 1, as the definitions test shows, so this false comes
                // from encryption being off for it rather than from a missing grant.
                Assert.False(repository.EncryptionEnabled(1, "List", "Portfolio"));
            }
        }

        [Fact]
        public void GetDefaultSearch_ReturnsTheSitesCriteria_OrNullForASiteWithNone()
        {
            using (var repository = new PortfolioManagementRepository())
            {
                Assert.Equal("media=tv", repository.GetDefaultSearch(7).Criteria);
                Assert.Null(repository.GetDefaultSearch(8));
            }
        }

        [Fact]
        public void GetClientSitedetails_ReturnsTheDetailOfTheClientSite()
        {
            using (var repository = new PortfolioManagementRepository())
            {
                var tmp = Assert.Single(repository.GetClientSitedetails(7));

                Assert.Equal(70, tmp.ID);
                Assert.Equal("Portfolio7", tmp.DatabaseName);
                Assert.True(tmp.IsEnabled);
                Assert.Equal(new DateTime(2027, 3, 31), tmp.ExpiryDate);
                Assert.Equal(new Guid("a3c9e7f1-5b2d-4e86-9f04-c1d8b6a2e597"), tmp.ClientLogoIdentifier);
            }
        }
    }
}
