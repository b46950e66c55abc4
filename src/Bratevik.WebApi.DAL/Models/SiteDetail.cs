/*
 * Models one site's settings row and the typed values linked to it. GetClientSitedetails in
 * PortfolioManagementRepository fills every scalar property here from sitedetail columns that
 * match by name regardless of case, such as databasename to DatabaseName. SiteDetailValues has no
 * column in that query. Both classes offer ShallowCopy for callers that need a separate object
 * with the same field values.
 */
using System;
using System.Collections.Generic;

namespace Bratevik.WebApi.DAL.Models
{
    public class SiteDetail
    {
        /// <summary>
        /// Starts SiteDetailValues as an empty set, so code can add to or enumerate it on a new
        /// object without a null check.
        /// </summary>
        public SiteDetail()
        {
            this.SiteDetailValues = new HashSet<SiteDetailValues>();
        }

        public int ID { get; set; }
        public string DatabaseName { get; set; }
        public string CustomFilterTitle { get; set; }
        public DateTime LastUpdated { get; set; }
        public string CategoryCriteria { get; set; }
        public int PageDays { get; set; }
        /// <summary>
        /// Nullable properties hold null when the column value is NULL, so callers must test
        /// HasValue before reading them.
        /// </summary>
        public Nullable<DateTime> ExpiryDate { get; set; }
        public Nullable<int> AccountManagerID { get; set; }
        public Nullable<int> SupportNumberID { get; set; }
        public bool HasLocalMarketFilter { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsBratevik { get; set; }
        public bool RssAllowed { get; set; }
        public bool XmlAllowed { get; set; }
        public bool MediaUploadAllowed { get; set; }
        public bool ShowClientLogo { get; set; }
        public bool ShowBratevikLogo { get; set; }
        public bool CanRequestTranslation { get; set; }
        public string RequestTranslationAddress { get; set; }
        public bool AdditionalInformationActive { get; set; }
        public string AdditionalInformationUrl { get; set; }
        public string AdditionalInformationIcon { get; set; }
        public string AdditionalInformationTooltip { get; set; }
        public bool AdShareAllowed { get; set; }
        public string AdShareEmailAddress { get; set; }
        public string CoveragePdfUrl { get; set; }
        public Nullable<Guid> CoveragePdfIdentifier { get; set; }
        public string ClientLogoUrl { get; set; }
        public Nullable<Guid> ClientLogoIdentifier { get; set; }
        public string CssFileUrl { get; set; }
        public Nullable<Guid> CssIdentifier { get; set; }
        public string ClassicSiteUrl { get; set; }
        public string AlertCriteria { get; set; }
        public string MediaUrl { get; set; }
        public bool HasSpendOnly { get; set; }
        public string StyleTitle { get; set; }
        public bool HasStyle { get; set; }
        public bool ABPMode { get; set; }
        public string ExternalRef { get; set; }
        public Nullable<int> So_Ref { get; set; }
        public Nullable<int> Parent_So_Ref { get; set; }
        public Nullable<bool> HasLibraryInsight { get; set; }
        public string LibraryInsightDescription { get; set; }
        public int HomepageStyle { get; set; }
        public Nullable<int> SelectedTab { get; set; }
        public bool AlertWithDirectStreaming { get; set; }
        public bool LinkToPMedia { get; set; }
        public bool AdvertiserBasedFunctions { get; set; }
        public Nullable<int> DisplayCurrency { get; set; }
        public string SpendCriteria { get; set; }
        public Nullable<bool> HasSpendAttributes { get; set; }
        public string AttributeLabel { get; set; }
        public Nullable<bool> DisableMeetAllAttributes { get; set; }
        public Nullable<bool> AutoExpandAttributes { get; set; }
        public Nullable<int> SpecialistID { get; set; }
        public Nullable<int> SpecialistPhoneID { get; set; }
        public Nullable<bool> CategoryFocus { get; set; }
        public string CategoryFocusCriteria { get; set; }
        public Nullable<bool> ShowBuyType { get; set; }
        public Nullable<bool> IsMediaDigest { get; set; }
        public Nullable<bool> MediaScheduleBulkExport { get; set; }
        public Nullable<bool> BulkExportEmailLogo { get; set; }
        public Nullable<bool> TranslationOrder { get; set; }
        public Nullable<bool> AlwaysUseAdvancedWhenFilter { get; set; }
        public bool ProductBasedFunctions { get; set; }
        public bool MonthBasedFunctions { get; set; }
        public string CountryTitle { get; set; }
        public bool SingleSearchMode { get; set; }
        public bool MySearches { get; set; }
        public bool ABPFilterExclusion { get; set; }
        public bool ETAMSchedulizerEnabled { get; set; }
        public bool FeaturedProductsEnabled { get; set; }
        public bool SelectChecked { get; set; }
        public bool SmartCharts { get; set; }
        public bool PPTPDFImagesEnabled { get; set; }
        public bool ExportEnabled { get; set; }
        public bool ZipExportEnabled { get; set; }
        public bool AdPreviewsEnabled { get; set; }
        public bool DownloadsEnabled { get; set; }

        public Nullable<bool> HasMediaAgency { get; set; }
        public Nullable<bool> HasNielsenArea { get; set; }
        public Nullable<bool> HasPostcode { get; set; }
        public Nullable<bool> AllowExportScheduleTarps { get; set; }
        public Nullable<bool> IsTrackingDisabled { get; set; }
        /// <summary>
        /// Not filled by the site detail query, so after that read this stays the empty set the
        /// constructor created.
        /// </summary>
        public ICollection<SiteDetailValues> SiteDetailValues { get; set; }

        /// <summary>
        /// Returns a new SiteDetail with the same field values, made by MemberwiseClone.
        /// </summary>
        public SiteDetail ShallowCopy()
        {
            // MemberwiseClone copies references, so the copy and the original share one
            // SiteDetailValues collection; adding a value through either shows in both.
            return (SiteDetail)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Links one site detail to one value by value type, with a back reference to its owning
    /// SiteDetail.
    /// </summary>
    public class SiteDetailValues
    {
        public int SiteDetailID { get; set; }
        public int ValueTypeID { get; set; }
        public int ValueID { get; set; }
        public SiteDetail SiteDetail { get; set; }
        /// <summary>
        /// The copy points to the same SiteDetail object as the original, so a change made through
        /// either one's SiteDetail is visible from both.
        /// </summary>
        public SiteDetailValues ShallowCopy()
        {
            return (SiteDetailValues)this.MemberwiseClone();
        }
    }
}
