/*
 * Contract for finding a license by its web API key and for checking, per license, which
 * controller and method pairs it may call and where encryption applies.
 */
using System;
using System.Collections.Generic;
using Bratevik.WebApi.DAL.Models;

namespace Bratevik.WebApi.DAL.Interfaces
{
    public interface ILicenseManagementRepository : IDisposable
    {
        License GetLicense(Guid WebApiKey);
        bool HasMethodAccess(int licenseId, string methodName, string controllerName);
        IEnumerable<LicenseAccessDefintion> GetLicenseAccessDefinitions(int licenseId);
        bool EncryptionEnabled(int licenseId, string methodName, string controllerName);
    }
}
