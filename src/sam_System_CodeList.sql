CREATE SCHEMA smart;

CREATE TABLE smart.sam_System_CodeList (
	LookUpCategory varchar(50) NOT NULL,
	LookUpValue varchar(50) NOT NULL,
	LookUpText varchar(255) NOT NULL,
	Status int NOT NULL
);
