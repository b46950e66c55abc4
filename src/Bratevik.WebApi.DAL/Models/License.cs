/*
 * Maps one row of the License table, with its access definitions as a collection. PrivateKey,
 * ExpiryDate and PassPhrase are marked NotMapped, so they keep their defaults unless code sets
 * them. GetLicense reads no Encrypt column, so Encrypt stays 0 and LicenseAccessDefintions stays
 * null after that read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bratevik.WebApi.DAL.Models
{
    [Table("License")]
    public class License
    {
        public License()
        { }

        public int Id { get; set; }
        public Guid WebApiKey { get; set; }
        public string MembershipId { get; set; }
        public string PublicKey { get; set; }
        public int Encrypt { get; set; }

        [NotMapped]
        public string PrivateKey { get; set; }

        [NotMapped]
        public DateTime ExpiryDate { get; set; }
        public int SiteId { get; set; }

        [NotMapped]
        public string PassPhrase { get; set; }

        public string PortfolioRef { get; set; }

        public int SearchMode { get; set; }

        public IEnumerable<LicenseAccessDefintion> LicenseAccessDefintions { get; set; }
    }
}
