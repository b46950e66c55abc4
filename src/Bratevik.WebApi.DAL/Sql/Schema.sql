-- Tables that the repositories query. Create the databases ApiService and PortfolioManagementGER first.
USE [ApiService];

CREATE TABLE [License] (
    [Id] INT PRIMARY KEY,
    [WebApiKey] UNIQUEIDENTIFIER,
    [MembershipId] NVARCHAR(255),
    [PublicKey] NVARCHAR(4000),
    [Encrypt] INT,
    [SiteId] INT,
    [PortfolioRef] NVARCHAR(255),
    [SearchMode] INT
);

CREATE TABLE [LicenseAccessDefintion] (
    [Id] INT PRIMARY KEY,
    [LicenseId] INT,
    [ControllerName] NVARCHAR(255),
    [MethodName] NVARCHAR(255),
    [PortfolioSearchRef] NVARCHAR(255),
    [EncryptionEnabled] INT
);

USE [PortfolioManagementGER];

CREATE TABLE [ClientSiteDefaultSearch] (
    [ID] INT PRIMARY KEY,
    [ClientSiteID] INT,
    [Criteria] NVARCHAR(4000),
    [SourceSystemSearchRef] INT
);

CREATE TABLE [sitedetail] (
    [ID] INT PRIMARY KEY,
    [DatabaseName] NVARCHAR(255),
    [CustomFilterTitle] NVARCHAR(255),
    [LastUpdated] DATETIME,
    [CategoryCriteria] NVARCHAR(4000),
    [PageDays] INT,
    [ExpiryDate] DATETIME,
    [AccountManagerID] INT,
    [SupportNumberID] INT,
    [HasLocalMarketFilter] BIT,
    [IsEnabled] BIT,
    [IsBratevik] BIT,
    [RssAllowed] BIT,
    [XmlAllowed] BIT,
    [MediaUploadAllowed] BIT,
    [ShowClientLogo] BIT,
    [ShowBratevikLogo] BIT,
    [CanRequestTranslation] BIT,
    [RequestTranslationAddress] NVARCHAR(255),
    [AdditionalInformationActive] BIT,
    [AdditionalInformationUrl] NVARCHAR(255),
    [AdditionalInformationIcon] NVARCHAR(255),
    [AdditionalInformationTooltip] NVARCHAR(255),
    [AdShareAllowed] BIT,
    [AdShareEmailAddress] NVARCHAR(255),
    [CoveragePdfUrl] NVARCHAR(255),
    [CoveragePdfIdentifier] UNIQUEIDENTIFIER,
    [ClientLogoUrl] NVARCHAR(255),
    [ClientLogoIdentifier] UNIQUEIDENTIFIER,
    [CssFileUrl] NVARCHAR(255),
    [CssIdentifier] UNIQUEIDENTIFIER,
    [ClassicSiteUrl] NVARCHAR(255),
    [AlertCriteria] NVARCHAR(4000),
    [MediaUrl] NVARCHAR(255),
    [HasSpendOnly] BIT,
    [StyleTitle] NVARCHAR(255),
    [HasStyle] BIT,
    [ABPMode] BIT,
    [ExternalRef] NVARCHAR(255),
    [So_Ref] INT,
    [Parent_So_Ref] INT,
    [HasLibraryInsight] BIT,
    [LibraryInsightDescription] NVARCHAR(255),
    [HomepageStyle] INT,
    [SelectedTab] INT,
    [AlertWithDirectStreaming] BIT,
    [AdvertiserBasedFunctions] BIT,
    [LinkToPMedia] BIT,
    [AlertLinkToPMedia] BIT,
    [DisplayCurrency] INT,
    [SpendCriteria] NVARCHAR(4000),
    [HasSpendAttributes] BIT,
    [AttributeLabel] NVARCHAR(255),
    [DisableMeetAllAttributes] BIT,
    [AutoExpandAttributes] BIT,
    [SpecialistID] INT,
    [SpecialistPhoneID] INT,
    [CategoryFocus] BIT,
    [CategoryFocusCriteria] NVARCHAR(4000),
    [ShowBuyType] BIT,
    [IsMediaDigest] BIT,
    [MediaScheduleBulkExport] BIT,
    [BulkExportEmailLogo] BIT,
    [ProductBasedFunctions] BIT,
    [MonthBasedFunctions] BIT,
    [AlwaysUseAdvancedWhenFilter] BIT,
    [TranslationOrder] BIT,
    [CountryTitle] NVARCHAR(255),
    [SingleSearchMode] BIT,
    [MySearches] BIT,
    [ABPFilterExclusion] BIT,
    [SelectChecked] BIT,
    [SmartCharts] BIT,
    [PPTPDFImagesEnabled] BIT,
    [ExportEnabled] BIT,
    [ZipExportEnabled] BIT,
    [AdPreviewsEnabled] BIT,
    [DownloadsEnabled] BIT,
    [ETAMSchedulizerEnabled] BIT,
    [FeaturedProductsEnabled] BIT,
    [HasMediaAgency] BIT,
    [HasNielsenArea] BIT,
    [HasPostcode] BIT,
    [AllowExportScheduleTarps] BIT,
    [IsTrackingDisabled] BIT
);

CREATE TABLE [clientsite] (
    [id] INT PRIMARY KEY,
    [sitedetailid] INT
);
