-- Two licenses and their sites, for the example. A license's SiteId is a clientsite id.
USE [ApiService];

INSERT INTO [License] ([Id], [WebApiKey], [MembershipId], [PublicKey], [Encrypt], [SiteId], [PortfolioRef], [SearchMode])
VALUES (1, '6f1c2b7e-3d4a-4e8f-9b21-0a5c7d9e1f34', 'member-001', NULL, 1, 10, 'PF-NORTH', 1),
       (2, 'c4e8a913-57b2-4f06-8d3e-b91f2a6c0d75', 'member-002', NULL, 0, 20, 'PF-SOUTH', 2);

INSERT INTO [LicenseAccessDefintion] ([Id], [LicenseId], [ControllerName], [MethodName], [PortfolioSearchRef], [EncryptionEnabled])
VALUES (1, 1, 'Portfolio', 'GetPortfolio', 'north-all', 1),
       (2, 1, 'Portfolio', 'Search', 'north-all', 0),
       (3, 2, 'Portfolio', 'Search', 'south-tv', 0);

USE [PortfolioManagementGER];

INSERT INTO [clientsite] ([id], [sitedetailid])
VALUES (10, 100),
       (20, 200);

INSERT INTO [ClientSiteDefaultSearch] ([ID], [ClientSiteID], [Criteria], [SourceSystemSearchRef])
VALUES (1, 10, 'media=tv;region=north', 5);

INSERT INTO [sitedetail] ([ID], [DatabaseName], [LastUpdated], [PageDays], [ExpiryDate], [IsEnabled], [ClientLogoIdentifier], [HomepageStyle])
VALUES (100, 'PortfolioNorth', '2026-11-02 08:30:00', 30, '2027-06-30', 1, '2b9d4f60-8a17-4c3e-b5d2-7e0f1a93c468', 1),
       (200, 'PortfolioSouth', '2026-10-15 12:00:00', 14, NULL, 0, NULL, 2);
