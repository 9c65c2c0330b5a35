-- SQLite schema of DataContext and ApplicationDbContext (the EF6 SQLite provider cannot create it).
-- Run by the README's start script when App_Data/Ser.db does not exist yet.
CREATE TABLE "App" ("Id" integer PRIMARY KEY AUTOINCREMENT, "Name" nvarchar, "Val" nvarchar);
CREATE TABLE "Service" ("ServiceId" integer PRIMARY KEY AUTOINCREMENT, "Name" nvarchar NOT NULL, "InHouse" bit NOT NULL, "Disabled" bit NOT NULL DEFAULT 0);
CREATE TABLE "Partner" ("PartnerId" integer PRIMARY KEY AUTOINCREMENT, "Name" nvarchar NOT NULL, "FriendlyName" nvarchar, "Adress" nvarchar,
  "PersonName" nvarchar, "Contact" nvarchar, "Mail" nvarchar, "ShowFinances" bit NOT NULL DEFAULT 0, "Special" nvarchar, "Disabled" bit NOT NULL DEFAULT 0);
CREATE TABLE "Order" ("OrderId" integer PRIMARY KEY AUTOINCREMENT,
  "ServiceId" integer NOT NULL REFERENCES "Service"("ServiceId"), "PartnerId" integer NOT NULL REFERENCES "Partner"("PartnerId"),
  "Title" nvarchar, "Fault" nvarchar, "Note" nvarchar, "Serial" nvarchar, "EnteredBy" integer NOT NULL, "EnteredAt" datetime NOT NULL,
  "OnTheCase" integer, "FinishedBy" integer, "FinishedAt" datetime NOT NULL, "ForDate" datetime NOT NULL,
  "Approved" bit NOT NULL DEFAULT 0, "ApprovedBy" nvarchar, "ApprovedAt" datetime NOT NULL,
  "Total" decimal(18,2), "Arrival" decimal(18,2), "AccessLink" nvarchar, "StornoBy" integer, "StornoReason" nvarchar,
  "Special" nvarchar, "Invoice" nvarchar, "EnteredByPartner" bit NOT NULL DEFAULT 0);
CREATE TABLE "OrderWhatWasMade" ("OrderWhatWasMadeId" integer PRIMARY KEY AUTOINCREMENT, "OrderId" integer NOT NULL REFERENCES "Order"("OrderId"),
  "Section" nvarchar, "WhatWasMade" nvarchar, "Hours" decimal(18,2) NOT NULL);
CREATE TABLE "OrderMaterial" ("OrderMaterialId" integer PRIMARY KEY AUTOINCREMENT, "OrderId" integer NOT NULL REFERENCES "Order"("OrderId"),
  "Name" nvarchar NOT NULL, "Piece" integer NOT NULL);
CREATE TABLE "PriceList" ("PriceListId" integer PRIMARY KEY AUTOINCREMENT, "ServiceId" integer NOT NULL REFERENCES "Service"("ServiceId"),
  "Price" decimal(18,2) NOT NULL, "PartnerId" integer REFERENCES "Partner"("PartnerId"), "Disabled" bit NOT NULL DEFAULT 0);
CREATE TABLE "Disapproved" ("DisapprovedId" integer PRIMARY KEY AUTOINCREMENT, "OrderId" integer NOT NULL REFERENCES "Order"("OrderId"),
  "DisapprovedBy" nvarchar, "Reason" nvarchar, "At" datetime NOT NULL, "Resolved" bit NOT NULL DEFAULT 0, "ResolvedBy" integer);
CREATE TABLE "PartnerUsers" ("PartnerUsersId" integer PRIMARY KEY AUTOINCREMENT, "UserId" integer NOT NULL,
  "PartnerId" integer NOT NULL REFERENCES "Partner"("PartnerId"));
CREATE TABLE "AspNetUsers" ("Id" integer PRIMARY KEY AUTOINCREMENT, "UserName" nvarchar NOT NULL, "Email" nvarchar, "EmailConfirmed" bit NOT NULL DEFAULT 0,
  "PasswordHash" nvarchar, "SecurityStamp" nvarchar, "PhoneNumber" nvarchar, "PhoneNumberConfirmed" bit NOT NULL DEFAULT 0,
  "TwoFactorEnabled" bit NOT NULL DEFAULT 0, "LockoutEndDateUtc" datetime, "LockoutEnabled" bit NOT NULL DEFAULT 0,
  "AccessFailedCount" integer NOT NULL DEFAULT 0, "Name" nvarchar, "Contact" nvarchar);
CREATE TABLE "AspNetRoles" ("Id" integer PRIMARY KEY AUTOINCREMENT, "Name" nvarchar NOT NULL);
CREATE TABLE "AspNetUserRoles" ("UserId" integer NOT NULL REFERENCES "AspNetUsers"("Id"), "RoleId" integer NOT NULL REFERENCES "AspNetRoles"("Id"),
  PRIMARY KEY ("UserId", "RoleId"));
-- No screen creates services, and every order needs one.
INSERT INTO "Service" ("Name", "InHouse", "Disabled") VALUES ('Service in house', 1, 0), ('Service on site', 0, 0);
