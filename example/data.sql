INSERT INTO smart.sam_System_CodeList VALUES ('Color', 'R', 'Red', 1), ('Color', 'B', 'Blue', 1),
	('Size', 'S', 'Small', 1), ('Size', 'L', 'Large', 1), ('Shape', 'C', 'Circle', 1), ('Shape', 'Q', 'Square', 1);
CREATE TABLE Fruit (Name varchar(20));
INSERT INTO Fruit VALUES ('Apple'), ('Pear'), ('Apple');
