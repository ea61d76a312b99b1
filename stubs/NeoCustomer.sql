-- Sample database for the SQL Server stand-ins (see README): NeoCustomer on PostgreSQL, owned
-- by the login role neo (password neo). Run by psql as a superuser; names are quoted so they
-- keep their case, as SQL Server would.
SET client_min_messages = warning;
DROP DATABASE IF EXISTS "NeoCustomer";
DROP ROLE IF EXISTS neo;
CREATE ROLE neo LOGIN PASSWORD 'neo';
CREATE DATABASE "NeoCustomer" OWNER neo;
\connect "NeoCustomer"
SET ROLE neo;

CREATE TABLE "Customer" (
	"Guid" uuid PRIMARY KEY,
	"Company" varchar(254),
	"Street" varchar(50),
	"City" varchar(50),
	"Zipcode" varchar(8),
	"Telephone" integer NOT NULL,
	"Fax" integer NOT NULL,
	"Homepage" varchar(254) NOT NULL
);

CREATE TABLE "Contactperson" (
	"Guid" uuid PRIMARY KEY,
	"CustomerGuid" uuid REFERENCES "Customer" ("Guid") ON DELETE SET NULL,
	"Name" varchar(50),
	"Telephone" integer,
	"Faxnumber" integer NOT NULL,
	"Email" varchar(254) NOT NULL
);

CREATE TABLE "Offer" (
	"Guid" uuid PRIMARY KEY,
	"CustomerGuid" uuid NOT NULL REFERENCES "Customer" ("Guid") ON UPDATE CASCADE ON DELETE CASCADE,
	"Description" varchar(1024),
	"ValidTo" timestamp,
	"Title" varchar(150)
);

CREATE TABLE "Task" (
	"Id" integer PRIMARY KEY,
	"Customer" uuid REFERENCES "Customer" ("Guid") ON UPDATE NO ACTION ON DELETE CASCADE,
	"Task" varchar(254),
	"Start" timestamp,
	"End" timestamp
);
