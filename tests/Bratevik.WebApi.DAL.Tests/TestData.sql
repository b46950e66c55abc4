USE [ApiService];

INSERT INTO [License] ([Id], [WebApiKey], [MembershipId], [SiteId], [PortfolioRef], [SearchMode])
VALUES (1, '0b6f3c1e-2d7a-4c59-8e14-93a5f0d2b7c8', 'member-1', 7, 'PF-1', 2),
       (2, 'e7a21d94-6c3b-4f08-a5d7-1b9e2c4f6a30', 'member-2', 8, 'PF-2', 1);

INSERT INTO [LicenseAccessDefintion] ([Id], [LicenseId], [ControllerName], [MethodName], [PortfolioSearchRef], [EncryptionEnabled])
VALUES (1, 1, 'Portfolio', 'Get', 'all', 1),
       (2, 1, 'Portfolio', 'List', 'all', 0),
       (3, 2, 'Report', 'Get', 'tv', 0);

USE [PortfolioManagementGER];

INSERT INTO [clientsite] ([id], [sitedetailid]) VALUES (7, 70);

INSERT INTO [ClientSiteDefaultSearch] ([ID], [ClientSiteID], [Criteria]) VALUES (1, 7, 'media=tv');

INSERT INTO [sitedetail] ([ID], [DatabaseName], [IsEnabled], [ExpiryDate], [ClientLogoIdentifier])
VALUES (70, 'Portfolio7', 1, '2027-03-31', 'a3c9e7f1-5b2d-4e86-9f04-c1d8b6a2e597');
