/*
 * Maps one row of the ClientSiteDefaultSearch table: a client site's stored search criteria with
 * an optional source-system reference.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Bratevik.WebApi.DAL.Models
{
    [Table("ClientSiteDefaultSearch")]
    public class ClientSiteDefaultSearch
    {
        public int ID { get; set; }
        public int ClientSiteID { get; set; }
        public string Criteria { get; set; }
        public int? SourceSystemSearchRef { get; set; }
    }

}
