/*
 * Maps one grant that lets a license call one controller method, with an optional portfolio search
 * reference.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Bratevik.WebApi.DAL.Models
{
    [Table("LicenseAccessDefintion")]
    public class LicenseAccessDefintion
    {
        public int Id { get; set; }
        public int LicenseId { get; set; }
        public string ControllerName { get; set; }
        public string MethodName { get; set; }
        public string PortfolioSearchRef { get; set; }
        /// <summary>
        /// The repository counts a grant as encrypted only when this equals 1;
        /// GetLicenseAccessDefinitions does not select it, so it reads 0 there.
        /// </summary>
        public int EncryptionEnabled { get; set; }
    }
}
